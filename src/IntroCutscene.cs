/*
 * Runs the intro by advancing one clock, feeding it to every CutsceneObject each frame, and firing
 * cutsceneEndEvent once the clock reaches cutsceneEndTime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class IntroCutscene : MonoBehaviour
{
    [SerializeField]
    List<CutsceneObject> cutsceneObjects;
    [SerializeField]
    float cutsceneTime;
    [SerializeField]
    float cutsceneEndTime = 10000;

    public UnityEvent cutsceneEndEvent;

    public void Update()
    {
        foreach(var obj in cutsceneObjects)
        {
            obj.UpdateObject(cutsceneTime);
        }
        cutsceneTime += Time.deltaTime;

        // No flag stops it, so the end event fires on every frame from then on.
        if (cutsceneTime >= cutsceneEndTime)
            cutsceneEndEvent.Invoke();
    }

}
