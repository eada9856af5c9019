/*
 * Checks the boot path: loading the game scene leaves one GameMgr root, in the GAME scene and
 * started. Loading the builder scene afterwards keeps that single GameMgr and leaves no BootMgr. A
 * BootMgr with no prefab logs an error.
 */
using System.Linq;
using nGame;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void TheFirstBootMgrSpawnsOneKeptGameMgrAndEveryBootMgrRemovesItself()
    {
        Fresh.Load("game").Play("1 end");
        Assert.Single(Engine.Roots, go => go.name == "GameMgr");
        Assert.Equal(GameScenes.GAME, GameMgr.Instance.SceneManager.Scene);
        Assert.True(GameMgr.Instance.Start);

        Runner.Load("builder").Play("1 end");
        Assert.Single(Engine.Roots, go => go.name == "GameMgr");
        Assert.DoesNotContain(Engine.Roots, go => go.name == "BootMgr");
    }

    [Fact]
    public void ABootMgrWithoutPrefabLogsTheError()
    {
        Fresh.Clear();
        GameObject boot = new GameObject("BootMgr");
        boot.AddComponent<BootMgr>();
        Engine.Load(boot);
        Engine.Step();
        Assert.True(Fresh.Logged("ERROR: GameMgrPrefab null in BootMgr"));
    }
}
