/*
 * Holds precomputed instanced-draw data. InstancesBatch carries one mesh and material pair with
 * its layer, bounds, per-instance transforms and per-instance colours. SOInstancesBatches is an
 * asset that groups those batches with override flags, shadow options and a distance multiplier.
 * Its counters read the batch list directly.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;

[System.Serializable]
public class InstancesBatch
{
    public Mesh mesh;
    public Material material;
    public int layer;
    public Bounds bound;
    public Matrix4x4[] matrices;
    public List<Matrix4x4> mtx;
    public List<Vector4> colors;

    /// <summary>
    /// Starts the mtx and colors lists empty so entries can be added at once; the matrices array is
    /// left unassigned.
    /// </summary>
    public InstancesBatch()
    {
        mtx = new List<Matrix4x4>();
        bound = new Bounds();
        colors = new List<Vector4>();
        layer = 0;
    }
}

[CreateAssetMenu(fileName = "InstanceBatches", menuName = "RENRELOR/GPUInstances", order = 1)]
public class SOInstancesBatches : ScriptableObject
{
    public bool overrideMesh = false;
    public Mesh mesh;
    public bool overrideMaterial = false;
    public Material material;
    public bool overrideLayer = false;
    public int layer = 0;
    public bool lockDistance = false;
    public bool lockDensity = false;

    [Space]
    [Range(0.2f, 3.0f)]
    public float distanceMultiplier = 1.0f;
    public bool setColors = true;

    public ShadowCastingMode shadowCasting = ShadowCastingMode.On;
    public bool recieveShadow = true;

    public List<InstancesBatch> batches = new List<InstancesBatch>();

    public int batchesCount
    {
        get
        {
            return batches.Count;
        }
    }

    /// <summary>
    /// Totals the lengths of every batch's matrices array; entries held only in the mtx list are
    /// not counted.
    /// </summary>
    public int replicasCount
    {
        get
        {
            int num = 0;
            foreach (InstancesBatch batch in batches)
                num += batch.matrices.Length;

            return num;
        }
    }
}
