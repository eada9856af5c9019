/*
 * Builds a stepped pyramid on the grid and keeps its state in static collections that Awake
 * resets. Start collects the triangle of cells and registers an EMPTY entry for each in a
 * per-coordinate map and a per-row map. It then lays stone blocks on the base row and marks it
 * STONE. A ScaffoldBuilding build event places the previewed block on a supported empty cell and
 * hands the follow-up to that block's own coroutine. Block.OnPlaced then rechecks the given row; a
 * full row of scaffolds over stone is upgraded to stone with a staggered delay and announced
 * through OnLineBuild.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Com.BriroRex.Pyramids
{
    /// <summary>
    /// Pairs a grid cell with a block and a state, EMPTY unless the constructor is told otherwise;
    /// the cell can be set only through the constructor.
    /// </summary>
    public struct Brick
    {
        private Cell _cell;
        private Block _block;
        private BrickState _state;

        public Cell Cell
        {
            get
            {
                return _cell;
            }
        }

        public Block Block
        {
            get
            {
                return _block;
            }
            set
            {
                _block = value;
            }
        }

        public BrickState State
        {
            get
            {
                return _state;
            }

            set
            {
                _state = value;
            }
        }

        public Brick(Cell attachedCell, Block attachedBlock, BrickState brickState = BrickState.EMPTY)
        {
            _cell = attachedCell;
            _block = attachedBlock;
            _state = brickState;
        }
    }

    [RequireComponent(typeof(GridBuilder))]
    public class PyramidBuilder : MonoBehaviour
    {
        [SerializeField] private Block stoneBlock, scaffoldBlock;
        [SerializeField] private List<Block> blockPool;
        [SerializeField] private BlockPreview previewer;
        private GridBuilder grid;

        /// <summary>
        /// Static, so shared by every PyramidBuilder and readable from the static placement checks;
        /// each Awake replaces them with empty collections.
        /// </summary>
        private static Dictionary<Vector2Int, PyramidCell> bricks;
        private static Dictionary<int, List<PyramidCell>> pyramidMap;
        private static List<Cell> containedCells;

        /// <summary>
        /// Prefab the next build will place, drawn at random from blockPool and shown in the
        /// previewer.
        /// </summary>
        private Block nextBuildableBlock;

        public static UnityEngine.Events.UnityAction<List<PyramidCell>> OnLineBuild;

        private void Awake()
        {
            grid = GetComponent<GridBuilder>();
            bricks = new Dictionary<Vector2Int, PyramidCell>();
            pyramidMap = new Dictionary<int, List<PyramidCell>>();
            containedCells = new List<Cell>();

            ScaffoldBuilding.OnBuild += ScaffoldBuilding_OnBuild;
            Block.OnPlaced += Block_OnPlaced;
        }

        /// <summary>
        /// The step passed with the event is taken as the row to recheck.
        /// </summary>
        private void Block_OnPlaced(int step)
        {
            CheckScaffoldLine(step);
        }

        private void ScaffoldBuilding_OnBuild(Vector3 buildingPos)
        {
            Cell gridCellToReach = grid.GetClosestCellFromPosition(buildingPos);
            if (IsFirstBlockPlacable(gridCellToReach))
            {
                PlaceBlock(gridCellToReach.Coords);
            }
        }

        /// <summary>
        /// Row 0 is STONE after CreateBasis, so its cells fail the second test and the lookup
        /// beneath, which has no entry, is never reached. containedCells.Contains searches the list
        /// linearly.
        /// </summary>
        public static bool IsFirstBlockPlacable(Cell cell)
        {
            if (!containedCells.Contains(cell))
            {
                return false;
            }
            else if (bricks[cell.Coords].state != BrickState.EMPTY)
            {
                return false;
            }
            else if (bricks[cell.Coords + Vector2Int.down].state == BrickState.EMPTY)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike the first-block test, this needs no support and also accepts a cell with no entry
        /// in bricks.
        /// </summary>
        public static bool IsFollowBlockPlacable(Cell cell)
        {
            if (!containedCells.Contains(cell))
            {
                return false;
            }
            else if (bricks.ContainsKey(cell.Coords) && bricks[cell.Coords].state != BrickState.EMPTY)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Order matters: SetBricks reads containedCells, and CreateBasis needs both maps filled.
        /// </summary>
        private void Start()
        {
            SetPyramidCells(grid.MapSize.x);
            SetBricks();
            CreateBasis();
            nextBuildableBlock = blockPool[Random.Range(0, blockPool.Count)];
            previewer.UpdateBlockImage(nextBuildableBlock.BlockPreview);
        }

        private void Update()
        {

            RenderPyramid();
        }

        /// <summary>
        /// Recursive. Each row starts one cell further in and ends one cell sooner, so for width 5
        /// the rows cover x 0..4, 1..3 and 2.
        /// </summary>
        private void SetPyramidCells(int length, int step = 0)
        {
            Vector2Int coords = new Vector2Int();
            for (int i = step; i < length; i++)
            {
                coords.Set(i, step);

                containedCells.Add(GridBuilder.Map[coords]);
            }

            if (length > 1)
            {
                length--;
                step++;
                SetPyramidCells(length, step);
            }


        }

        /// <summary>
        /// Each cell gets one EMPTY entry, stored as the same value in bricks and in its row list;
        /// Dictionary.Add throws if a coordinate repeats.
        /// </summary>
        private void SetBricks()
        {

            foreach (Cell cell in containedCells)
            {
                Vector2Int cellCoords = cell.Coords;

                // Define the default state of the brick
                PyramidCell brick = new PyramidCell()
                {
                    state = BrickState.EMPTY,
                    attachedCell = cell
                };

                bricks.Add(cell.Coords, brick);

                // Group bricks by row
                // In order to construct line by line
                if (pyramidMap.ContainsKey(cellCoords.y))
                {
                    pyramidMap[cellCoords.y].Add(brick);
                }
                else
                {
                    pyramidMap.Add(cellCoords.y, new List<PyramidCell>());
                    pyramidMap[cellCoords.y].Add(brick);
                }
            }

        }

        /// <summary>
        /// With iterate false only row 0 receives stone blocks; each base entry is then marked
        /// STONE and written back into both the row list and bricks.
        /// </summary>
        private void CreateBasis()
        {
            BuildPyramidLine(stoneBlock, grid.MapSize.x, false);
            List<PyramidCell> baseRow = pyramidMap[0];
            for (int i = 0; i < baseRow.Count; i++)
            {
                PyramidCell pCell = baseRow[i];
                pCell.state = BrickState.STONE;
                baseRow[i] = pCell;
                bricks[pCell.attachedCell.Coords] = pCell;
            }

        }

        /// <summary>
        /// Fills row step from x = step to length - 1 with copies of blockToUse and stores each
        /// block in bricks. With iterate set it recurses, shrinking the same way as
        /// SetPyramidCells.
        /// </summary>
        private void BuildPyramidLine(Block blockToUse, int length, bool iterate = true, int step = 0)
        {
            Vector2Int coords = new Vector2Int();
            for (int i = step; i < length; i++)
            {
                coords.Set(i, step);
                Cell cell = GridBuilder.Map[coords];
                Block placedBlock = Instantiate(blockToUse, cell.Position, blockToUse.transform.rotation);
                PyramidCell brick = bricks[coords];
                brick.attachedBlock = placedBlock;
                bricks[coords] = brick;
            }

            if (iterate && length > 1)
            {
                length--;
                step++;

                BuildPyramidLine(blockToUse, length, true, step);
            }
        }

        /// <summary>
        /// Uses scaffoldBlock's rotation whatever prefab is placed, then draws the next prefab.
        /// PlaceNextDelayed runs as a coroutine of this component, so it stops if this object is
        /// destroyed or deactivated.
        /// </summary>
        private void PlaceBlock(Vector2Int coords)
        {
            Block placedBlock = Instantiate(nextBuildableBlock, GridBuilder.Map[coords].Position, scaffoldBlock.transform.rotation);
            nextBuildableBlock = blockPool[Random.Range(0, blockPool.Count)];
            previewer.UpdateBlockImage(nextBuildableBlock.BlockPreview);
            StartCoroutine(placedBlock.PlaceNextDelayed(coords));
        }

        /// <summary>
        /// Outlines every pyramid cell with debug lines reaching one CellSize out from its centre
        /// each way; Update calls it every frame.
        /// </summary>
        private void RenderPyramid()
        {
            foreach (Cell cell in containedCells)
            {
                Vector2 topLeft = new Vector2(cell.Position.x - grid.CellSize.x, cell.Position.y - grid.CellSize.y);
                Vector2 topRight = new Vector2(cell.Position.x + grid.CellSize.x, cell.Position.y - grid.CellSize.y);
                Vector2 bottomLeft = new Vector2(cell.Position.x - grid.CellSize.x, cell.Position.y + grid.CellSize.y);
                Vector2 bottomRight = new Vector2(cell.Position.x + grid.CellSize.x, cell.Position.y + grid.CellSize.y);

                Debug.DrawLine(topLeft, topRight, Color.red);
                Debug.DrawLine(topRight, bottomRight, Color.red);
                Debug.DrawLine(bottomRight, bottomLeft, Color.red);
                Debug.DrawLine(bottomLeft, topLeft, Color.red);
            }
        }

        /// <summary>
        /// The row list must still hold a value equal to the current bricks entry, because IndexOf
        /// looks it up before bricks is overwritten; otherwise IndexOf gives -1 and the assignment
        /// throws.
        /// </summary>
        public static void UpdatePyramidCell(PyramidCell cell, Vector2Int coords)
        {
            pyramidMap[coords.y][pyramidMap[coords.y].IndexOf(bricks[coords])] = cell;
            bricks[coords] = cell;

        }

        /// <summary>
        /// A row qualifies when every cell is SCAFFOLD and the cell beneath is STONE. For row 0 the
        /// STONE cells fail the first test, so the || never looks up the missing row below.
        /// </summary>
        private void CheckScaffoldLine(int step)
        {
            foreach (PyramidCell pCell in pyramidMap[step])
            {
                if (pCell.state != BrickState.SCAFFOLD || bricks[pCell.attachedCell.Coords + Vector2Int.down].state != BrickState.STONE)
                {
                    return;
                }
            }
            // Each block's UpgradeToStone is called by name after a growing delay: 0.5 s, 0.6 s,
            // 0.7 s along the row.
            float offset = 0.5f;
            foreach (PyramidCell pCell in pyramidMap[step])
            {
                pCell.attachedBlock.Invoke("UpgradeToStone", offset);
                offset += 0.1f;
            }

            // Checks the next row at once, even though the upgrades above are still pending. The
            // top row has none.
            if (pyramidMap.ContainsKey(step + 1))
            {
                CheckScaffoldLine(step + 1);
            }
            Debug.Log("CALL ONLINE BUILD");
            // Fires after the recursive check returns, so rows found full above this one are
            // announced before it.
            OnLineBuild?.Invoke(pyramidMap[step]);
        }

        /// <summary>
        /// Detaches from the static events so they stop calling into this destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            ScaffoldBuilding.OnBuild -= ScaffoldBuilding_OnBuild;
            Block.OnPlaced -= Block_OnPlaced;
        }
    }
}
