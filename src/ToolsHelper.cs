/*
 * Geometry helpers for mesh work: triangle area, a strict point-in-box test, the combined bounds
 * of a hierarchy's meshes in the root's local space, and random sampling of a position, color and
 * weight on a triangle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ToolsHelper {
    public static float GetTrisArea(ref Vector3[] vrt) {
        // Half the length of the cross product of two edges; for (0,0,0), (1,0,0), (0,1,0) that is
        // 0.5.
        return Vector3.Cross(vrt[0] - vrt[1], vrt[0] - vrt[2]).magnitude * 0.5f;
    }

    public static bool InBounds(Vector3 point, Bounds bounds) {
        bool ret = false;
        Vector3 min = bounds.min, max = bounds.max;
        // Strict comparisons, so a point on a face, such as x equal to max.x, counts as outside.
        ret = (point.x < max.x && point.x > min.x);
        ret &= (point.y < max.y && point.y > min.y);
        ret &= (point.z < max.z && point.z > min.z);
        return ret;
    }

    public static Bounds GetBoundHierarhy(GameObject go) {
        Bounds retBounds = new Bounds();
        List<MeshFilter> mfs = go.GetComponentsInChildren<MeshFilter>().ToList();
        Bounds testBounds = new Bounds();
        if (mfs != null && mfs.Count > 0) {
            // Each mesh's bounds, go's own included, are mapped into go's local space and merged
            // by component-wise min and max; with no MeshFilter the result is an empty box at the
            // origin.
            retBounds = TransformBounds(mfs[0].sharedMesh.bounds, go.transform.worldToLocalMatrix * mfs[0].transform.localToWorldMatrix);
            foreach (MeshFilter mf in mfs.Skip<MeshFilter>(1)) {
                testBounds = TransformBounds(mf.sharedMesh.bounds, go.transform.worldToLocalMatrix * mf.transform.localToWorldMatrix);
                retBounds.SetMinMax(new Vector3(
                    Mathf.Min(retBounds.min.x, testBounds.min.x),
                    Mathf.Min(retBounds.min.y, testBounds.min.y),
                    Mathf.Min(retBounds.min.z, testBounds.min.z)
                    ),
                    new Vector3(
                    Mathf.Max(retBounds.max.x, testBounds.max.x),
                    Mathf.Max(retBounds.max.y, testBounds.max.y),
                    Mathf.Max(retBounds.max.z, testBounds.max.z)
                ));
            }
        }
        return retBounds;
    }

    private static Bounds TransformBounds(Bounds b, Matrix4x4 m) {
        Bounds r = new Bounds(m.MultiplyPoint3x4(b.center), Vector3.zero);
        for (int i = 0; i < 8; i++) {
            // Bits 0, 1 and 2 of i choose the sign per axis, so all 8 corners are visited; i = 5
            // gives (+x, -y, +z). The result is axis-aligned in the new space and grows when the
            // box is rotated.
            Vector3 c = b.center + Vector3.Scale(b.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
            r.Encapsulate(m.MultiplyPoint3x4(c));
        }
        return r;
    }

    public static void GetRandomPositionOnTris(ref Vector3[] vrt, ref Color[] clr, ref float[] wht, ref Vector3 pos, ref Color color, ref float weight) {
        var p = Random.value;
        var q = Random.value;
        // The point becomes (1-q)(1-p) v0 + (1-q)p v1 + q v2; with p = q = 0.5 the weights are
        // 0.25, 0.25 and 0.5. Color and weight reuse p and q so they match the position.
        pos = Vector3.Lerp(vrt[0], vrt[1], p);
        pos = Vector3.Lerp(pos, vrt[2], q);
        color = Color.Lerp(clr[0], clr[1], p);
        color = Color.Lerp(color, clr[2], q);
        weight = Mathf.Lerp(wht[0], wht[1], p);
        weight = Mathf.Lerp(weight, wht[2], q);
    }
}
