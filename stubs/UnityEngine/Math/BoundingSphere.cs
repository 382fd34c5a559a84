// Stand-in for Unity's BoundingSphere: a position and a radius (culling input).
namespace UnityEngine
{
    public struct BoundingSphere
    {
        public Vector3 position;
        public float radius;
    }
}
