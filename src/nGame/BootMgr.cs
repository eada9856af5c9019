/*
 * Boots the game: the first BootMgr to wake creates a persistent GameMgr from a prefab and sets
 * its starting scene, and every BootMgr then destroys itself.
 */
using UnityEngine;

namespace nGame
{
    public class BootMgr : MonoBehaviour
    {
        [SerializeField] private GameObject m_gameMgrPrefab = default;
        [SerializeField] private GameScenes m_scene = GameScenes.TITLESCREEN;

        /// <summary>
        /// Static, so it survives scene loads and later BootMgrs skip creating another GameMgr.
        /// </summary>
        static private bool m_isInstantiated = default;

        private void Awake()
        {
            if (!m_isInstantiated)
            {
                InstantiateGameMgr();
                m_isInstantiated = true;
            }

            Destroy(gameObject);
        }

        private GameMgr InstantiateGameMgr()
        {
            if (m_gameMgrPrefab == null) Debug.Log("ERROR: GameMgrPrefab null in BootMgr");

            GameMgr gameMgr = InstantiatePrefab(m_gameMgrPrefab).GetComponent<GameMgr>();
            gameMgr.SceneManager.Scene = m_scene;
            return gameMgr;
        }

        private GameObject InstantiatePrefab(GameObject prefab)
        {
            GameObject go = Instantiate(prefab);
            // Strips the suffix Unity adds to clones so the object keeps the prefab's name.
            go.name = go.name.Replace("(Clone)", "");
            DontDestroyOnLoad(go);
            
            return go;
        }
    }
}
