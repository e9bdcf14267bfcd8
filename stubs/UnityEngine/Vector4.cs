// Stand-in for UnityEngine's Vector4 (Unity engine, not available here): a 4-component vector
// (the project passes panel clip regions and web view sides as Vector4).
namespace UnityEngine
{
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }
}
