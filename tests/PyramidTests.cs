/*
 * Plays the game scene and checks the pyramid: the base turning to stone and new-block effects. It
 * also covers the crown holder building where the whipped player stands, scoring, full rows
 * turning to stone with respawn and a camera move, the top-row win, the crown zoom and the grid's
 * closest-cell rule.
 */
using System.Collections.Generic;
using System.Linq;
using Com.BriroRex.Pyramids;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PyramidTests
{
    private static Sprite PreviewSprite() => Fresh.Get<Image>(Engine.Find("BlockPreview").GetComponent<BlockPreview>(), "blockImage").sprite;

    [Fact]
    public void TheBaseTurnsToStoneBlockByBlockWithAlternatingSidesAndThePreviewShowsTheNextScaffold()
    {
        Runner run = Fresh.Load("game");
        // Orthographic size is half the view height, so size 6 / (2 * aspect) gives a view width
        // of size * 2 * aspect = 6 units, the width of the six-block base.
        Assert.Equal(6 / (2 * Camera.main.aspect), Camera.main.orthographicSize, 3);
        Assert.StartsWith("Scaffold", PreviewSprite().name);
        Assert.True(Engine.Find("BlockPreview").GetComponent<Animator>().GetTrigger("OnChange"));

        // Base stones appear one at a time: one by frame 14, all six by 40 at x 0 to 5 on y -1
        // with alternating sides; the base logs LineBuilt but no camera move.
        run.Play("14 end");
        Assert.Single(Fresh.Blocks("Stone"));
        run.Play("40 end");
        GameObject[] stones = Fresh.Blocks("Stone");
        Assert.Equal(new[] { 0f, 1, 2, 3, 4, 5 }, stones.Select(stone => stone.transform.position.x));
        Assert.All(stones, stone => Assert.Equal(-1, stone.transform.position.y));
        Assert.Equal(new[] { "StoneLeft", "StoneRight", "StoneLeft", "StoneRight", "StoneLeft", "StoneRight" }, stones.Select(stone => stone.name.Replace("(Clone)", "")));
        Assert.True(Fresh.Logged("LineBuilt"));
        Assert.False(Fresh.Logged("Move Camera"));
    }

    [Fact]
    public void ANewBlockPuffsSmokeStaysHiddenForHalfOfItThenShakes()
    {
        Runner run = Fresh.Load("game");
        run.Play("15 end");
        GameObject stone = Fresh.Blocks("Stone")[0];
        SpriteRenderer sprite = Fresh.Get<SpriteRenderer>(stone.GetComponent<Block>(), "blockRenderer");
        // The smoke is parented to the new block, whose sprite stays hidden through frame 38 and
        // shows with a Shake trigger by 42.
        Assert.Equal(stone.transform, Engine.SceneObjects().Single(go => go.name == "Smoke(Clone)").transform.parent);
        Assert.False(sprite.enabled);
        run.Play("38 end");
        Assert.False(sprite.enabled);
        Assert.False(stone.GetComponent<Animator>().GetTrigger("Shake"));
        run.Play("42 end");
        Assert.True(sprite.enabled);
        Assert.True(stone.GetComponent<Animator>().GetTrigger("Shake"));
    }

    [Fact]
    public void TheMasterBuildsWhereTheWhippedPlayerStandsAndScoresEachBlockButOnlyKnocksItBackOverATakenCell()
    {
        Runner run = Fresh.Load("game");
        Player2D p1 = Fresh.Player(1), p2 = Fresh.Player(2);
        // Player one takes the crown, player two stands at x 3, and player one's fire at 120
        // builds a scaffold at (3, 0), scores one and stuns player two.
        run.Play("0 Horizontal1 1", "55 Horizontal1 0", "60 Horizontal2 -1", "112 Horizontal2 0", "120 Fire1", "122 end");
        Assert.Equal(new Vector3(3, 0).ToString(), Fresh.Blocks("Scaffold").Single().transform.position.ToString());
        Assert.Equal(1, p1.Score);
        Assert.True(Fresh.Logged("Player2 score: 0") && Fresh.Logged("Player1 score: 1"));
        Assert.Equal("DoActionStun", Fresh.Mode(p2));
        Assert.Equal("ScaffoldDouble", PreviewSprite().name);
        run.Play("172 end");
        Assert.Equal("DoActionNormal", Fresh.Mode(p2));

        // The ScaffoldDouble built at x 1 brings its follow-on block at x 2 by frame 256, and each
        // of the two blocks scores.
        run.Play("180 Horizontal1 -1", "181 Horizontal1 0", "180 Horizontal2 -1", "211 Horizontal2 0", "215 Fire1", "224 end");
        Assert.Equal(2, p1.Score);
        Assert.Equal(new[] { 1f, 3 }, Fresh.Blocks("Scaffold").Select(block => block.transform.position.x));
        run.Play("256 end");
        Assert.Equal(3, p1.Score);
        Assert.Equal(new[] { 1f, 2, 3 }, Fresh.Blocks("Scaffold").Select(block => block.transform.position.x));

        // Fire over a taken cell hits player two instead: no score and no new scaffold.
        run.Play("275 Fire1", "285 end");
        Assert.Equal("DoActionHit", Fresh.Mode(p2));
        Assert.Equal(3, p1.Score);
        Assert.Equal(3, Fresh.Blocks("Scaffold").Length);
    }

    [Fact]
    public void AFullRowTurnsToStonePaysTheLastBuilderRespawnsEveryoneAndMovesTheCameraUp()
    {
        Runner run = Fresh.Load("game");
        run.Play(Fresh.Lines("build.txt", 390));
        // The score reaches 14 after 13 was logged, so completing the row pays beyond the
        // per-block points.
        Assert.Equal(14, Fresh.Player(1).Score);
        Assert.True(Fresh.Logged("Player1 score: 13"));
        Assert.All(Player2D.playerList, player => Assert.True(player.transform.position.y > 2));
        run.Play("430 end");
        // By frame 430 row 0 holds four stones and the camera has risen to y 2.
        Assert.Equal(4, Fresh.Blocks("Stone").Count(stone => stone.transform.position.y == 0));
        Assert.Equal(2, Camera.main.transform.position.y, 3);
    }

    [Fact]
    public void FinishingTheTopRowWinsWithoutMovingTheCamera()
    {
        Runner run = Fresh.Load("game");
        run.Play(System.IO.File.ReadAllLines("build.txt"));
        Assert.True(Fresh.Logged("Winner: Player1"));
        Assert.Equal(2, Fresh.Blocks("Stone").Count(stone => stone.transform.position.y == 1));
        // Only one camera move is logged in the whole game, so the top row leaves the camera at 2.
        Assert.Single(Engine.Logs, line => line.Contains("Move Camera"));
        Assert.Equal(2, Camera.main.transform.position.y, 3);
    }

    [Fact]
    public void TheCameraZoomsOnANewCrownAndGoesBackToTheLevelWhenItIsTaken()
    {
        Runner run = Fresh.Load("game");
        run.Play("0 Horizontal1 1", "55 Horizontal1 0", "40 end");
        // While a crown lies free the camera zooms to size 1.2 over it; once taken it returns to
        // the level view centred at x 2.5, mid-base.
        Assert.Equal(1.2f, Camera.main.orthographicSize, 3);
        Assert.Equal(Engine.Find("Crown").transform.position.x, Camera.main.transform.position.x, 3);
        run.Play("85 end");
        Assert.Equal(6 / (2 * Camera.main.aspect), Camera.main.orthographicSize, 3);
        Assert.Equal(new Vector3(2.5f, 1, -10).ToString(), Camera.main.transform.position.ToString());
    }

    [Fact]
    public void RulesTheJobsRestOn()
    {
        Runner run = Fresh.Load("game");
        GridBuilder grid = Engine.Find("Level").GetComponent<GridBuilder>();
        // Grid rows sit one above world y here: y 0.3 maps to row 1 and y -0.7 to row 0; x 2.5,
        // midway, picks column 2, and a far-off point gives (0, 0).
        Assert.Equal(new Vector2Int(2, 1), grid.GetClosestCellFromPosition(new Vector3(2.4f, 0.3f)).Coords);
        Assert.Equal(new Vector2Int(3, 0), grid.GetClosestCellFromPosition(new Vector3(2.6f, -0.7f)).Coords);
        Assert.Equal(new Vector2Int(2, 1), grid.GetClosestCellFromPosition(new Vector3(2.5f, 0)).Coords);
        Assert.Equal(Vector2Int.zero, grid.GetClosestCellFromPosition(new Vector3(-10, -10, 5)).Coords);

        // A row of scaffolds is not full while a cell below it is still scaffold.
        run.Play("0 Horizontal1 1", "55 Horizontal1 0", "60 Horizontal2 -1", "120 Horizontal2 0", "125 Fire1",
            "180 Jump2", "230 Jump1", "235 Fire1", "300 end");
        // Two ScaffoldDoubles stand at x 2 and 3, yet no stone rises above the base and no winner
        // is logged.
        Assert.Equal(new[] { 2f, 3 }, Fresh.Blocks("ScaffoldDouble").Select(block => block.transform.position.x));
        Assert.False(Fresh.Logged("Winner"));
        Assert.DoesNotContain(Fresh.Blocks("Stone"), stone => stone.transform.position.y > -1);

        // A follow-on cell off the grid is skipped, and the next scaffold is still drawn.
        run = Fresh.Load("game");
        // Appends a follow-on offset to the first scaffold type.
        Engine.Find("Level").GetComponent<Pyramid>().Settings.ScaffoldsBlocks[0].nextCoords.Add(new Vector2Int(2, 0));
        run.Play(Fresh.Lines("build.txt", 110));
        Assert.Equal("ScaffoldDouble", PreviewSprite().name);
        Assert.DoesNotContain(Engine.Logs, line => line.Contains("Exception"));

        // A row whose follow-on block is still to appear is not full yet, so its stone comes last.
        run = Fresh.Load("game");
        run.Play(Fresh.Lines("build.txt", 430).Where(line => !line.StartsWith("295 ")).ToArray());
        PCell cell = Fresh.Get<Dictionary<Vector2Int, PCell>>(Engine.Find("Level").GetComponent<Pyramid>(), "pCellMap")[new Vector2Int(2, 1)];
        Assert.StartsWith("Stone", cell.block.name);
    }
}
