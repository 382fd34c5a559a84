/*
 * Generates a cloud of surface points from the meshes of the source objects, filters them, and
 * uploads the survivors to a GPU buffer for point drawing. CalculatePoints is the entry point: it
 * seeds Unity's random generator, runs one of four scatter methods per source MeshFilter, then
 * applies the filters in a fixed order: inside colliders, away from layer colliders, away from
 * tagged objects, minimum spacing, and finally the replica cap. Every scatter and filter method
 * reads and writes the shared points list. SetBuffer copies the result into pointsArray and
 * pointBuffer, which the gizmo callbacks draw and ClearBuffer releases.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using System.Linq;



namespace ScatterSystem {
  public class PointCloud : MonoBehaviour
	{
		public enum ScatterType { Vertices, Tris, Array, Surface }
		public enum GizmosDrawing { None, Selected, Always }

    //Gizmos
    public Color gizmoColor = new Color(1f, 0.98f, 0.6f, 1f);
    public GizmosDrawing showGizmos = GizmosDrawing.Selected;
    /// <summary>
    /// One TRS matrix per point, rebuilt at the end of CalculatePoints and emptied by ClearPoints.
    /// </summary>
    private Matrix4x4[] gizmoMtx = new Matrix4x4[0];


		/// <summary>
		/// Passed to UnityEngine.Random.InitState at the start of each CalculatePoints, so the same
		/// seed and inputs repeat the same jitter, density and shuffle choices.
		/// </summary>
		public int randomSeed = 0;
		//Sources
		public List<GameObject> sources = new List<GameObject>();


		//Internal
		public int allCount = 0;//All points count
		public int delClose = 0;//removed on close distance
		public int delExtra = 0;//removed extra points

		//Bounds
		public new Bounds bounds = new Bounds(Vector3.zero, Vector3.one * 200);


		//Colliders
		public List<Collider> colliders = new List<Collider>() ;


		//Control
		public List<Point> points = new List<Point>();
		public bool recalculated = false;

		//Scatter types
		public ScatterType scatterType = ScatterType.Surface;

    //Checks
    //avoid colliders
    public LayerMask collidersMask = 0;
    /// <summary>
    /// Sphere radius for Physics.OverlapSphere in AvoidColliders; with a mask of 0 no layer matches
    /// and no point is removed.
    /// </summary>
    public float avoidingRadius = 1;

    //avoid tags
    public int tagsNum = 0;
    /// <summary>
    /// Comma-separated tag names; whitespace around each name is trimmed by CheckTags.
    /// </summary>
    public string avoidTags = string.Empty;
    public float avoidTagsRadius = 1;

    //Slope
    public Vector3 slopeOrient = Vector3.up;
    /// <summary>
    /// A point is kept by SurfaceScatter only when the dot product of its unit normal and
    /// slopeOrient exceeds this; with slopeOrient up and 0.5, faces tilted less than 60 degrees
    /// pass.
    /// </summary>
    public float slopeFactor = 0.5f;

    //space between points
    public float minSpace = 0f;


    //Density
    public Texture2D densityMap;
    /// <summary>
    /// Target distance between points; ArrayScatter steps by half of it and SurfaceScatter divides
    /// edge lengths by it.
    /// </summary>
    public float averageSpacing = 10f;//in meters

    //array params
   public int maxReplicas = 10000;
   /// <summary>
   /// Jitter as a fraction of one grid cell: 0 keeps cell centres, 1 lets a point move half a cell
   /// either way.
   /// </summary>
   public float offsetRandom = 1f;




    private ComputeBuffer pointBuffer;
    /// <summary>
    /// Layout uploaded to the GPU: two Vector3 values, six floats, 24 bytes, which is the stride
    /// used in SetBuffer.
    /// </summary>
    private struct PointInst
    {
      public Vector3 position;
      public Vector3 normal;
    }

    [SerializeField]
    private Material material;

    private PointInst[] pointsArray;


    /// <summary>
    /// Draws points here only in Selected mode, while the bounds box is drawn whenever the object
    /// is selected, whatever showGizmos holds.
    /// </summary>
    void OnDrawGizmosSelected()
    {
      if (showGizmos == GizmosDrawing.Selected)
        DrawGizmoPoints();

      DrawGizmoBound();



    }


    void OnDrawGizmos()
    {
      if (showGizmos == GizmosDrawing.Always)
        DrawGizmoPoints();
    }




    /// <summary>
    /// Issues one procedural draw with one vertex per instance and one instance per uploaded point;
    /// nothing is drawn until SetBuffer has filled pointsArray.
    /// </summary>
    public void DrawGizmoPoints()
    {
     material.SetPass(0);
      if (pointsArray!=null) Graphics.DrawProcedural(MeshTopology.Points, 1, pointsArray.Length);
    }



    public void DrawGizmoBound()
    {
      Gizmos.color = new Color(1f, 0f, 0f, 0.3f);
      Gizmos.DrawWireCube(bounds.center, bounds.size);
    }

    void OnDisable()
    {
      ClearBuffer();
    }

    /// <summary>
    /// Releases the GPU buffer before dropping the array, so the buffer is not left held when
    /// SetBuffer replaces it or the component is disabled.
    /// </summary>
    void ClearBuffer()
    {
      if (pointBuffer != null)
        pointBuffer.Release();

      pointsArray = null;
    }


    public void SetBuffer()
    {
      ClearBuffer();
      // With no points the old buffer is already released, so nothing remains to draw.
      if (points.Count <= 0)  return;

      pointsArray = new PointInst[points.Count];
      for (int i=0;i<points.Count;i++)
      {
        pointsArray[i].position = points[i].position;
        pointsArray[i].normal = points[i].normal;
      }

      // Stride 6 * 4 bytes matches the PointInst struct of two Vector3 values.
      pointBuffer =  new ComputeBuffer(pointsArray.Length, 6 * 4);
      pointBuffer.SetData(pointsArray);
      material.SetBuffer("pointBuffer", pointBuffer);

    }


    /// <summary>
    /// Rebuilds the whole cloud; the filter order matters because delClose is measured as the count
    /// change around RemoveClosePoints alone, and the cap is applied to what the earlier filters
    /// left.
    /// </summary>
    public void CalculatePoints()
    {
      points.Clear();

      UnityEngine.Random.InitState(randomSeed);

      delClose = 0;
      delExtra = 0;

      // Returning here leaves allCount, the gizmo matrices and the GPU buffer as they were.
      if (sources.Count < 1) return;

      foreach (var obj in sources)
      {
        MeshFilter mf = obj.GetComponent<MeshFilter>();
        if (mf == null) continue;

        switch (scatterType)
        {
          case ScatterType.Vertices: VertexScatter(mf.sharedMesh, mf.transform); break;
          case ScatterType.Tris: PolyScatter(mf.sharedMesh, mf.transform); break;
          // ArrayScatter raycasts a temporary collider copy of the mesh, so it reads the
          // MeshFilter instead of the mesh and transform.
          case ScatterType.Array: ArrayScatter(ref mf, offsetRandom); break;
          case ScatterType.Surface: SurfaceScatter(mf.sharedMesh, mf.transform); break;
          default: break;
        }
      }




      // Total produced by the scatter step, taken before any filtering.
      allCount = points.Count;

      if (colliders.Count > 0)
      {
        RemovePointsOutside();
      }
      AvoidColliders();

      AvoidTags(avoidTags);

      int beforeClose = points.Count;
      RemoveClosePoints();
      delClose = beforeClose - points.Count;


      RemoveExtraPoints();

      // Each matrix rotates the up axis onto the point's normal at unit scale.
      gizmoMtx = new Matrix4x4[points.Count];
      for (int i=0;i<points.Count;i++)
        gizmoMtx[i] = Matrix4x4.TRS(points[i].position, Quaternion.FromToRotation(Vector3.up, points[i].normal), Vector3.one);

      recalculated = true;

      SetBuffer();
    }




    /// <summary>
    /// Returns true as soon as one convex collider contains the point; non-convex mesh colliders
    /// are skipped, and with no usable collider the result is false.
    /// </summary>
    bool InColliders(Vector3 point)
    {
      RaycastHit hit;
      Vector3 direct;
      foreach (var c in colliders)
      {
        if (c is MeshCollider)
        {
          MeshCollider mesh = (MeshCollider)c;
          if (!mesh.convex) continue;
        }

        direct = c.bounds.center - point;
        // A ray from the point toward the collider centre that hits nothing within that distance
        // never crossed the surface, so the point is treated as inside.
        if (!c.Raycast(new Ray(point, direct), out hit, direct.magnitude))
          return true;
      }
      return false;
    }


    ////////////////////////////////////////////////////////////////
    #region scatter types
    void VertexScatter(Mesh mesh, Transform tr)
    {
     // Emits one point per vertex that lands inside bounds in world space, carrying its
     // transformed normal and, when the mesh has a colour per vertex, its colour.
     var tris = mesh.triangles.ToList();
     var verts = mesh.vertices.ToList();
     var norms = mesh.normals.ToList();
     var colors = mesh.colors.ToList();

      Point point; // the current point being processed

      for (int i = 0; i < verts.Count; i++)
      {
        point = new Point();

        point.position = tr.TransformPoint(verts[i]);
        if (!ToolsHelper.InBounds(point.position, bounds))  continue;

        point.normal = tr.TransformDirection(norms[i]);
        if (colors.Count == verts.Count) point.color = colors[i];

        points.Add(point);
      }
    }


    /// <summary>
    /// Emits one point per triangle at its centroid, averaging the three vertex normals and colours
    /// the same way.
    /// </summary>
    void PolyScatter(Mesh mesh, Transform tr)
    {
      var tris = mesh.triangles.ToList();
      var verts = mesh.vertices.ToList();
      var norms = mesh.normals.ToList();
      var colors = mesh.colors.ToList();


      Point point; // the current point being processed
      int idx00;
      int idx01;
      int idx02;

      for (int i = 0; i < tris.Count; i += 3)
      {
        point = new Point();

        idx00 = tris[i];
        idx01 = tris[i + 1];
        idx02 = tris[i + 2];

        point.position = tr.TransformPoint((verts[idx00] + verts[idx01] + verts[idx02]) / 3);
        if (!ToolsHelper.InBounds(point.position, bounds)) continue;

        point.normal = tr.TransformDirection((norms[idx00] + norms[idx01] + norms[idx02]) / 3);
        if (colors.Count == verts.Count) point.color = (colors[idx00] + colors[idx01] + colors[idx02]) / 3;


        points.Add(point);
      }
    }



    /// <summary>
    /// Casts a jittered grid of downward rays from the top of bounds onto a temporary MeshCollider
    /// placed with the source's position, rotation and lossy scale, adding a point at each hit.
    /// </summary>
    void ArrayScatter(ref MeshFilter mf, float offsetRandom)
    {
      Transform t = this.transform;

      //create temp obj with collider
      GameObject tempObj = new GameObject();
      MeshCollider meshCollider = tempObj.AddComponent<MeshCollider>();
      meshCollider.sharedMesh = mf.sharedMesh;

      meshCollider.transform.SetPositionAndRotation( mf.transform.position, mf.transform.rotation );
      meshCollider.transform.localScale = mf.transform.lossyScale;


      //array loop
      float defaultStep = averageSpacing/2;

      float curOffsetRandom = averageSpacing / 2 * offsetRandom; //space in which the point is randomly displaced

      Ray ray= new Ray(Vector3.zero, Vector3.down);
      RaycastHit hit;

      // Example: bounds 200 wide and averageSpacing 10 give a step of 5 and 40 columns, so 40 × 40
      // rays.
      float countX = (int)(bounds.size.x / defaultStep);
      float countZ = (int)(bounds.size.z / defaultStep);

      float areaTotal = 0;
      int count = 0;
      for (int x = 0; x < countX; x++)
      {
        for (int z = 0; z < countZ; z++)
        {
          Vector3 pos;
          pos.x = bounds.min.x + defaultStep * x + defaultStep / 2;
          pos.z = bounds.min.z + defaultStep * z + defaultStep / 2;
          // Rays start at the top face and, with a length of bounds.size.y, reach the bottom face.
          pos.y = bounds.max.y;
          pos.x += UnityEngine.Random.Range(-curOffsetRandom, curOffsetRandom);
          pos.z += UnityEngine.Random.Range(-curOffsetRandom, curOffsetRandom);
          ray.origin = pos;
          count++;
          if (meshCollider.Raycast(ray, out hit, bounds.size.y))
          {
            //create point
            Point point = new Point();
            point.position = hit.point;
            // Jitter can push a ray origin past the side of bounds, so hits are rechecked.
            if (!ToolsHelper.InBounds(point.position, bounds))
              continue;

            point.normal = hit.normal;

            Vector3 bary = hit.barycentricCoordinate;

            // The three vertex indices of the hit triangle, weighted by the hit's barycentric
            // coordinates to blend vertex colours.
            int[] trix = { mf.sharedMesh.triangles[hit.triangleIndex*3], mf.sharedMesh.triangles[hit.triangleIndex*3+1], mf.sharedMesh.triangles[hit.triangleIndex*3+2] };

            if (mf.sharedMesh.colors.Length == mf.sharedMesh.vertexCount)
              point.color = mf.sharedMesh.colors[trix[0]] * bary.x + mf.sharedMesh.colors[trix[1]] * bary.y + mf.sharedMesh.colors[trix[2]] * bary.z;

            points.Add(point);
          }

        }
      }

      // The temporary collider object exists only for this call.
      DestroyImmediate(tempObj);
    }

    #endregion
    ////////////////////////////////////////////////////////////////


    void AvoidColliders()
    {
      // Walks backwards so RemoveAt does not shift the indices still to be visited.
      for (int i = points.Count-1; i >= 0; i--)
      {
        Collider[] overlaps = Physics.OverlapSphere(points[i].position, avoidingRadius, collidersMask);
        if (overlaps.Length > 0) {
          points.RemoveAt(i);
        }
      }
    }


    //Get all gameobjects with tags
    public Transform[] CheckTags(string tags)
    {
      // A null result tells AvoidTags there is nothing to avoid.
      if (tags == null || tags == string.Empty)
        return null;

      string[] all = tags.Split(',').Select(s => s.Trim()).ToArray();

      // Searches every Transform found in the scene and keeps each one whose tag equals any listed
      // name, adding it at most once.
      Transform[] trs = FindObjectsOfType<Transform>();
      List<Transform> inTags = new List<Transform>();
      foreach(var itr in trs)
      {
        foreach(var tag in all)
        {
          if(tag == itr.tag)
          {
            inTags.Add(itr);
            break;
          }
        }
      }

      return inTags.ToArray();
    }


    /// <summary>
    /// Removes every point closer than avoidTagsRadius to the position of any object carrying one
    /// of the tags.
    /// </summary>
    void AvoidTags(string tags)
    {
      var all = PSYTools.ToList(CheckTags(tags));
      if (all == null)
        return;


      foreach(var tr in all)
      {
        for (int i = points.Count - 1; i >= 0; i--)
        {
          if ((points[i].position - tr.position).magnitude < avoidTagsRadius)
            points.RemoveAt(i);
        }
      }
    }

    #region removing points
    /// <summary>
    /// Uses the same ray-to-centre test as InColliders for a single collider.
    /// </summary>
    public static bool IsInside(Collider test, Vector3 point)
    {
      Vector3 center = test.bounds.center;

      Vector3 direct = center - point;
      Ray ray = new Ray(point, direct);
      RaycastHit hiter;
      bool outside = test.Raycast(ray, out hiter, direct.magnitude);
      return !outside;
    }


    void RemovePointsOutside()
    {
      // LINQ Reverse buffers a copy, so removing from points during this loop does not break the
      // enumeration.
      foreach (var point in points.Reverse<Point>())
      {
        if( InColliders(point.position)) continue;
        points.Remove(point);
      }
    }


    /// <summary>
    /// Returns at once for a non-positive minSpace; otherwise compares every pair, removing the
    /// lower-indexed point of each close pair.
    /// </summary>
    void RemoveClosePoints()
    {
      if (minSpace <= 0)  return;

      float dist = 0;
      bool tooClose = false;
      for(int i=points.Count-1; i>0;i--)
      {
        for (int j = i-1; j>=0; j--)
        {
          tooClose = (points[i].position - points[j].position).magnitude < minSpace;
          if (tooClose)
          {
            points.RemoveAt(j);
            i--;
          }
        }
      }

    }


  //randomize and delete extra points
    private void RemoveExtraPoints()
    {
      // Example: 12000 points with maxReplicas 10000 give 2000 extra, removed from the end after
      // shuffling; at 0 extra the range is empty and delExtra becomes 0.
      int extra = points.Count - maxReplicas;
      if (extra < 0) return;

      // Shuffling first lets the points removed come from anywhere in the list rather than from
      // the last source scattered.
      points.Shuffle();
      points.RemoveRange(maxReplicas, extra);
      delExtra = extra;
    }
    #endregion



    ////////////////////////////////////////////////////////////////
    //Surface scatter
    public void SurfaceScatter(Mesh mesh, Transform tr)
    {
      // Samples points across each triangle that touches bounds, interpolating colour, UV and
      // normal, then keeps a point only if it passes the bounds, density map and slope tests.
      var tris = mesh.triangles.ToList();
      var verts = mesh.vertices.ToList();
      var norms = mesh.normals.ToList();
      var colors = mesh.colors.ToList();
      var uvs = mesh.uv.ToList();


      Vector3[] vrt_pos = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero };
      Vector3[] vrt_norm = new Vector3[] { Vector3.up, Vector3.up, Vector3.up};
      Color[] vrt_color = new Color[] { new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f) };
      float[] vrt_factor = new float[] { 1f, 1f, 1f };



      bool anyInBounds = false;

      float area = 0;
      // Area of a circle whose diameter is averageSpacing.
      float defaultArea = (float)Math.PI/4*(this.averageSpacing * this.averageSpacing);

      int count = 0;

      float offsetX=0f, offsetZ=0f;

      Point point;
      float factor = 0;


      List<int> verified = new List<int>();

      int idx00, idx01, idx02;

      #region verification
      // Keeps a triangle when at least one of its world-space vertices is inside bounds, so
      // triangles straddling the edge still get sampled.
      for (int i = 0; i < tris.Count; i += 3)
      {
        idx00 = tris[i];  idx01 = tris[i + 1]; idx02 = tris[i + 2];

        vrt_pos[0] = tr.TransformPoint(verts[idx00]);
        vrt_pos[1] = tr.TransformPoint(verts[idx01]);
        vrt_pos[2] = tr.TransformPoint(verts[idx02]);

        anyInBounds = ToolsHelper.InBounds(vrt_pos[0], this.bounds);
        anyInBounds = anyInBounds || ToolsHelper.InBounds(vrt_pos[1], this.bounds);
        anyInBounds = anyInBounds || ToolsHelper.InBounds(vrt_pos[2], this.bounds);

        if(anyInBounds)
        {
          verified.Add(tris[i]);
          verified.Add(tris[i+1]);
          verified.Add(tris[i+2]);
        }
      }
      #endregion






      for (int i = 0; i < verified.Count; i += 3)
      {
        idx00 = verified[i];  idx01 = verified[i + 1]; idx02 = verified[i + 2];

        // Sampling works in the mesh's local space; world lengths and area come from
        // TransformVector, and positions are transformed only once accepted.
        vrt_pos[0] = verts[idx00];
        vrt_pos[1] = verts[idx01];
        vrt_pos[2] = verts[idx02];
        vrt_norm[0] = norms[idx00];
        vrt_norm[1] = norms[idx01];
        vrt_norm[2] = norms[idx02];
        if (colors != null && colors.Count== verts.Count)
        {
          vrt_color[0] = colors[idx00];
          vrt_color[1] = colors[idx01];
          vrt_color[2] = colors[idx02];
        }




        //local area and transform to global space
        area = Vector3.Cross(tr.TransformVector(vrt_pos[0] - vrt_pos[1]), tr.TransformVector(vrt_pos[0] - vrt_pos[2])).magnitude / 2;

        count = 0;
        if (area > defaultArea * 0.1f)
        {
          count = (int)(area / defaultArea);
          if (count <= 0) count = 1;
        }


        //offsets in space of each facet
        Vector3 a = Vector3.zero;
        Vector3 b = Vector3.zero;
        int mainVert = 0;
        float[] side = new float[3];

        // Interior angles at vertices 0, 1 and 2; the vertex with the largest one becomes the
        // origin and its two edges become a and b.
        side[0] = Vector3.Angle(vrt_pos[1] - vrt_pos[0], vrt_pos[2] - vrt_pos[0]);
        side[1] = Vector3.Angle(vrt_pos[2] - vrt_pos[1], vrt_pos[0] - vrt_pos[1]);
        side[2] = Vector3.Angle(vrt_pos[0] - vrt_pos[2], vrt_pos[1] - vrt_pos[2]);

        float minAngle = side.ToList().Min();
        float maxAngle = side.ToList().Max();

        if(side[0] >= maxAngle - 0.01f)
        {
          a = vrt_pos[1] - vrt_pos[0];
          b = vrt_pos[2] - vrt_pos[0];
          mainVert = 0;
        }
        else if (side[1] >= maxAngle - 0.01f)
        {
          a = vrt_pos[2] - vrt_pos[1];
          b = vrt_pos[0] - vrt_pos[1];
          mainVert = 1;
        }
        else if (side[2] >= maxAngle - 0.01f)
        {
          a = vrt_pos[0] - vrt_pos[2];
          b = vrt_pos[1] - vrt_pos[2];
          mainVert = 2;
        }

        // Example: a world edge of 35 with spacing 10 gives 3 rows; an edge shorter than the
        // spacing still gets 1.
        int countA = Mathf.Max(Mathf.FloorToInt(tr.TransformVector(a).magnitude / averageSpacing), 1);
        int countB = Mathf.Max(Mathf.FloorToInt(tr.TransformVector(b).magnitude / averageSpacing), 1);

        float offsetStepA = 1f / countA;
        float offsetStepB = 1f / countB;


        for (int x = 0; x < countA; x++)
        {
          for (int z = 0; z < countB; z++)
          {
            // Cell centre plus jitter: with 3 rows the offset spans 0 to 1/3 when offsetRandom is
            // 1 and stays at 1/6 when it is 0.
            offsetX = offsetStepA / 2 + offsetStepA / 2 * (UnityEngine.Random.value * 2 - 1) * offsetRandom;
            offsetZ = offsetStepB / 2 + offsetStepB / 2 * (UnityEngine.Random.value * 2 - 1) * offsetRandom;


            point = new Point();
            //get point based on normal random direction
            point.position = vrt_pos[mainVert] + a * (offsetX + offsetStepA * x) + b * ( offsetZ + offsetStepB * z);

            // The a, b grid covers a parallelogram twice the triangle's area, so about half of the
            // samples are rejected here.
            if (PointInTriangle(ref vrt_pos[0], ref vrt_pos[1], ref vrt_pos[2], ref point.position))
            {
              // Valid only for a point inside the triangle, where the three unsigned weights sum
              // to 1.
              float[] dists = GetBarycentric(ref vrt_pos, ref point.position);

              point.color = vrt_color[0] * dists[0] + vrt_color[1] * dists[1] + vrt_color[2] * dists[2];
              if (uvs.Count == verts.Count) point.uv = uvs[idx00] * dists[0] + uvs[idx01] * dists[1] + uvs[idx02] * dists[2];

              point.normal = vrt_norm[0] * dists[0] + vrt_norm[1] * dists[1] + vrt_norm[2] * dists[2];

              // The interpolated normal is normalised before transforming, so the slope test
              // compares a unit vector.
              point.position = tr.TransformPoint(point.position);
              point.normal = point.normal.normalized;
              point.normal = tr.TransformDirection(point.normal);


              if (!ToolsHelper.InBounds(point.position, this.bounds))
                continue;


              // Called only for points that already passed the bounds test, so the random draw is
              // taken only for those.
              if (!isDensityAllow(point.uv))  continue;

              factor = Vector3.Dot(point.normal, slopeOrient);
              if (factor>slopeFactor)
                points.Add(point);
            }
          }
        }
      }



      verified.Clear();
      tris.Clear(); verts.Clear(); norms.Clear(); colors.Clear();
    }


    /// <summary>
    /// Same-side test: P must lie on B's side of line AC and on C's side of line AB, and its two
    /// weights along AB and AC must not sum past 1.
    /// </summary>
    static public bool PointInTriangle(ref Vector3 A, ref Vector3 B, ref Vector3 C, ref Vector3 P) {

      Vector3 AB = B - A;
      Vector3 AC = C - A;
      Vector3 AP = P - A;

      Vector3 v1 = Vector3.Cross(AC, AP);
      Vector3 v2 = Vector3.Cross(AC, AB);

      //dot produkt
      if (Vector3.Dot(v1, v2) < 0f) return false;

      Vector3 v3 = Vector3.Cross(AB, AP);
      Vector3 v4 = Vector3.Cross(AB, AC);


      if (Vector3.Dot(v3, v4) < 0f) return false;


      //normalize
      float m = v4.magnitude;
      float t1 = v1.magnitude / m;
      float t3 = v3.magnitude / m;

      // t1 is the weight along AB and t3 the weight along AC, each a ratio of cross-product
      // magnitudes.
      return t1 + t3 <= 1f;
    }


    /// <summary>
    /// Weight of each vertex is the area of the opposite sub-triangle divided by the whole area;
    /// magnitudes are unsigned, so the weights are meaningful only inside the triangle.
    /// </summary>
    static public float[] GetBarycentric(ref Vector3[] vrt, ref Vector3 point)
    {
      float areaABC;
      areaABC = Vector3.Cross(vrt[1] - vrt[0], vrt[2] - vrt[0]).magnitude;

      float dist0;
      dist0 = Vector3.Cross(vrt[1] - point, vrt[2] - point).magnitude / areaABC;

      float dist1;
      dist1 = Vector3.Cross(vrt[0] - point, vrt[2] - point).magnitude / areaABC;

      float dist2 = Vector3.Cross(vrt[0] - point, vrt[1] - point).magnitude / areaABC;

      return new float[] { dist0, dist1, dist2 };
    }


    bool isDensityAllow(Vector2 uv)
    {
      if (densityMap == null) return true;

      // UV 0 to 1 maps to pixel columns 0 to width; for example u 0.5 on a 256-wide map reads
      // column 128.
      int x = Mathf.FloorToInt(uv.x * densityMap.width);
      int y = Mathf.FloorToInt(uv.y * densityMap.height);

      //get density
      Color color = densityMap.GetPixel(x, y);

      // The red channel is the keep probability: red 0.25 keeps about one point in four, red 1
      // keeps all.
      if (UnityEngine.Random.value < color.r) return true;
      return false;
    }
    ////////////////////////////////////////////////////////////////


    public void ClearPoints()
    {
      // Resets the flag and the GPU buffer along with the list so drawing stops.
      recalculated = false;
      points.Clear();

      gizmoMtx = new Matrix4x4[0];
      ClearBuffer();
    }
  }

}
