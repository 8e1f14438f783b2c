/*
 * One AudioSource for each player sound, assigned in the Inspector; Player plays most of them.
 */
using UnityEngine;

public class PlayerAudio : MonoBehaviour
{
    public AudioSource a_charge;
    public AudioSource a_jump;
    public AudioSource a_land;
    public AudioSource a_pickstart;
    public AudioSource a_pickhit;
    public AudioSource a_stun;
    public AudioSource a_faceplant;

    public AudioSource a_lavabounce;
}
