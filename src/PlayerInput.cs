/*
 * Carries one physics step's requests to the controller. Reset clears jump and pick each
 * FixedUpdate, and zeroes chargeStrength only after a jump.
 */
using UnityEngine;

[System.Serializable]
public class PlayerInput
{
    public bool jump;
    public bool charge;
    public float chargeStrength;

    public bool pick;


    public float direction;


    public void Reset()
    {
        if(jump)
        {
            jump = false;
            chargeStrength = 0;
        }
        if(pick)
        {
            pick = false;
        }
    }
}
