/*
 * Serializable UnityEvent subclasses carrying a bool, float or int, so that Unity can serialize
 * them as fields.
 */
using UnityEngine;
using UnityEngine.Events;

//Settings events
#region Settings Events
[System.Serializable]
public class BoolEvent : UnityEvent<bool>
{
}

[System.Serializable]
public class FloatEvent : UnityEvent<float>
{
}
#endregion

[System.Serializable]
public class IntEvent : UnityEvent<int>
{
}
