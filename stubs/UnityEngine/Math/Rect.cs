// Stand-in for the Unity engine: Rect, Unity's 2D rectangle (x, y, width, height).
using System.Globalization;

namespace UnityEngine
{
    [System.Serializable]
    public struct Rect
    {
        private float m_XMin;
        private float m_YMin;
        private float m_Width;
        private float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

        public static Rect zero => new Rect(0f, 0f, 0f, 0f);

        public float x { get => m_XMin; set => m_XMin = value; }
        public float y { get => m_YMin; set => m_YMin = value; }
        public float width { get => m_Width; set => m_Width = value; }
        public float height { get => m_Height; set => m_Height = value; }

        /// <summary>
        /// position, size, center and the min and max edges have getters only here; in Unity each
        /// also has a setter, and setting xMin or xMax there moves that one edge while the opposite
        /// edge stays where it was.
        /// </summary>
        public Vector2 position => new Vector2(m_XMin, m_YMin);
        public Vector2 size => new Vector2(m_Width, m_Height);
        public Vector2 center => new Vector2(m_XMin + m_Width / 2f, m_YMin + m_Height / 2f);
        public float xMin => m_XMin;
        public float yMin => m_YMin;
        public float xMax => m_XMin + m_Width;
        public float yMax => m_YMin + m_Height;

        public void Set(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        // Min edges inside, max edges outside.
        public bool Contains(Vector2 point) =>
            point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;

        public bool Contains(Vector3 point) =>
            point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;

        public static bool operator ==(Rect lhs, Rect rhs) =>
            lhs.m_XMin == rhs.m_XMin && lhs.m_YMin == rhs.m_YMin && lhs.m_Width == rhs.m_Width && lhs.m_Height == rhs.m_Height;

        public static bool operator !=(Rect lhs, Rect rhs) => !(lhs == rhs);

        public override bool Equals(object other) =>
            other is Rect r && m_XMin.Equals(r.m_XMin) && m_YMin.Equals(r.m_YMin) && m_Width.Equals(r.m_Width) && m_Height.Equals(r.m_Height);

        public override int GetHashCode() =>
            m_XMin.GetHashCode() ^ (m_Width.GetHashCode() << 2) ^ (m_YMin.GetHashCode() >> 2) ^ (m_Height.GetHashCode() >> 1);

        public override string ToString() =>
            "(x:" + m_XMin.ToString("F2", CultureInfo.InvariantCulture) + ", y:" + m_YMin.ToString("F2", CultureInfo.InvariantCulture) +
            ", width:" + m_Width.ToString("F2", CultureInfo.InvariantCulture) + ", height:" + m_Height.ToString("F2", CultureInfo.InvariantCulture) + ")";
    }
}
