/*
 * Plays the game scene with frame-stamped script lines and checks positions, facing, animator
 * flags and private fields read through Fresh.Get. PlayerTests covers colours, walking, jumping
 * and platforms. FightTests covers taking the crown, the hammer hit on its holder, the attack
 * flag, and respawning.
 */
using Com.BriroRex.Pyramids;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void WalksFacesJumpsDropsThroughPlatformsButTheBlockingOneAndIsFreedWhenWedged()
    {
        Runner run = Fresh.Load("game");
        Player2D p1 = Fresh.Player(1), p2 = Fresh.Player(2);
        // The sign of this child's x scale gives the facing: negative after walking left, positive
        // after walking right.
        Transform looks = Fresh.Get<GameObject>(p1, "animatedObject").transform;
        run.Play("1 end");
        Assert.Equal(new Color(1, 0, 0).ToString(), Fresh.Get<GameObject>(p1, "playerMarker").GetComponent<SpriteRenderer>().color.ToString());
        Assert.Equal(new Color(0, 0, 1).ToString(), Fresh.Get<GameObject>(p2, "pagne").GetComponent<Anima2D.SpriteMeshInstance>().color.ToString());

        run.Play("1 Horizontal1 -1", "11 Horizontal1 0", "12 end");
        Assert.InRange(p1.transform.position.x, -1.7f, -1.4f);
        Assert.True(looks.localScale.x < 0);

        run.Play("12 Jump1", "14 end");
        // The collider is off while rising, so the jump passes up through a platform, and by frame
        // 80 player one stands on it at y 1.5.
        Assert.False(p1.GetComponent<BoxCollider2D>().enabled);
        run.Play("80 end");
        Assert.Equal(1.5f, p1.transform.position.y, 3);
        // Holding down leaves player one on this platform, while the same input later drops player
        // two from its platform to y 0.
        run.Play("80 Vertical1 -1", "110 Vertical1 0", "111 end");
        Assert.Equal(1.5f, p1.transform.position.y, 3);

        run.Play("111 Jump2", "180 end");
        Assert.Equal(1.5f, p2.transform.position.y, 3);
        run.Play("180 Vertical2 -1", "240 Vertical2 0", "241 end");
        Assert.Equal(0, p2.transform.position.y, 3);

        // Player two, a few frames further left, jumps and ends back at y 0, while player one is
        // still at 1.5.
        run.Play("241 Horizontal2 -1", "245 Horizontal2 0", "246 Jump2", "330 end");
        Assert.Equal(0, p2.transform.position.y, 3);
        Assert.Equal(1.5f, p1.transform.position.y, 3);

        run.Play("330 Horizontal1 1", "340 end");
        Assert.True(looks.localScale.x > 0);
    }
}

public class FightTests
{
    private const string TakeCrown = "0 Horizontal1 1", StopAtCrown = "55 Horizontal1 0";

    [Fact]
    public void TheHammerKnocksTheMasterBackHurtsItUntilItStopsAndThrowsItsCrownAway()
    {
        Runner run = Fresh.Load("game");
        Player2D p1 = Fresh.Player(1);
        Animator looks = Fresh.Get<Animator>(p1, "animator");
        // Player two walks left to player one and swings at frame 120; the holder then loses the
        // crown, is hurt and knocked left, and the crown flies right.
        run.Play(TakeCrown, StopAtCrown, "60 Horizontal2 -1", "112 Horizontal2 0", "120 Fire2", "132 end");

        Assert.False(p1.IsMaster);
        Assert.Equal("DoActionHit", Fresh.Mode(p1));
        Assert.True(looks.GetBool(p1.PlayerSettings.IsHurt));
        Assert.True(p1.GetComponent<Rigidbody2D>().velocity.x < 0);
        GameObject thrown = Engine.Find("Crown(Clone)");
        Assert.True(thrown.GetComponent<Rigidbody2D>().velocity.x > 0);

        run.Play("190 end");
        Assert.Equal("DoActionNormal", Fresh.Mode(p1));
        Assert.Equal(0, p1.GetComponent<Rigidbody2D>().velocity.x);
        Assert.False(looks.GetBool(p1.PlayerSettings.IsHurt));
    }

    [Fact]
    public void TheFirstPlayerToTouchTheCrownBecomesMasterAndAnotherTouchingACrownThenStaysAsItIs()
    {
        Runner run = Fresh.Load("game");
        Player2D p1 = Fresh.Player(1), p2 = Fresh.Player(2);
        run.Play(TakeCrown, StopAtCrown, "60 end");
        Assert.True(p1.IsMaster);
        Assert.True(Fresh.Get<GameObject>(p1, "whip").activeSelf && Fresh.Get<GameObject>(p1, "crown").activeSelf);
        Assert.False(Fresh.Get<GameObject>(p1, "hammer").activeSelf);
        Assert.Null(Engine.Find("Crown"));

        // A second crown dropped onto player two leaves it as it is, because a master already
        // exists, and that crown stays in the scene.
        Object.Instantiate(Fresh.Get<GameObject>(p1, "crownPrefab"), p2.transform.position + new Vector3(0, 0.5f), Quaternion.identity);
        run.Play("70 end");
        Assert.False(p2.IsMaster);
        Assert.NotNull(Engine.Find("Crown(Clone)"));
    }

    [Fact]
    public void TheAnimatorsEndOfClipEventClearsTheAttackFlag()
    {
        Runner run = Fresh.Load("game");
        Player2D p1 = Fresh.Player(1);
        Animator looks = Fresh.Get<Animator>(p1, "animator");
        // The settings hash must match the animator's isAttacking parameter for GetBool to read
        // the flag that the end-of-clip event clears.
        Assert.Equal(Animator.StringToHash("isAttacking"), p1.PlayerSettings.IsAttacking);
        run.Play("5 Fire1", "6 end");
        Assert.True(looks.GetBool(p1.PlayerSettings.IsAttacking));
        run.Play("25 end");
        Assert.False(looks.GetBool(p1.PlayerSettings.IsAttacking));
    }

    [Fact]
    public void TheRespawnButtonIsHonouredOncePerMinRespawnTimeAndAFallBelowMinusThreeRespawns()
    {
        Runner run = Fresh.Load("game");
        Player2D p1 = Fresh.Player(1);
        run.Play("5 Respawn1", "6 end");
        Assert.True(p1.transform.position.y > 2.5f);
        // A second press 55 frames after the first is ignored, so player one has fallen back; a
        // press at frame 310 is honoured again.
        run.Play("60 Respawn1", "61 end");
        Assert.True(p1.transform.position.y < 1.5f);
        run.Play("310 Respawn1", "311 end");
        Assert.True(p1.transform.position.y > 2.5f);

        run.Play("360 Horizontal1 -1", "520 Horizontal1 0", "600 end");
        Assert.True(p1.transform.position.y > -1);

        // A crown placed below -3 is respawned as well, above 2.5 one frame later.
        GameObject crown = Object.Instantiate(Fresh.Get<GameObject>(p1, "crownPrefab"), new Vector3(-5, -3.5f), Quaternion.identity);
        run.Play("601 end");
        Assert.True(crown.transform.position.y > 2.5f);
    }
}
