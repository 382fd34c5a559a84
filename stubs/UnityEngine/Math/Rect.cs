// Stand-in for Unity's Rect: a 2D rectangle (x, y is the minimum corner).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        internal float x;
        internal float y;
        internal float w;
        internal float h;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            w = width;
            h = height;
        }

        public float width
        {
            get { return w; }
            set { w = value; }
        }

        internal float height { get { return h; } }

        public void Set(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            w = width;
            h = height;
        }

        public bool Contains(Vector3 point)
        {
            float xMin = Math.Min(x, x + w), xMax = Math.Max(x, x + w);
            float yMin = Math.Min(y, y + h), yMax = Math.Max(y, y + h);
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, w, h);
        }
    }
}
