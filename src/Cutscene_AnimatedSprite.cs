/*
 * A cutscene step that, while active, moves its object as the base sequence does and plays a
 * looping sprite animation on a SpriteRenderer, using the same frame-advance rules as
 * AnimatedObject.
 */
using UnityEngine;

[System.Serializable]
public class Cutscene_AnimatedSprite : Cutscene_Sequence
{
    public SpriteRenderer spriteRenderer;
    public SpriteAnimation objAnim;

    int i_animFrame = 0;
    float f_animTime = 0;
    bool b_played;

    public override bool UpdateSequence(float time)
    {
        // Unlike the base check, the end time counts as active.
        if (time >= timeOfEvent && time <= timeOfEvent + lengthOfEvent)
        {
            //currently doing it
            float t = time - timeOfEvent;
            obj.transform.localPosition = Vector2.Lerp(startingPosition, endingPosition, t/lengthOfEvent);

            // b_played is never reset, so frame 0 is forced only on the first active update of
            // this instance.
            if (!b_played)
            {
                b_played = true;
                ChangeSprite(objAnim.frames[0].frameSprite);
            }

            HandleAnimation();

            return true;
        }
        return false;
    }

    void HandleAnimation()
    {
        var frames = objAnim.frames;

        // Frames advance on Time.deltaTime, not on the time argument passed to UpdateSequence.
        f_animTime += Time.deltaTime * objAnim.speed;
        if (f_animTime > frames[i_animFrame].frameLife)
        {
            //You're done with this frame.
            if (i_animFrame == frames.Count - 1)
                //This was the last frame, start animation over at 0.
                i_animFrame = 0;
            else
                //I'm moving onto the next frame.
                i_animFrame++;
            ChangeSprite(frames[i_animFrame].frameSprite);
            f_animTime = 0;
        }
    }

    void ChangeSprite(Sprite newSprite)
    {
        spriteRenderer.sprite = newSprite;
    }
}
