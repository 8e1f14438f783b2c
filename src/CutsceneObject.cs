/*
 * Drives one GameObject with a list of timed Cutscene_Sequence steps. Awake gives each step the
 * object, and UpdateObject stops at the first step that reports itself active, so at most one step
 * moves the object per call.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CutsceneObject : MonoBehaviour
{
    public GameObject obj;
    public List<Cutscene_Sequence> objSequences;

    protected bool b_activeElement;

    public void Awake()
    {
        foreach (var element in objSequences)
        {
            element.AssignObject(obj);
        }
    }

    public void UpdateObject(float time)
    {
        foreach (var element in objSequences)
        {
            if (element.UpdateSequence(time))
                return;
        }
    }

}
