using nGame;
using UnityEngine;

/// <summary>
/// The manager that the first BootMgr spawns and keeps across scene loads.
/// </summary>
public class GameMgr : MonoBehaviour
{
    public static GameMgr Instance { get; private set; }

    public SceneMgr SceneManager { get; private set; }

    /// <summary>
    /// True while the current scene is the game itself.
    /// </summary>
    public bool Start => SceneManager.Scene == GameScenes.GAME;

    private void Awake()
    {
        Instance = this;
        SceneManager = new SceneMgr();
    }
}
