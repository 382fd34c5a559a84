/*
 * Tuning asset for GPU instancing that stores the instance count, camera FOV range, fade distance,
 * and draw distance and density with separate values for zoomed view, each limited by its Range
 * attribute in the inspector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "InstancesParams", menuName = "RENRELOR/GPUInstancesParams", order = 1)]
public class SOInstancesParams : ScriptableObject
{
    [Range(125, 1000)]
    public int countInstances = 1000;

    [Tooltip("Min/Max Camera's FOV")]
    public Vector2 fovRange = new Vector2(10, 60);

    [Range(20.0f, 300.0f)]
    public float distance = 100.0f;

    [Range(50.0f, 500.0f)]
    public float distanceZoom = 300.0f;
    
    [Range(0, 100.0f)]
    public float distanceFade = 100.0f;

    [Range(0.1f, 1.0f)]
    public float density = 1.0f;
    [Range(0.1f, 1.0f)]
    public float densityZoom = 0.25f;
}
