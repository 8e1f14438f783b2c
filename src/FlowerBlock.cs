/*
 * Loops a tile through a sprite animation and switches its Rigidbody2D simulation on and off at
 * two chosen frames, so the block's collision follows its animation.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlowerBlock : ScriptableTile
{
    /// <summary>
    /// When the animation reaches i_collisionOnIndex the body is simulated, and at
    /// i_collisionOffIndex it is not; other frames leave it as it was. i_startFrame must be a valid
    /// index into anim_flower's frames.
    /// </summary>
    public int i_collisionOnIndex, i_collisionOffIndex, i_startFrame;

    [SerializeField] private SpriteAnimation anim_flower;

    private SpriteRenderer spriteRenderer;
    private Rigidbody2D m_Rigidbody2D;

    private SpriteAnimation activeAnimation;
    private int i_animFrame;
    private float f_animTime;

    public void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        m_Rigidbody2D = GetComponent<Rigidbody2D>();

        activeAnimation = anim_flower;
        i_animFrame = i_startFrame;
        spriteRenderer.sprite = activeAnimation.frames[i_animFrame].frameSprite;

        // Applies the start frame's collision rule at once; a start frame that matches neither
        // index keeps the Rigidbody2D's configured setting.
        CollisionStatus(i_animFrame);
    }

    public void Update()
    {
        HandleAnimation();
    }

    private void HandleAnimation()
    {
        List<AnimFrame> activeFrames = activeAnimation.frames;

        f_animTime += Time.deltaTime * activeAnimation.speed;

        float frameLife = activeFrames[i_animFrame].frameLife;

        if (f_animTime >= frameLife)
        {
            if (i_animFrame == activeFrames.Count - 1)
            {
                i_animFrame = 0;
            }
            else
            {
                i_animFrame++;
            }
            // Collision changes on the same Update as the sprite, so the block turns solid or
            // passable in step with the frame that shows it.
            CollisionStatus(i_animFrame);

            spriteRenderer.sprite = activeFrames[i_animFrame].frameSprite;
            // Leftover time is carried over rather than dropped. For example, frameLife 0.5 and an
            // accumulated 0.6 leaves 0.1 toward the next frame, but only one frame advances per
            // Update.
            f_animTime -= frameLife;
            
        }
    }

    private void CollisionStatus(int frame)
    {
        if(frame == i_collisionOnIndex)
        {
            m_Rigidbody2D.simulated = true;
        }
        else if(frame == i_collisionOffIndex)
        {
            m_Rigidbody2D.simulated = false;
        }
    }
}
