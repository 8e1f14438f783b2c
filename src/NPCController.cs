using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class NPCController : MonoBehaviour
{
    //Object Stuff
    public SpriteRenderer spriteRenderer;
    public SpriteAnimation mainAnim;
    private SpriteAnimation activeAnimation;

    //animation stuff
    private int i_animFrame;
    private float f_animTime;

    //UI stuff
    public TextMeshProUGUI npcText;
    public AudioSource textSound;

    //talking
    private bool b_talking = false;

    [SerializeField]
    private int i_firstTalkMessage;
    [SerializeField]
    private int i_messageTest;
    public bool b_firstMeeting = true;

    [SerializeField]
    private List<NPCText> textOptions;

    private NPCText previousText;


    //Pre-configure
    private void Awake()
    {
        // Runs in Awake so the first frame's sprite is set before HandleAnimation reads
        // activeAnimation in Update.
        ChangeAnimation(mainAnim);
    }

    //animate and check for talking
    private void Update()
    {
        HandleAnimation();

        if(!b_talking)
        {
            if (Helper.PositionOnScreen(Camera.main, transform.position))
            {
                // b_talking is set inside the coroutine only after a non-null message, so a null
                // pick starts a new coroutine every frame while on screen.
                StartCoroutine(DisplayMessage(GetMessage()));
            }
        }
    }

    //change the animation and reset frame and time
    public void ChangeAnimation(SpriteAnimation newAnim)
    {
        // Reselecting the running animation keeps its frame and time rather than restarting it.
        if(activeAnimation == newAnim)
        {
            return;
        }

        activeAnimation = newAnim;
        i_animFrame = 0;
        f_animTime = 0f;
        spriteRenderer.sprite = activeAnimation.frames[i_animFrame].frameSprite;
    }


    //Proceed through animation frames based on time
    private void HandleAnimation()
    {
        List<AnimFrame> frames = activeAnimation.frames;

        f_animTime += Time.deltaTime * activeAnimation.speed;

        // Looping timer: after the last frame it returns to frame 0, and leftover time is dropped
        // rather than carried over.
        if (f_animTime > frames[i_animFrame].frameLife)
        {
            if (i_animFrame == frames.Count - 1)
            {
                i_animFrame = 0;
            }
            else
            {
                i_animFrame += 1;
            }

            spriteRenderer.sprite = frames[i_animFrame].frameSprite;

            f_animTime = 0f;
        }
    }

    //update the message and return it
    private NPCText GetMessage()
    {
        //definitive answer based on initial meeting and total messages
        if (textOptions.Count == 1 || (textOptions.Count > 0 && b_firstMeeting))
        {
            // The first meeting shows i_firstTalkMessage, which must be a valid index in
            // textOptions; a single text left in the pool is shown as it is.
            return textOptions.Count == 1 ? textOptions[0] : textOptions[i_firstTalkMessage];
        }

        //semi-random/probalility based message otherwise
        NPCText message = null;

        //stuff for probability
        List<int> v_probabilities = new List<int>();
        int i_totalProbability = 0;

        //generate List
        foreach(NPCText text in textOptions)
        {
            i_totalProbability += text.probability;

            // Running totals: weights 1, 3 and 1 give 1, 4 and 5, so a pick from 0 to 4 selects
            // the middle text for picks 1 to 3.
            v_probabilities.Add(i_totalProbability);
        }

        //pick the message
        if (i_totalProbability > 0)
        {
            // Integer Range excludes the upper bound, so the pick always falls under the last
            // total. A total of zero or less returns null.
            int i_messagePick = Random.Range(0, i_totalProbability);

            for (int i = 0; i < v_probabilities.Count; i++)
            {
                if(i_messagePick < v_probabilities[i])
                {
                    message = textOptions[i];
                    break;
                }
            }
        }

        return message;
    }

    //store information about meeting the NPC
    public void LoadNPC(SerializableNPC npc)
    {
        b_firstMeeting = npc.firstMeeting;
    }

    //display the selected message
    System.Collections.IEnumerator DisplayMessage(NPCText message)
    {
        bool active = true;

        if (message == null)
        {
            yield break;
        }

        b_talking = true;

        //wait until message is finished
        for(int timer = 4; timer > 0; timer--)
        {
            // Waits two seconds in half second steps and gives up if the NPC leaves the screen
            // meanwhile.
            yield return new WaitForSeconds(0.5f);

            if (!Helper.PositionOnScreen(Camera.main, transform.position))
            {
                active = false;
                break;
            }
        }

        npcText.text = "";

        //print message letter by letter
        if (active)
        {
            // One frame after clearing the text so the empty label is shown before letters are
            // added.
            yield return null;

            for (int i = 0; i < message.text.Length; i++)
            {
                char letter = message.text[i];
                npcText.text += letter;

                if (!letter.Equals(' '))
                {
                    textSound.Play();
                }

                // A speed of zero gives a zero wait, so the whole message appears almost at once.
                yield return new WaitForSeconds(0.1f * message.speed);
            }


            //Add to Save file
            if (b_firstMeeting)
            {
                b_firstMeeting = false;
                Settings.instance.AddNPC(new SerializableNPC(gameObject.name, false));
            }

            //wait while keeping message
            yield return new WaitForSeconds(5f);

            //remove message from selection
            if(previousText != null)
            {
                // The last shown text is taken out of the pool and the one before it put back, so
                // the same line never plays twice in a row; order in the list changes.
                textOptions.Add(previousText);
            }

            // A single text stays in the pool, so the NPC can say it again.
            if (textOptions.Count > 1)
            {
                previousText = message;
                textOptions.Remove(previousText);
            }

            //remove message
            npcText.text = "";
            // Thirty second silence before b_talking clears and a new message can start.
            yield return new WaitForSeconds(30f);
        }

        b_talking = false;
        

        yield return null;
    }
}


//holds the text and weight for that message
[System.Serializable]
public class NPCText
{
    [Tooltip("Text to display if this text option is selected")]
    public string text;

    [Tooltip("Speed a which this message plays (0 is instant, higher is slower)")]
    public float speed = 1f;

    [Tooltip("Probability of this message being selected (weighed against all other options)")]
    public int probability = 1;
}
