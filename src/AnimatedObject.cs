/*
 * Plays a looping sprite animation on a SpriteRenderer. ChangeAnimation swaps the active
 * SpriteAnimation and shows its first frame, and HandleAnimation, run on every Update, advances
 * frames by scaled time. AnimFrame and SpriteAnimation are serializable data that hold the frames
 * and a speed multiplier.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnimFrame
{
    [Tooltip("Which sprite to show.")]
    public Sprite frameSprite;
    [Tooltip("How long in the animation this sprite should be on screen (seconds).")]
    public float frameLife = 1;
}


public class AnimatedObject : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// Index into activeAnimation.frames and the seconds spent on that frame; both reset whenever
    /// the animation changes.
    /// </summary>
    int i_animFrame = 0;
    float f_animTime = 0;
    SpriteAnimation activeAnimation = null;

    void Start()
    {
        activeAnimation = null;
    }
    // Update is called once per frame
    void Update()
    {
        HandleAnimation();
    }

    public void ChangeAnimation(SpriteAnimation newAnim)
    {
        // Passing the animation that is already playing returns early, so calling this every frame
        // does not restart it. A non-null animation needs at least one frame, since frame 0 is
        // shown at once.
        if (activeAnimation == newAnim)
            return;

        activeAnimation = newAnim;
        i_animFrame = 0;
        f_animTime = 0;
        if (newAnim == null)
            spriteRenderer.sprite = null;
        else
            spriteRenderer.sprite = activeAnimation.frames[i_animFrame].frameSprite;
    }

    public void HandleAnimation()
    {
        if (activeAnimation == null)
            return;
        var frames = activeAnimation.frames;

        // Speed scales the time spent per frame: with frameLife 1 and speed 2, a frame lasts about
        // 0.5 s. Time left over past frameLife is dropped when the counter resets to 0.
        f_animTime += Time.deltaTime * activeAnimation.speed;
        if (f_animTime > frames[i_animFrame].frameLife)
        {
            //You're done with this frame.
            if (i_animFrame == frames.Count - 1)
                //This was the last frame, start animation over at 0.
                i_animFrame = 0;
            else
                //I'm moving onto the next frame.
                i_animFrame++;
            spriteRenderer.sprite = frames[i_animFrame].frameSprite;
            f_animTime = 0;
        }
    }

}

[System.Serializable]
public class SpriteAnimation
{
    [Tooltip("Frames of this animation.")]
    public List<AnimFrame> frames;

    [Tooltip("Speed multiplier for animation (1 is normal).")]
    public float speed = 1f;
}
