/*
 * Builds a stepped pyramid on the grid from player-placed scaffolds and automatic stone rows.
 * Start collects the triangle of grid cells, each row one cell narrower at both ends, into a
 * per-coordinate map and a per-row map, then lays stone on the base row. A player build request
 * places the previewed scaffold on an empty cell resting on a filled one. Follow-on scaffolds are
 * then added at the block's offsets after short delays, scoring a point per block. Every cell
 * write goes through UpdatePyramidCell, which keeps both maps in step and rechecks the rows; a
 * full row becomes stone, pays a bonus to the last builder and may raise OnLineBuild or OnWin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Com.BriroRex.Pyramids

{
    [RequireComponent(typeof(GridBuilder), typeof(LineBuilder))]

    public class Pyramid : MonoBehaviour
    {

           [SerializeField] private GameSettings _settings;

        public GameSettings Settings
        {
            get
            {
                return _settings;
            }
           
        }

        [SerializeField] private BlockPreview preview;
        private GridBuilder grid;

        /// <summary>
        /// Cells grouped by row (y), holding the same values as pCellMap; UpdatePyramidCell keeps
        /// the two in step.
        /// </summary>
        private Dictionary<int, List<PCell>> pyramidMap;
        /// <summary>
        /// Every pyramid cell keyed by grid coordinates; a coordinate outside the triangle has no
        /// entry, so lookups of arbitrary cells check ContainsKey first.
        /// </summary>
        private Dictionary<Vector2Int, PCell> pCellMap;

        /// <summary>
        /// Scaffold prefab the next build will place; RefreshNextScaffold draws it at random and
        /// shows it in the preview.
        /// </summary>
        private Block nextScaffold;

        /// <summary>
        /// Raised with a finished row once its last stone appears, only for rows from 1 up to below
        /// maxColumn.
        /// </summary>
        public static UnityAction<List<PCell>> OnLineBuild;
        
        [SerializeField] private LevelManager levelManager;

        private static UnityAction<Player2D> scoreEvent;

        public static UnityAction OnWin;

        public static UnityAction<Player2D> ScoreEvent
        {
            get
            {
                return scoreEvent;
            }

            set
            {
                scoreEvent = value;
            }
        }

        /// <summary>
        /// Player who placed the latest scaffold; receives the 10-point bonus when a row turns to
        /// stone.
        /// </summary>
        private Player2D lastMasterBuilder;

        private AudioSource audio;

        /// <summary>
        /// Rows whose y is below this value raise OnLineBuild when their stones are finished; the
        /// base row never does.
        /// </summary>
        [SerializeField] private float maxColumn;
        
        /// <summary>
        /// RefreshNextScaffold runs here so a scaffold and its preview are ready before any build
        /// request.
        /// </summary>
        private void Awake()
        {
            grid = GetComponent<GridBuilder>();
            audio = GetComponent<AudioSource>();
            Player2D.OnBuild += Player2D_OnBuild;
            Player2D.OnCheckGroundOccupied += Player2D_OnCheckGroundOccupied;
            RefreshNextScaffold();
        }

        /// <summary>
        /// Order matters: the row map is grouped from pCellMap, and the base row can only be stoned
        /// once both maps exist.
        /// </summary>
        private void Start()
        {          
            List<Cell> containedCells = FetchContainedCells();
            pCellMap = MakePCellMap(containedCells);
            pyramidMap = MakePyramidMap(pCellMap);
            BuildPyramidStoneLine(0);
        }


        private void Update()
        {
        }

        /// <summary>
        /// Returns row y = step from x = step up to MapSize.x - step - 1; with width 6 and step 1
        /// that is x 1 to 4.
        /// </summary>
        private List<Cell> MakeLine(int step = 1)
        {
            Vector2Int coords = new Vector2Int();
            List<Cell> line = new List<Cell>();

            for (int i = step; i < grid.MapSize.x - step; i++)
            {
                coords.Set(i, step);
                line.Add(GridBuilder.Map[coords]);
            }

            return line;
        }

        /// <summary>
        /// Stacks rows while the row index is below half the width: width 6 gives rows 0 to 2 with
        /// 6, 4 and 2 cells, width 5 gives rows 0 to 2 with 5, 3 and 1 cells.
        /// </summary>
        private List<Cell> FetchContainedCells()
        {
            List<Cell> containedCells = new List<Cell>();

            for(int i = 0; i < grid.MapSize.x * 0.5f; i++)
            {
                List<Cell> lineToAppend = MakeLine(i);

                for (int j = 0; j < lineToAppend.Count;j++)
                {
                    containedCells.Add(lineToAppend[j]);
                }
            }
            return containedCells;
        }

        /// <summary>
        /// Wraps each cell as an EMPTY PCell with no block; Dictionary.Add would throw on a
        /// repeated coordinate, which distinct rows do not produce.
        /// </summary>
        private Dictionary<Vector2Int, PCell> MakePCellMap(List<Cell> containedCells)
        { 
            Dictionary<Vector2Int,PCell> pCellMap = new Dictionary<Vector2Int,PCell>();

            for(int i = 0; i < containedCells.Count; i++)
            {
                PCell pCell = new PCell()
                {
                    gridCell = containedCells[i],
                    state = PCellState.EMPTY,
                    block = null
                };
                pCellMap.Add(pCell.gridCell.Coords, pCell);   
            }

            return pCellMap;
        }

        /// <summary>
        /// Creates each row list the first time its y is seen; cells within a row follow the key
        /// enumeration order of the map.
        /// </summary>
        private Dictionary<int, List<PCell>> MakePyramidMap(Dictionary<Vector2Int, PCell> pyramidCells)
        {
            Dictionary<int, List<PCell>> pyramidMap = new Dictionary<int, List<PCell>>();
            foreach(Vector2Int coord in pyramidCells.Keys)
            {
                if (!pyramidMap.ContainsKey(coord.y))
                {
                    pyramidMap.Add(coord.y, new List<PCell>());
                }
                pyramidMap[coord.y].Add(pyramidCells[coord]);
            }

            return pyramidMap;
        }

        private void ScaffoldBuilding_OnBuild(Vector3 builderPosition)
        {
            Cell gridCellToReach = grid.GetClosestCellFromPosition(builderPosition);
        }

        /// <summary>
        /// The builder position is snapped to the nearest grid cell, and only a cell that passes
        /// the support check receives a scaffold.
        /// </summary>
        private void Player2D_OnBuild(Vector3 builderPosition, Player2D master)
        {
            Cell gridCell = grid.GetClosestCellFromPosition(builderPosition);
            if (IsFirstBlockPlacable(gridCell))
            {
                PlaceScaffold(gridCell.Coords, master);
            }
        }

        /// <summary>
        /// Reports the result of the same placement test that builds use through the player's
        /// canBuild flag.
        /// </summary>
        private void Player2D_OnCheckGroundOccupied(Vector3 buildPos, Player2D target)
        {
            Cell gridCell = grid.GetClosestCellFromPosition(buildPos);

            target.canBuild = IsFirstBlockPlacable(gridCell);
        }

        /// <summary>
        /// If a builder is on record and scoreEvent has a listener, that builder first gets 10
        /// points, ShowPoints(false) is called and a LevelManager found in the scene is told to
        /// respawn; with no listener no bonus is paid.
        /// </summary>
        private void BuildPyramidStoneLine(int step)
        {
            // Shared by every coroutine this call starts. Each coroutine adds 0.05 before waiting,
            // and StartCoroutine runs up to the first yield at once, so delays rise in list order:
            // 0.25 s, 0.30 s, 0.35 s and so on.
            float timeOffSet = 0.2f;
            // Flipped after each stone appears, so stones alternate between the left and right
            // variants, starting with left.
            int coeff = -1;

            if(lastMasterBuilder != null && scoreEvent != null) 
            {
                lastMasterBuilder.Score += 10;
                scoreEvent.Invoke(lastMasterBuilder);
                lastMasterBuilder.ShowPoints(false);
                LevelManager levelManager = FindObjectOfType<LevelManager>();
                if (levelManager) 
                {
                    levelManager.Respawn();
                }
            }


            // Each cell's copy is marked STONE here and written back only when its block appears,
            // so the row above counts as full once the stones beneath it are in place.
            for (int x = 0; x < pyramidMap[step].Count; x++)
            {
                PCell currentCell = pyramidMap[step][x];
                currentCell.state = PCellState.STONE;
                StartCoroutine(CreatePyramidStoneDelay(currentCell));
            }

            IEnumerator CreatePyramidStoneDelay(PCell pCell)
            {
                timeOffSet += 0.05f;

                yield return new WaitForSeconds(timeOffSet);

                // choose left or right block depending of the coeff
                pCell.block = Instantiate(
                    coeff == -1 ? Settings.StoneBlocksLeft[UnityEngine.Random.Range(0, Settings.StoneBlocksLeft.Count)] 
                    : Settings.StoneBlocksRight[UnityEngine.Random.Range(0, Settings.StoneBlocksRight.Count)],
                    pCell.gridCell.Position,
                    transform.rotation
                    );
                // Block sound
                audio.clip = pCell.block.SpawnSound;
                audio.Play();
                pCell.block.coords = pCell.gridCell.Coords;
                coeff *= -1;
                UpdatePyramidCell(pCell);

                // The last listed cell has the longest delay, so this branch runs when the row's
                // final stone is in place.
                if(pyramidMap[pCell.gridCell.Coords.y].IndexOf(pCell) == pyramidMap[pCell.gridCell.Coords.y].Count - 1)
                {
                    if (pCell.gridCell.Coords.y != 0)
                    {
                        // With maxColumn 3, rows 1 and 2 raise OnLineBuild and higher rows do not.
                        if (pCell.gridCell.Coords.y < maxColumn)
                        {
                            Debug.Log("Move Camera");
                            OnLineBuild?.Invoke(pyramidMap[pCell.gridCell.Coords.y]);
                        }
                    }
                    Debug.Log("LineBuilt");

                }

                StopCoroutine(CreatePyramidStoneDelay(pCell));
            }
        }

        /// <summary>
        /// A cell takes a first block only if it belongs to the pyramid, is EMPTY and the cell
        /// beneath is not EMPTY. For rows above the base the cell beneath always has an entry,
        /// since each lower row reaches one cell further on each side.
        /// </summary>
        private bool IsFirstBlockPlacable(Cell cell)
        {
            if (!pCellMap.ContainsKey(cell.Coords))
            {
                return false;
            }
            else if (pCellMap[cell.Coords].state != PCellState.EMPTY)
            {
                return false;
            }
            else if (pCellMap[cell.Coords + Vector2Int.down].state == PCellState.EMPTY)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Follow-on blocks need only a free pyramid cell, with no support beneath.
        /// </summary>
        private bool IsFollowBlockPlacable(Cell cell)
        {
            if (!pCellMap.ContainsKey(cell.Coords))
            {
                return false;
            }
            else if (pCellMap[cell.Coords].state != PCellState.EMPTY)
            {
                return false;
            }
            return true;     
        }

        /// <summary>
        /// lastMasterBuilder is set before the first UpdatePyramidCell, because that call may
        /// complete a row and pay the bonus at once.
        /// </summary>
        private void PlaceScaffold(Vector2Int coords, Player2D master)
        {
            lastMasterBuilder = master;
            PCell pCell = pCellMap[coords];
            pCell.block = Instantiate(
                nextScaffold,
                pCell.gridCell.Position,
                nextScaffold.transform.rotation);

            pCell.block.coords = coords;
            pCell.state = PCellState.SCAFFOLD;
            UpdatePyramidCell(pCell);
            master.Score += 1;
            lastMasterBuilder.ShowPoints(true);
            audio.clip = pCell.block.SpawnSound;
            audio.Play();

            if (scoreEvent != null)
            {
                scoreEvent.Invoke(master);
            }


            // Check cells around
            Vector2Int refCoords = coords;
            List<Vector2Int> cellsPlaced = new List<Vector2Int>();
            // Follow-on cells are marked SCAFFOLD now, but their blocks appear later. Until then a
            // row check does not count them as built.
            for(int i = 0;i< pCell.block.nextCoords.Count;i++)
            {
                // Offsets accumulate, each added to the previous position rather than to coords:
                // offsets (1,0),(1,0) from (3,2) reach (4,2) then (5,2). A skipped cell still
                // moves the reference point.
                refCoords += pCell.block.nextCoords[i];
                // An offset that leads off the grid map is skipped like any cell outside the pyramid.
                if (GridBuilder.Map.TryGetValue(refCoords, out Cell refCell) && IsFollowBlockPlacable(refCell)) 
                {
                    PCell nextPCell = pCellMap[refCoords];
                    nextPCell.state = PCellState.SCAFFOLD;
                    UpdatePyramidCell(nextPCell);
                    cellsPlaced.Add(refCoords);
                }
            }


            // Each follow-on block waits 0.1 s longer than the one before: 0.6 s, 0.7 s, 0.8 s.
            float timeOffSet = 0.5f;
            for (int i = 0; i < cellsPlaced.Count; i++)
            {
                StartCoroutine(PlaceNextDelayed(cellsPlaced[i],timeOffSet+=0.1f));
            }
            // Drawing the next scaffold here does not affect the pending copies, which clone the
            // placed block rather than nextScaffold.
            RefreshNextScaffold();

            IEnumerator PlaceNextDelayed(Vector2Int coord, float timeOffset)
            {            
                yield return new WaitForSeconds(timeOffset);

                // Clones the scaffold instance placed above. The cell is read afresh, so the
                // SCAFFOLD state set earlier is kept when the block is written back.
                Block placedBlock = Instantiate(pCell.block, pCellMap[coord].gridCell.Position, pCell.block.transform.rotation);
                placedBlock.coords = coord;
                audio.Play();
                PCell pCellToModify = pCellMap[coord];
                pCellToModify.block = placedBlock;
                UpdatePyramidCell(pCellToModify);

                // Each follow-on block scores one more point for the same master.
                master.Score += 1;
                lastMasterBuilder.ShowPoints(true);

                if (scoreEvent != null)
                {
                    scoreEvent.Invoke(master);
                }

                StopCoroutine(PlaceNextDelayed(coord, timeOffset));
            }
        }
        
        /// <summary>
        /// Assumes rows are keyed 0 to Count - 1. Any row that tests full is stoned; rows whose
        /// cells are EMPTY or STONE fail the test.
        /// </summary>
        private void CheckPyramidLines()
        {
            for(int i = 0; i < pyramidMap.Count;i++)
            {
                if (IsLineFull(i))
                {
                    BuildPyramidStoneLine(i);
                }
            }
        }

        /// <summary>
        /// A row is full only when every cell is SCAFFOLD with its block in place and every cell
        /// beneath it is already STONE.
        /// </summary>
        private bool IsLineFull(int step)
        {
            for(int i = 0; i < pyramidMap[step].Count;i++)
            {
                if (pyramidMap[step][i].state != PCellState.SCAFFOLD || pyramidMap[step][i].block == null)
                {
                    return false;
                }
                else if (pCellMap[pyramidMap[step][i].gridCell.Coords + Vector2Int.down].state != PCellState.STONE)
                {
                    return false;
                }
            }

            // OnWin fires from inside the test when the top row is full, before that row's stones
            // are laid.
            if (step == pyramidMap.Count-1)
            {
                if (OnWin != null)
                {
                    OnWin.Invoke();
                }

            }
            return true;
        }

        /// <summary>
        /// Random.Range with integers excludes the upper bound, so any index from 0 to Count - 1
        /// can be drawn.
        /// </summary>
        private void RefreshNextScaffold()
        {
            nextScaffold = Settings.ScaffoldsBlocks[  
                UnityEngine.Random.Range(0, Settings.ScaffoldsBlocks.Count)];

            preview.UpdateBlockImage(nextScaffold.BlockPreview);
        }

        /// <summary>
        /// Writes a changed cell into both maps, matching the row entry by x. It then rechecks
        /// every row, so any cell update may start a stone row.
        /// </summary>
        private void UpdatePyramidCell(PCell pCell)
        {
            for (int i = 0; i < pyramidMap[pCell.gridCell.Coords.y].Count; i++)
            {
                if (pyramidMap[pCell.gridCell.Coords.y][i].gridCell.Coords.x == pCell.gridCell.Coords.x)
                {
                    pyramidMap[pCell.gridCell.Coords.y][i] = pCell;
                }
            }

            pCellMap[pCell.gridCell.Coords] = pCell;

            CheckPyramidLines();
        }

        /// <summary>
        /// Draws a debug outline around each given cell, reaching one CellSize out from its centre
        /// in every direction.
        /// </summary>
        private void RenderPyramid(List<Cell> cellsToRender)
        {
            foreach (Cell cell in cellsToRender)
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
        /// Removes the static Player2D handlers so the events no longer call into this destroyed
        /// component.
        /// </summary>
        private void OnDestroy()
        {
            Player2D.OnBuild -= Player2D_OnBuild;
            Player2D.OnCheckGroundOccupied -= Player2D_OnCheckGroundOccupied;
        }

    }
}
