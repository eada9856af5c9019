/*
 * Builds a rectangular grid of cells at Awake and shares it through a static dictionary keyed by
 * cell coordinates, which other code reads as GridBuilder.Map. Each cell stores its coordinates
 * and a world position offset from this object, and the camera is given the grid's width.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Com.BriroRex.Pyramids
{
    /// <summary>
    /// Immutable pair of a cell's grid coordinates and world position.
    /// </summary>
    public struct Cell
    {
        public Vector2Int Coords { get; }
        public Vector2 Position { get; }

        public Cell (Vector2Int coords, Vector2 position)
        {
            Coords = coords;
            Position = position;
        }
    }

    public class GridBuilder : MonoBehaviour
    {
        [SerializeField]
        private Vector2Int _mapSize;
        [SerializeField]
        private Vector2 _cellSize;
        /// <summary>
        /// Static, so each Awake replaces the map for every reader and the latest GridBuilder wins.
        /// </summary>
        private static Dictionary<Vector2Int, Cell> _map;

        [SerializeField]
        private CameraFollow cameraFollow;
        [SerializeField]
        private float offset;

        public Vector2Int MapSize => _mapSize;
        public Vector2 CellSize => _cellSize;
        public static Dictionary<Vector2Int, Cell> Map => _map;

        private void Awake()
        {
            _map = new Dictionary<Vector2Int, Cell>();
            CreateGrid();
            if(cameraFollow)
            {
                // Passes the grid's width in world units; for example, 10 columns of width 1.5
                // give 15.
                cameraFollow.InitCamera(_mapSize.x * _cellSize.x, offset);
            }
        }

        private void Update()
        {
        }

        private void CreateGrid()
        {
            Vector2 position = new Vector2();
            Vector2Int coords = new Vector2Int();
            for (int y = 0; y < MapSize.y; y++)
            {
                for (int x = 0; x < MapSize.x; x++)
                {
                    // Cell (x, y) sits at its index times the cell size plus this object's
                    // position; for example, size (1, 0.5) and origin (-3, 0) put (2, 4) at (-1,
                    // 2). Reusing coords and position is fine because both are structs, copied
                    // into the Cell and the key.
                    position.Set(x * CellSize.x + transform.position.x, y * CellSize.y + transform.position.y);
                    coords.Set(x, y);
                    Cell newCell = new Cell(coords, position);

                    _map.Add(coords, newCell);
                }
            }
        }

        private void RenderGrid()
        {
            foreach (Cell item in Map.Values)
            {
                // Each outline reaches one full cell size out from the centre on every side, so it
                // spans twice the cell size.
                Vector2 topLeftCorner = new Vector2(item.Position.x - CellSize.x, item.Position.y - CellSize.y);
                Vector2 topRightCorner = new Vector2(item.Position.x + CellSize.x, item.Position.y - CellSize.y);
                Vector2 bottomLeftCorner = new Vector2(item.Position.x - CellSize.x, item.Position.y + CellSize.y);
                Vector2 bottomRightCorner = new Vector2(item.Position.x + CellSize.x, item.Position.y + CellSize.y);

                Debug.DrawLine(topLeftCorner, topRightCorner, Color.red);
                Debug.DrawLine(topRightCorner, bottomRightCorner, Color.red);
                Debug.DrawLine(bottomRightCorner, bottomLeftCorner, Color.red);
                Debug.DrawLine(bottomLeftCorner, topLeftCorner, Color.red);
            }
        }

        public Cell GetClosestCellFromPosition(Vector3 pos)
        {
            // Starts from cell (0,0), so an empty map throws. The strict comparison keeps the
            // earlier cell on ties, and pos.z adds the same amount to every distance, so only x
            // and y decide.
            Cell nearestCell = Map[Vector2Int.zero];
            foreach (Cell cell in Map.Values)
            {
                if (Vector3.Distance(pos, cell.Position) < Vector3.Distance(pos, nearestCell.Position))
                {
                    nearestCell = cell;
                }
            }

            return nearestCell;
        }
    }
}
