/*
 * Fires triggerEnterEvent when a 2D collider on one of the chosen layers enters this object's
 * trigger.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerVolume : MonoBehaviour
{
    public LayerMask triggerlayers;

    //events
    public UnityEvent triggerEnterEvent;

    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Tests the entering object's layer bit in the mask: layer 8 is bit 1 << 8 = 256, so the
        // event fires only if that bit is set in triggerlayers.
        if ((triggerlayers & (1 << collision.gameObject.layer)) != 0)
            triggerEnterEvent.Invoke();
    }
}
