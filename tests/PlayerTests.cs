/*
 * Plays the game scene (scene 2) through Game and checks how the climber moves. It covers walking
 * and turning, charged jumps, wall stuns, faceplants after long falls, and gripping walls with the
 * pick. It also covers how pink, ice, lava and void surfaces change motion. Tests read the player
 * state from Game.State and the physics body from Game.Body. Jump is the shared way to measure
 * jump height, and PutPlayer moves the climber to fixed world points where those surfaces are
 * expected.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    static float Y { get { return Game.Player.transform.position.y; } }

    /// <summary>Charges for the frames given, releases and returns how high the jump went.</summary>
    static float Jump(Game game, int chargeFrames)
    {
        // Height runs from the starting y to the highest y seen over 150 steps after release, so a
        // jump that never leaves the ground returns 0.
        float ground = Y, top = Y;
        game.Play(chargeFrames + " Jump");
        Assert.Equal(PlayerState.charge, Game.State);
        // The pink outline sprite must be set exactly when touchingPink is true.
        Assert.Equal(Game.Player.touchingPink, Game.Find("Pink outline").GetComponent<SpriteRenderer>().sprite != null);
        for (int i = 0; i < 150; i++)
        {
            game.Play("");
            top = Mathf.Max(top, Y);
        }
        return top - ground;
    }

    static void PutPlayer(float x, float y)
    {
        // Velocity is cleared as well, so the climber carries no earlier motion into the new spot.
        Game.Player.transform.position = new Vector3(x, y);
        Game.Body.velocity = Vector2.zero;
    }

    [Fact]
    public void WalkTurnsAndAChargedJumpGoesHigherTheLongerJumpIsHeld()
    {
        using (var game = new Game(2))
        {
            game.Play("10", "10 Left");
            Assert.Equal(PlayerState.walk, Game.State);
            // Ten steps of Left walk past x = -1 and flip localScale.x to -1, so the climber faces
            // left.
            Assert.True(Game.Player.transform.position.x < -1);
            Assert.Equal(-1, Game.Player.transform.localScale.x);
            game.Play("10");
            Assert.Equal(PlayerState.idle, Game.State);

            float low = Jump(game, 20);
            Engine.log.Clear();
            float high = Jump(game, 60);
            // A 60-step charge must beat a 20-step charge by more than one unit of height.
            Assert.True(high > low + 1);
            Assert.True(game.Heard("jump") && game.Heard("land"));
            Assert.Equal(PlayerState.idle, Game.State);
        }
    }

    [Fact]
    public void ChargeCancelsOnATapOrAFiveSecondHoldAndIsCapped()
    {
        using (var game = new Game(2))
        {
            game.Play("10");
            float y = Y;
            Engine.log.Clear();
            // A 9-step hold counts as a tap: it returns to idle with no jump sound and no change
            // in height.
            game.Play("9 Jump", "", "20");
            Assert.Equal(PlayerState.idle, Game.State);
            Assert.False(game.Heard("jump"));
            Assert.Equal(y, Y);

            game.Play("100 Jump");
            // Charge strength is capped at 1.5 after 100 held steps. A further 155 steps pass the
            // five-second limit, which drops to idle with strength 0.
            Assert.Equal(1.5f, Game.Field<PlayerInput>(Game.Player, "myInput").chargeStrength);
            game.Play("155 Jump");
            Assert.Equal(PlayerState.idle, Game.State);
            Assert.Equal(0, Game.Field<PlayerInput>(Game.Player, "myInput").chargeStrength);
        }
    }

    [Fact]
    public void WallBouncesStunAndALongFallFaceplantsCountsAFallAndSleeps()
    {
        using (var game = new Game(2))
        {
            // Walks left toward the wall, then a strong jump with one step of Left sends the
            // climber into it. The loop waits up to 100 steps for the stun, which pushes the
            // climber back to the right.
            game.Play("10", "12 Left", "10", "80 Jump", "1 Left");
            for (int i = 0; i < 100 && Game.State != PlayerState.stun; i++)
                game.Play("");
            Assert.Equal(PlayerState.stun, Game.State);
            Assert.True(Game.Body.velocity.x > 0);
            game.Play("150");
            Assert.Equal(PlayerState.idle, Game.State);
            // A wall stun is not counted as a fall.
            Assert.Equal(0, Game.Save.falls);

            // Dropping from y = 6.5 is a long enough fall to faceplant, which adds one fall and
            // blocks walking.
            PutPlayer(-1.5f, 6.5f);
            game.Play("100");
            Assert.Equal(PlayerState.faceplant, Game.State);
            Assert.Equal(1, Game.Save.falls);
            Assert.True(game.Heard("faceplant"));
            float x = Game.Player.transform.position.x;
            game.Play("50 Left");
            Assert.Equal(x, Game.Player.transform.position.x);
            // The sleep sprite is empty at first and is only set after a further 360 steps lying
            // down.
            Assert.Null(Game.Find("Sleep left").GetComponent<SpriteRenderer>().sprite);
            game.Play("360");
            Assert.Equal(PlayerState.faceplant, Game.State);
            Assert.Equal("sleep_left0", Game.Sprite("Sleep left"));
        }
    }

    [Fact]
    public void StunBouncesBackFastPlayersAndForwardSlowOnes()
    {
        using (var game = new Game(2))
        {
            game.Play("10");
            var controller = Game.Player.GetComponent<CharacterController2D>();
            // Each pair is the x speed before a stun at -2 and the x velocity after it. 0.1 and
            // 0.7 keep their speed, 0.5 is pushed forward to 2, and 1 bounces back to -2.
            foreach (var (speed, after) in new[] { (0.1f, 0.1f), (0.5f, 2f), (0.7f, 0.7f), (1f, -2f) })
            {
                // Landing is reported before each case, so every stun starts from the ground.
                controller.CharacterLandEvent();
                Game.Body.velocity = new Vector2(speed, 0);
                controller.CharacterStunEvent(-2, 0);
                Assert.Equal(after, Game.Body.velocity.x);
            }
        }
    }

    [Fact]
    public void PickGripsAWallJumpsOffLungesAndSlidesDownMud()
    {
        using (var game = new Game(2))
        {
            // A short charged jump left, then Jump in the air, swings the pick into the wall. The
            // climber grips with gravity scale 0 and stays put for 40 steps.
            game.Play("10", "50 Left", "10", "40 Jump", "", "15", "Jump", "5");
            Assert.Equal(PlayerState.pickhit, Game.State);
            Assert.Equal(0, Game.Body.gravityScale);
            Assert.True(game.Heard("pickhit"));
            Vector3 grip = Game.Player.transform.position;
            game.Play("40");
            Assert.Equal(grip, Game.Player.transform.position);
            // Holding Jump while gripping charges a pick jump. Releasing it with Right launches up
            // and to the right and restores gravity scale 1.
            game.Play("40 Jump");
            Assert.Equal(PlayerState.pickcharge, Game.State);
            game.Play("Right", "5");
            Assert.Equal(PlayerState.jumping, Game.State);
            Assert.True(Game.Body.velocity.x > 0 && Game.Body.velocity.y > 0);
            Assert.Equal(1, Game.Body.gravityScale);

            Engine.Start(2);
            // The higher grip reached with an 80-step charge is expected to slide down, as on mud,
            // instead of holding.
            game.Play("10", "50 Left", "10", "80 Jump", "", "35", "Jump", "5");
            Assert.Equal(PlayerState.pickhit, Game.State);
            float gripped = Y;
            game.Play("50");
            Assert.True(Y < gripped);

            Engine.Start(2);
            // Swinging the pick with nothing to grip lunges, giving the picking state with an x
            // velocity of 4.
            game.Play("10", "40 Jump", "", "10", "Jump", "");
            Assert.Equal(PlayerState.picking, Game.State);
            Assert.Equal(4, Game.Body.velocity.x, 3);
        }
    }

    [Fact]
    public void PinkIceAndLavaChangeTheJumpAndTheVoidTurnsGravity()
    {
        using (var game = new Game(2))
        {
            game.Play("10");
            // The same 40-step charge on pink ground at (5, -3.5) must go more than 1.4 times as
            // high as on plain ground.
            float plain = Jump(game, 40);
            PutPlayer(5, -3.5f);
            game.Play("10");
            float pink = Jump(game, 40);
            Assert.True(pink > plain * 1.4f);

            PutPlayer(1.5f, -3.5f);
            // On the ice at (1.5, -3.5), x velocity stays above 1 after 30 idle steps, and a
            // charged jump with Right builds it past 8.
            game.Play("10", "15 Right", "30");
            Assert.True(Game.Body.velocity.x > 1);
            game.Play("30 Jump", "Right", "");
            Assert.True(Game.Body.velocity.x > 8);

            // Placed above lava at (7, -2), the climber reaches it within 50 steps, bounces up
            // faster than 3 and is stunned.
            PutPlayer(7, -2);
            Engine.log.Clear();
            for (int i = 0; i < 50 && !game.Heard("lava bounce"); i++)
                game.Play("");
            Assert.Equal(PlayerState.stun, Game.State);
            Assert.True(game.Heard("lava bounce"));
            Assert.True(Game.Body.velocity.y > 3);

            // High up in the void, gravity scale turns negative, so the climber rises.
            PutPlayer(0, 37 * 9);
            game.Play("10");
            Assert.True(Game.Body.gravityScale < 0);
            Assert.True(Game.Body.velocity.y > 0);
        }
    }

    [Fact]
    public void FlowerCollisionFollowsItsFramesAfterTheLoopWraps()
    {
        using (var game = new Game(2))
        {
            var flower = Game.Find("Flower");
            // The flower counts as solid while ground-layer colliders overlap a small box at its
            // position.
            System.Func<bool> solid = () => Physics2D.OverlapBoxAll(flower.transform.position, new Vector2(0.1f, 0.1f), 0, 1 << Scenes.LayerGround).Any();
            Assert.True(solid());
            // The flower is solid after 60 steps and not after 110, and solid again by 160 once
            // its animation loops back to flower0.
            game.Play("60");
            Assert.True(solid());
            game.Play("50");
            Assert.False(solid());
            game.Play("50");
            Assert.Equal("flower0", Game.Sprite("Flower"));
            Assert.True(solid());
        }
    }

    [Fact]
    public void TriggerVolumeFiresOnlyForItsLayers()
    {
        using (var game = new Game(2))
        {
            game.Play("10", "50 Left");
            // Walking left through the volume rings the bell exactly once. After the player moves
            // to layer 0, crossing it both ways rings nothing.
            Assert.Single(Engine.log, line => line == "sound bell");
            Game.Player.gameObject.layer = 0;
            Engine.log.Clear();
            game.Play("50 Right", "50 Left");
            Assert.False(game.Heard("bell"));
        }
    }
}
