using UnityEngine;

namespace MG_Tools
{
    /// <summary>
    /// A grid of WIDTH x HEIGHT cells laid over a box collider, with one int per cell (m_map, row
    /// first). Row 0 is the top row; a Point is (x = column, y = row).
    /// </summary>
    public class Field_matrix
    {
        public int WIDTH;
        public int HEIGHT;
        protected int[,] m_map;
        protected BoxCollider m_collider;

        public int[,] map { get { return m_map; } }

        /// <summary>
        /// Derived fields set WIDTH, HEIGHT and the map after this call; the cell size follows them.
        /// </summary>
        public virtual void Init(BoxCollider collider)
        {
            m_collider = collider;
        }

        public float cellWidth { get { return m_collider.bounds.size.x / WIDTH; } }

        public float cellHeight { get { return m_collider.bounds.size.y / HEIGHT; } }

        public virtual int this[int heightPos, int widthPos]
        {
            get { return m_map[heightPos, widthPos]; }
            set { m_map[heightPos, widthPos] = value; }
        }

        public int this[Point coord]
        {
            get { return this[coord.y, coord.x]; }
            set { this[coord.y, coord.x] = value; }
        }

        public bool IsInBounds(Point coord)
        {
            return coord.x >= 0 && coord.x < WIDTH && coord.y >= 0 && coord.y < HEIGHT;
        }

        /// <summary>
        /// The cell under a world point; outside the grid it is out of bounds.
        /// </summary>
        public Point GetCoordByCenter(Vector2 pos)
        {
            Bounds b = m_collider.bounds;
            return new Point(Mathf.FloorToInt((pos.x - b.min.x) / cellWidth), Mathf.FloorToInt((b.max.y - pos.y) / cellHeight));
        }

        /// <summary>
        /// The world centre of a cell, just in front of the grid.
        /// </summary>
        public Vector3 GetNearestPos(Point coord)
        {
            Bounds b = m_collider.bounds;
            return new Vector3(b.min.x + (coord.x + 0.5f) * cellWidth, b.max.y - (coord.y + 0.5f) * cellHeight, b.min.z - 1f);
        }
    }

    public static class MG_Tool_Functions
    {
        /// <summary>
        /// The point at distance from start on the way to end.
        /// </summary>
        public static Vector2 CalculateContainedPoint(Vector2 start, Vector2 end, float distance)
        {
            return start + (end - start).normalized * distance;
        }

        /// <summary>
        /// Whether a world point (x, y) lies on the object's collider, seen along the view axis.
        /// </summary>
        public static bool MeshCast(GameObject obj, Vector2 point)
        {
            Collider collider = obj.GetComponent<Collider>();
            RaycastHit hit;
            return collider != null && collider.Raycast(new Ray(new Vector3(point.x, point.y, -100000f), Vector3.forward), out hit, float.MaxValue);
        }
    }
}
