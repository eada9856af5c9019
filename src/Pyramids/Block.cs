/*
 * Spawns pyramid blocks one after another along a chain of offsets and records each one in the
 * shared pyramid state. PlaceNext clones the block into the next grid cell and starts
 * PlaceNextDelayed on the clone, so a chain grows one cell every half second while all of its
 * blocks consume one shared offset list. UpgradeToStone later swaps a block for its stone version
 * in the same cell.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

namespace Com.BriroRex.Pyramids
{
    public class Block : MonoBehaviour
    {
        /// <summary>
        /// Grid cell this block occupies; PlaceNext sets it, and UpgradeToStone uses it to find the
        /// pyramid cell.
        /// </summary>
        public Vector2Int coords;
        [field: SerializeField]
        public System.Collections.Generic.List<Vector2Int> nextCoords;

        [SerializeField]
        private SpriteRenderer blockRenderer;
        [SerializeField]
        private Sprite stonePicture;
        [SerializeField]
        private Sprite _blockPreview;

        [SerializeField]
        private Block stoneBlock;

        [SerializeField]
        private ParticleSystem constructionSmoke;

        [SerializeField]
        private AudioClip spawnSound;

        public AudioClip SpawnSound => spawnSound;
        public Sprite BlockPreview => _blockPreview;

        /// <summary>
        /// Raised with the row (y) of each block that registers as scaffold.
        /// </summary>
        public static event UnityAction<int> OnPlaced;


        private void Start()
        {
            // The smoke is parented to the block, and the sprite stays hidden until half the
            // smoke's main duration has passed.
            ParticleSystem particle = Instantiate(constructionSmoke, blockRenderer.transform.position, transform.rotation, transform);
            blockRenderer.enabled = false;
            StartCoroutine(Delayed());

            IEnumerator Delayed()
            {
                yield return new WaitForSeconds(particle.main.duration * 0.5f);
                blockRenderer.enabled = true;
                GetComponent<Animator>().SetTrigger("Shake");
                StopCoroutine(Delayed());
            }
        }


        /// <summary>
        /// Offsets in nextCoords are relative to the block just placed. Every block in a chain
        /// shares one list and consumes its head, so the chain ends when the list is empty or its
        /// next cell lies off the grid map.
        /// </summary>
        public void PlaceNext(Vector2Int originalCoords)
        {
            coords = originalCoords;
            // The next block is spawned before this one is checked, so the chain goes on even if
            // this block is destroyed below. Example: starting from (2,0) with offsets
            // [(1,1),(1,1)], the clones land on (3,1) and then (4,2), after which the list is
            // empty.
            if (nextCoords != null && nextCoords.Count > 0 && GridBuilder.Map.ContainsKey(nextCoords[0] + originalCoords))
            {
                Vector2Int coords = nextCoords[0] + originalCoords;
                Block placedBlock = Instantiate(this, GridBuilder.Map[coords].Position, transform.rotation);
                nextCoords.RemoveAt(0);
                // The clone gets the same list object, so the head removed above stays consumed
                // for the rest of the chain.
                placedBlock.nextCoords = nextCoords;
                placedBlock.StartCoroutine(placedBlock.PlaceNextDelayed(coords));
            }

            // Here coords is the field, equal to originalCoords, which must be a key of the map;
            // if no follow block may go on that cell, the block removes itself.
            if (PyramidBuilder.IsFollowBlockPlacable(GridBuilder.Map[coords]))
            {
                PyramidBuilder.UpdatePyramidCell(new PyramidCell
                {
                    attachedBlock = this,
                    state = BrickState.SCAFFOLD,
                    attachedCell = GridBuilder.Map[coords]
                }, coords);

                OnPlaced?.Invoke(coords.y);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public IEnumerator PlaceNextDelayed(Vector2Int coords)
        {
            // Half-second gap between successive blocks of a chain.
            yield return new WaitForSeconds(0.5f);

            PlaceNext(coords);
        }

        public void UpgradeToStone()
        {
            Block stone = Instantiate(stoneBlock, transform.position, transform.rotation);
            // Points the cell record at the new stone block in STONE state before this scaffold is
            // destroyed.
            PyramidBuilder.UpdatePyramidCell(new PyramidCell
            {
                state = BrickState.STONE,
                attachedCell = GridBuilder.Map[coords],
                attachedBlock = stone
            }, coords);

            Destroy(gameObject);
        }

    }
}
