// Stand-in for the Unity engine (not the engine): Vector2Int, a 2D integer vector value type.
namespace UnityEngine
{
    [System.Serializable]
    public struct Vector2Int : System.IEquatable<Vector2Int>
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y) { this.x = x; this.y = y; }

        public bool Equals(Vector2Int other) => x == other.x && y == other.y;
        public override bool Equals(object other) => other is Vector2Int v && Equals(v);
        public override int GetHashCode() => unchecked(x * 397) ^ y;
        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0}, {1})", x, y);
    }
}
