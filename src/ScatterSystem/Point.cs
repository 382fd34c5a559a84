/*
 * One point of a scatter point cloud: where it is on the surface, the surface's normal there, the
 * colour sampled at it and its texture coordinate.
 */
using System;
using UnityEngine;

namespace ScatterSystem
{
    [Serializable]
    public class Point
    {
        public Vector3 position;
        public Vector3 normal;
        public Color color;
        public Vector2 uv;
    }
}
