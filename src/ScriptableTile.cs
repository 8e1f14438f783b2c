/*
 * Base component for tile kinds, holding a public timePicked value.
 */
using UnityEngine;

public class ScriptableTile : MonoBehaviour
{
    public float timePicked;

    public void TimePicked()
    {

    }
}
