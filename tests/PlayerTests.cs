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
        Transform looks = Fresh.Get<GameObject>(p1, "animatedObject").transform;
        run.Play("1 end");
        Assert.Equal(new Color(1, 0, 0).ToString(), Fresh.Get<GameObject>(p1, "playerMarker").GetComponent<SpriteRenderer>().color.ToString());
        Assert.Equal(new Color(0, 0, 1).ToString(), Fresh.Get<GameObject>(p2, "pagne").GetComponent<Anima2D.SpriteMeshInstance>().color.ToString());

        run.Play("1 Horizontal1 -1", "11 Horizontal1 0", "12 end");
        Assert.InRange(p1.transform.position.x, -1.7f, -1.4f);
        Assert.True(looks.localScale.x < 0);

        run.Play("12 Jump1", "14 end");
        Assert.False(p1.GetComponent<BoxCollider2D>().enabled);
        run.Play("80 end");
        Assert.Equal(1.5f, p1.transform.position.y, 3);
        run.Play("80 Vertical1 -1", "110 Vertical1 0", "111 end");
        Assert.Equal(1.5f, p1.transform.position.y, 3);

        run.Play("111 Jump2", "180 end");
        Assert.Equal(1.5f, p2.transform.position.y, 3);
        run.Play("180 Vertical2 -1", "240 Vertical2 0", "241 end");
        Assert.Equal(0, p2.transform.position.y, 3);

        run.Play("241 Horizontal2 -1", "245 Horizontal2 0", "246 Jump2", "330 end");
        Assert.Equal(0, p2.transform.position.y, 3);

        run.Play("330 Horizontal1 1", "340 end");
        Assert.True(looks.localScale.x > 0);
    }
}
