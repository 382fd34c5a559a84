/*
 * Scatters prefab copies over point clouds in the editor. The replicas list is the shared state:
 * SourcesModified rebuilds it from the clouds, and DefinePrototypes picks a weighted prototype and
 * its bounds for each replica. The visibility methods switch replicas on by splatmap or vertex
 * colour and off by slope. PlacingClones removes earlier clones, instantiates visible replicas
 * under placingTo, then seeds the random offsets, rotations and scales and applies them.
 * PlacingClones indexes prototypes by numPrototype, so prototype numbers must be valid before it
 * runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ScatterSystem
{
    public class Replicator : MonoBehaviour
    {
        public List<PointCloud> clouds = new List<PointCloud>();
        public List<PointCloud> selfClouds = new List<PointCloud>();

        public List<Prototype> prototypes = new List<Prototype>();
        public List<Replica> replicas = new List<Replica>();
        public int randomSeed;

        public Transform placingTo;

        public enum GizmosDrawing { None, Selected, Always }
        
        public GizmosDrawing showGizmos = GizmosDrawing.Selected;
        public Color gizmoColor = new Color(0.8f, 0.6f, 1.0f, 1.0f);
        
        /// <summary>
        /// Number of replicas with visibility off, as last counted by HiddenCount.
        /// </summary>
        public int hidden;
        
        public RandomParams rndParams;

        public bool needUpdate;

        #region splatmap

        public Texture2D splatmap;

        public bool splatColorBlending = true;
        public Color splatColor = Color.white;
        public float splatColorRange = 0.2f;

        #endregion

        #region color

        public bool vertColorBlending;
        public Color vertColor = Color.white;
        public float vertColorRange = 0.2f;

        public Texture2D colormap;

        #endregion

        #region slope

        public float slope = 0.2f;

        public bool blendNormal = true;
        public Vector3 vector = Vector3.up;
        public float normalBlend = 1.0f;

        #endregion
        
        private void OnDrawGizmosSelected()
        {
            if (showGizmos == GizmosDrawing.Selected)
                DrawGizmos();
        }

        private void OnDrawGizmos()
        {
            if (showGizmos == GizmosDrawing.Always)
                DrawGizmos();
        }

        public void DrawGizmos()
        {
            foreach (Replica replica in replicas)
            {
                if (replica.visibility)
                {
                    Color rplColor = replica.color;
                    rplColor.a = 1.0f;
                    Gizmos.color = rplColor;
                    // Gizmos are drawn in the replica's own space, using the same transform values
                    // that UpdateClones gives the clone.
                    Gizmos.matrix = Matrix4x4.TRS(replica.position + replica.posOffset, replica.rotationPost, replica.scale);
                    Vector3 min = replica.bound.min;
                    Vector3 max = replica.bound.max;
                    // These three lines, on the top face of the bounds, form an arrow pointing
                    // along local +Z, which shows the replica's facing.
                    Gizmos.DrawLine(new Vector3(min.x, max.y, 0), new Vector3(0, max.y, max.z));
                    Gizmos.DrawLine(new Vector3(max.x, max.y, 0), new Vector3(0, max.y, max.z));
                    Gizmos.DrawLine(new Vector3(0, max.y, min.z), new Vector3(0, max.y, max.z));
                    Gizmos.DrawWireCube(replica.bound.center, replica.bound.size);
                }
            }
        }
        
        /// <summary>
        /// Rebuilds every replica from scratch, self clouds first. Offsets, prototype choices and
        /// clone references are lost; clone objects under placingTo stay until DeleteChildren
        /// removes them.
        /// </summary>
        public void SourcesModified()
        {
            replicas.Clear();
            foreach (PointCloud cloud in selfClouds)
                PointToReplicas(cloud);
            foreach (PointCloud cloud in clouds)
                PointToReplicas(cloud);
        }
        
        public void PointToReplicas(PointCloud cloud)
        {
            foreach (Point point in cloud.points)
            {
                Replica rpl = new Replica();
                rpl.position = point.position;
                rpl.color = point.color;
                rpl.normal = point.normal;
                rpl.uv = point.uv;
                rpl.rotation = Quaternion.identity;
                replicas.Add(rpl);
            }
        }
        
        public void DeleteClones()
        {
            foreach (Replica replica in replicas)
                replica.clone = null;
            DeleteChildren(placingTo);
        }

        /// <summary>
        /// DestroyImmediate is used, so the children are removed at once, including in edit mode.
        /// </summary>
        private void DeleteChildren(Transform parent)
        {
            if (parent == null || parent.childCount < 1) return;

            // Iterates from the last child down, because destroying a child shifts the indices of
            // the ones after it.
            for (int x = parent.childCount - 1; x >= 0; x--)
                DestroyImmediate(parent.GetChild(x).gameObject);
        }

        public void UpdateClones()
        {
            foreach (Replica rpl in replicas)
            {
                if (rpl.clone == null) continue;
                rpl.clone.transform.position = rpl.position + rpl.posOffset;
                rpl.clone.transform.rotation = rpl.rotationPost;
                rpl.clone.transform.localScale = rpl.scale;
            }
        }
        
        public void Randomize()
        {
            // Seeding makes the draws repeat for the same seed and replica order. DefinePrototypes
            // does not reseed, so its picks depend on the random state left by earlier calls.
            Random.InitState(randomSeed);

            foreach (Replica replica in replicas)
            {
                replica.posOffset = rndParams.offset + new Vector3(
                    UnityEngine.Random.Range(rndParams.minPos.x, rndParams.maxPos.x),
                    UnityEngine.Random.Range(rndParams.minPos.y, rndParams.maxPos.y),
                    UnityEngine.Random.Range(rndParams.minPos.z, rndParams.maxPos.z)
                );
                replica.rotOffset = rndParams.rotation + new Vector3(
                    UnityEngine.Random.Range(rndParams.minRotation.x, rndParams.maxRotation.x),
                    UnityEngine.Random.Range(rndParams.minRotation.y, rndParams.maxRotation.y),
                    UnityEngine.Random.Range(rndParams.minRotation.z, rndParams.maxRotation.z)
                );
                // The base rotation is tilted first, and the random Euler offset is applied last
                // in the replica's local frame.
                replica.rotationPost = replica.rotation;
                if (blendNormal)
                {
                    // With normalBlend 0 the replica aligns to vector, and with 1 it aligns to the
                    // point's normal; 0.5 uses the direction halfway between them.
                    Vector3 lerped = Vector3.Lerp(vector, replica.normal, normalBlend);
                    replica.rotationPost = Quaternion.FromToRotation(Vector3.up, lerped) * replica.rotationPost;
                }
                replica.rotationPost *= Quaternion.Euler(replica.rotOffset);

                // Uniform scale draws one random number instead of three, so switching this option
                // changes the random values for every later replica.
                if (rndParams.uniformScale)
                {
                    replica.scale.x = rndParams.scale.x * UnityEngine.Random.Range(rndParams.minScale.x, rndParams.maxScale.x);
                    replica.scale.y = replica.scale.x;
                    replica.scale.z = replica.scale.x;
                }
                else
                {
                    replica.scale.x = rndParams.scale.x * UnityEngine.Random.Range(rndParams.minScale.x, rndParams.maxScale.x);
                    replica.scale.y = rndParams.scale.y * UnityEngine.Random.Range(rndParams.minScale.y, rndParams.maxScale.y);
                    replica.scale.z = rndParams.scale.z * UnityEngine.Random.Range(rndParams.minScale.z, rndParams.maxScale.z);
                }
            }
        }

        /// <summary>
        /// Weighted pick. Example: with weights 3 and 1 the total is 4, and Range(0, 4) returns 0
        /// to 3. Values 0 to 2 pick the first prototype, because 3 is greater than the value. A
        /// value of 3 picks the second, because the running total reaches 4 only there.
        /// </summary>
        public void DefinePrototypes()
        {
            if (prototypes == null || prototypes.Count < 1)
                return;

            int totalWeight = 0;
            foreach (Prototype prototype in prototypes)
                totalWeight += prototype.weight;

            for (int x = 0; x < replicas.Count; x++)
            {
                Replica replica = replicas[x];
                // The integer Range excludes its upper end, so random is always below totalWeight
                // when totalWeight is positive.
                int random = UnityEngine.Random.Range(0, totalWeight);

                int weight = 0;
                int num = 0;
                foreach (Prototype prototype in prototypes)
                {
                    weight += prototype.weight;
                    if (weight > random)
                        break;
                    num++;
                }
                // If the loop runs past the end, for example when all weights are 0, the index is
                // clamped to the last prototype.
                replica.numPrototype = Mathf.Min(num, prototypes.Count - 1);
                replica.bound = ToolsHelper.GetBoundHierarhy(prototypes[replica.numPrototype].prefab);
            }
        }

        /// <summary>
        /// Clones are deleted before the placingTo check, so a null target still clears replica
        /// clone references.
        /// </summary>
        public void PlacingClones()
        {
            DeleteClones();

            if (placingTo == null)
                return;

            for (int x = 0; x < replicas.Count; x++)
            {
                Replica replica = replicas[x];
                if (!replica.visibility) continue;
                if (prototypes[replica.numPrototype].prefab == null) continue;
                replica.clone = Instantiate(prototypes[replica.numPrototype].prefab, placingTo);
            }

            // Randomize reseeds and recomputes offsets for every replica, hidden ones included, so
            // the same seed reproduces the same layout.
            Randomize();
            UpdateClones();
        }
        
        /// <summary>
        /// The point's UV is mapped to pixel coordinates; for example, uv (0.5, 0.25) on a 512×512
        /// map reads pixel (256, 128).
        /// </summary>
        public void VisibilityBySplatmap()
        {
            if (splatmap == null || !splatColorBlending)
                return;

            foreach (Replica replica in replicas)
            {
                int x = Mathf.FloorToInt(replica.uv.x * splatmap.width);
                int y = Mathf.FloorToInt(replica.uv.y * splatmap.height);
                Color splatMapColor = splatmap.GetPixel(x, y);
                replica.color = splatMapColor;
                // The replica colour is replaced by the splatmap colour, which changes what
                // VisibilityByColor tests later. The OR can only turn replicas on, never off.
                replica.visibility |= ColorToMask(splatMapColor, splatColor, splatColorRange);
            }
        }

        /// <summary>
        /// Like the splatmap test, this only adds visibility; it tests the replica's current
        /// colour.
        /// </summary>
        public void VisibilityByColor()
        {
            if (!vertColorBlending)
                return;

            foreach (Replica replica in replicas)
                replica.visibility |= ColorToMask(replica.color, vertColor, vertColorRange);
        }
        
        /// <summary>
        /// Each channel must lie within ±range of the reference colour, clamped to 0 to 1, and
        /// alpha is tested too. Example: white with range 0.2 gives a band of 0.8 to 1, so (0.9,
        /// 0.85, 1, 1) passes and (0.7, 0.9, 1, 1) fails.
        /// </summary>
        public bool ColorToMask(Color vColor, Color color, float range)
        {
            Color rangeLow = new Color(
                Mathf.Clamp01(color.r - range),
                Mathf.Clamp01(color.g - range),
                Mathf.Clamp01(color.b - range),
                Mathf.Clamp01(color.a - range));
            Color rangeHigh = new Color(
                Mathf.Clamp01(color.r + range),
                Mathf.Clamp01(color.g + range),
                Mathf.Clamp01(color.b + range),
                Mathf.Clamp01(color.a + range));

            if (vColor.r < rangeLow.r || vColor.r > rangeHigh.r)
                return false;

            if (vColor.g < rangeLow.g || vColor.g > rangeHigh.g)
                return false;

            if (vColor.b < rangeLow.b || vColor.b > rangeHigh.b)
                return false;

            if (vColor.a < rangeLow.a || vColor.a > rangeHigh.a)
                return false;

            return true;
        }
        
        public void VisibilityBySlope()
        {
            // AND only hides replicas. For a unit normal the dot product is the cosine of its
            // angle from up, so slope 0.2 allows about 78°, and 1 allows only flat ground.
            foreach (Replica replica in replicas)
                replica.visibility &= (Vector3.Dot(replica.normal, Vector3.up) >= slope);
        }
        
        /// <summary>
        /// Recounts from zero on each call, so the result matches the current visibility flags.
        /// </summary>
        public void HiddenCount()
        {
            hidden = 0;
            foreach (Replica replica in replicas)
                if (!replica.visibility)
                    hidden++;
        }
    }
}
