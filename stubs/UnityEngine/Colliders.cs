// Stand-in for UnityEngine's Collider and BoxCollider (Unity engine, not available here): no physics;
// they keep their enabled flag and size.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }
}
