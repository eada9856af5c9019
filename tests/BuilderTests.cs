/*
 * Drives the builder scene with script lines, each a frame number followed by an input or end. It
 * checks which blocks stand on each world row. Preview reads the sprite name of the preview's
 * private image, and Names lists one prefix's blocks on a row as name plus x, so rows compare as
 * ordered strings.
 */
using System.Collections.Generic;
using System.Linq;
using Com.BriroRex.Pyramids;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuilderTests
{
    private static string Preview() => Fresh.Get<Image>(Engine.Find("BlockPreview").GetComponent<BlockPreview>(), "blockImage").sprite.name;

    private static string[] Names(string prefix, float y) =>
        Fresh.Blocks(prefix).Where(block => block.transform.position.y == y).Select(block => block.name + " " + block.transform.position.x).ToArray();

    [Fact]
    public void RightControlBuildsThePreviewedBlockWhoseChainFollowsAndAFullRowUpgradesToStone()
    {
        Runner run = Fresh.Load("builder");
        run.Play(Fresh.Lines("builder.txt", 40));
        // The base row at world y -1 holds six stones, and the rows above are checked at four and
        // then two.
        Assert.Equal(6, Names("Stone", -1).Length);
        string previewed = Preview();
        run.Play(Fresh.Lines("builder.txt", 41));
        // The previewed block lands at x 1 on row 0 and the preview moves on; its follow-on block
        // appears between frames 64 and 67.
        Assert.Equal(new[] { previewed + "(Clone) 1" }, Names(previewed, 0));
        Assert.NotEqual(previewed, Preview());
        run.Play("64 end");
        Assert.Single(Names(previewed, 0));
        run.Play("67 end");
        Assert.Equal(2, Names(previewed, 0).Length);

        run.Play(Fresh.Lines("builder.txt", 300));
        Assert.True(Fresh.Logged("CALL ONLINE BUILD"));
        // Once row 0 is full, all four of its blocks are stone and no Single, Double or Corner
        // names remain on it.
        Assert.Equal(new[] { "Stone(Clone) 1", "Stone(Clone) 2", "Stone(Clone) 3", "Stone(Clone) 4" }, Names("Stone", 0));
        Assert.Empty(Names("Single", 0).Concat(Names("Double", 0)).Concat(Names("Corner", 0)));

        // The top row upgrades too, and has no row above it to check.
        run.Play("300 Jump1", "360 RightControl", "380 Horizontal1 -1", "397 Horizontal1 0", "405 RightControl", "600 end");
        Assert.Equal(2, Engine.Logs.Count(line => line.Contains("CALL ONLINE BUILD")));
        Assert.Equal(2, Names("Stone", 1).Length);
    }

    [Fact]
    public void BuildsOverATakenCellOrTheBaseAreRefusedAndAChainBlockWhoseCellIsTakenIsDropped()
    {
        // On a reloaded scene, whose first builder is gone, and with a chain that leads off the grid.
        Fresh.Load("builder");
        Runner run = Runner.Load("builder");
        // Appends one more follow-on offset to the second pooled block.
        Fresh.Get<List<Block>>(Engine.Find("Level").GetComponent<PyramidBuilder>(), "blockPool")[1].nextCoords.Add(new Vector2Int(5, 0));
        run.Play("0 Horizontal1 1", "54 Horizontal1 0", "58 RightControl", "110 RightControl", "112 end");
        Assert.Equal(new[] { "Double(Clone) 2", "Double(Clone)(Clone) 3" }, Names("Double", 0));
        Assert.Empty(Names("Corner", 0));

        run.Play("115 Horizontal1 -1", "133 Horizontal1 0", "138 RightControl", "260 end");
        Assert.Equal(new[] { "Corner(Clone) 1" }, Names("Corner", 0));
        Assert.Equal(new[] { "Corner(Clone)(Clone)(Clone) 2" }, Names("Corner", 1));

        // Moving the player onto the base row and pressing build must leave the count of cloned
        // blocks unchanged.
        int blocks = Engine.Roots.Count(go => go.name.Contains("(Clone)"));
        Engine.Find("Player1").transform.position = new Vector3(5, -0.8f);
        run.Play("260 RightControl", "270 end");
        Assert.Equal(blocks, Engine.Roots.Count(go => go.name.Contains("(Clone)")));
        Assert.DoesNotContain(Engine.Logs, line => line.Contains("Exception"));
    }
}
