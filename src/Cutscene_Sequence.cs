/*
 * Base timed cutscene step. While the cutscene clock lies in its window, it places the assigned
 * object on a straight line from startingPosition to endingPosition and reports itself active;
 * subclasses override UpdateSequence to add sprite or text behavior.
 */
using UnityEngine;

[System.Serializable]
public class Cutscene_Sequence : MonoBehaviour
{
    public float timeOfEvent;
    public float lengthOfEvent;
    protected float _lengthOfEvent;

    public Vector2 startingPosition;
    public Vector2 endingPosition;
    protected GameObject obj;

    public void AssignObject(GameObject newObj)
    {
        obj = newObj;
    }

    public virtual bool UpdateSequence(float time)
    {
        // The window is [timeOfEvent, timeOfEvent + lengthOfEvent). With timeOfEvent 2 and length
        // 4, time 3 gives t = 1, putting the object a quarter of the way along. A length of 0 is
        // never active. AssignObject must run first, because obj is used here.
        if (time >= timeOfEvent && time < timeOfEvent + lengthOfEvent)
        {
            //currently doing it
            float t = time - timeOfEvent;
            obj.transform.localPosition = Vector2.Lerp(startingPosition, endingPosition, t / lengthOfEvent);
            return true;
        }
        
        return false;
    }
}
