namespace nGame
{
    /// <summary>
    /// Holds the scene that the boot reports as current.
    /// </summary>
    public class SceneMgr
    {
        public GameScenes Scene { get; set; }
    }
}
