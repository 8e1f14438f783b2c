/*
 * A cutscene step that, while active, moves its object and types message into a text box at one
 * character per f_timeBetweenChars seconds, playing a sound for each new non-space character.
 */
using UnityEngine;
using TMPro;

[System.Serializable]
public class Cutscene_AnimatedText : Cutscene_Sequence
{
    public TextMeshProUGUI textBox;
    public string message;
    public float f_timeBetweenChars = 0.1f;

    public AudioSource characterSound;

    int i_messageIndex = 0;

    int i_animFrame = 0;
    float f_animTime = 0;

    public override bool UpdateSequence(float time)
    {
        if (time >= timeOfEvent && time <= timeOfEvent + lengthOfEvent)
        {
            //currently doing it
            float t = time - timeOfEvent;
            obj.transform.localPosition = Vector2.Lerp(startingPosition, endingPosition, t / lengthOfEvent);

            DisplayText(t);

            return true;
        }
        return false;
    }
    void DisplayText(float timer)
    {
        // Visible length is floor(t / f_timeBetweenChars), capped at the message length: with 0.1
        // s per character, t = 0.35 shows 3 characters.
        string newText = message.Substring(0, Mathf.Min(message.Length, (int)(timer / f_timeBetweenChars)));
        // The box and sound update only when the visible text changes, so a frame that reveals
        // several characters plays the sound once.
        if (newText != textBox.text)
        {
            textBox.text = newText;
            if (characterSound != null)
                if (newText.Length > 0 && newText[newText.Length-1] != ' ')
                characterSound.Play();
        }
    }
}
