/*
 * Draws prebuilt batches of mesh instances with GPU instancing, culling whole batches per camera
 * and thinning them by field of view and distance. Init builds per-batch colour property blocks
 * and a CullingGroup of bounding spheres, both indexed like instances.batches, and OnDisable
 * disposes them. The camera reported through Camera.onPreCull is stored and read by the next
 * Update. Update computes the draw distance, passes it to the culling group and each visible
 * batch's material, then calls DrawInstances per visible batch.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GPUInstancing : MonoBehaviour {
	public SOInstancesParams instParams;
	public SOInstancesBatches instances;

	/// <summary>
	/// Spheres, culling and matProps are rebuilt together by Init and dropped together by Clear;
	/// index i in each refers to instances.batches[i].
	/// </summary>
	private BoundingSphere[] spheres = null;
	private CullingGroup culling;
	[HideInInspector]
	public Camera currentCamera = null;
	private Camera[] cameras;

	public bool showCells = true;

	[Range(0f, 1f)]
	public float density = 1f;

	private float distance = 100f;
	/// <summary>
	/// Single-band distance array given to the culling group; Update overwrites element 0 each
	/// frame instead of allocating.
	/// </summary>
	private float[] distances = new float[]{100f};
	private float fov = 60f;
	private float dens = 1f;
	private List<MaterialPropertyBlock> matProps = new List<MaterialPropertyBlock>();

	void OnDrawGizmosSelected()
	{
		if(instances == null) return;
		if(!showCells) return;
		Gizmos.color = new Color(0.8f, 0.6f, 1f, 0.5f);
		foreach(var batch in instances.batches)
		{
			Gizmos.DrawWireCube(batch.bound.center, batch.bound.size);
		}
	}
	void OnEnable()
	{
		Init();
		// Unity 5.4 Cleanup
		Camera.onPreCull -= CameraUpdate;
		// Removing the handler first keeps it from being subscribed twice if OnEnable runs again
		// before OnDisable.
		Camera.onPreCull += CameraUpdate;
	}

	void OnDisable()
	{
		Clear();
		// Unity 5.4 Cleanup
		Camera.onPreCull -= CameraUpdate;
	}
	void CameraUpdate(Camera camera)
	{
		// Unity's bool conversion is false for destroyed cameras, so the last live camera stays
		// current.
		if((bool)camera) currentCamera = camera;
	}
	public void Init()
	{
		if(instParams == null) return;
		if(instances == null) return;
		
		// Disposes any previous CullingGroup and empties matProps so the rebuilt lists stay
		// aligned with batches.
		Clear();

		for(int i = 0; i < instances.batches.Count; i++)
		{
			var prop = new MaterialPropertyBlock();
			prop.SetVectorArray("_Color", instances.batches[i].colors);
			matProps.Add(prop);
		}
		SetCulling();
	}

	public void SetCulling()
	{
		culling = new CullingGroup();
		
		spheres = new BoundingSphere[instances.batches.Count];
		for(int i = 0; i < spheres.Length; i++)
		{
			spheres[i].position = instances.batches[i].bound.center;
			// Half the box diagonal plus 2 percent, so the sphere encloses the whole box; a box of
			// size (2,2,1) has diagonal 3, giving radius 1.5 * 1.02 = 1.53.
			spheres[i].radius = (instances.batches[i].bound.max - instances.batches[i].bound.min).magnitude / 2f * 1.02f;
		}
		
		culling.SetBoundingSpheres(spheres);
	}

	public void Clear()
	{
		if(culling != null) culling.Dispose();
		culling = null;
		if(matProps != null) matProps.Clear();
		spheres = null;
	}

	void Update()
	{
		if(SystemInfo.supportsInstancing)
		{
			if(instances == null) return;
			if(instParams == null) return;
			if(currentCamera == null) return;
			// Lazily rebuilds state cleared by OnDisable or never built; if Init still lacks data,
			// the next check stops the frame.
			if(culling == null) Init();
			if(culling == null) return;

		// Calculate distance once
			if(instances.lockDistance)
			{
				distance = instParams.distance * instances.distanceMultiplier;
			}
			else
			{
				// Maps fovRange[1] to distance and fovRange[0] to distanceZoom; with fovRange
				// {30,60}, distance 100, distanceZoom 200 and FOV 45: 100 + (45-60)*100/(30-60) =
				// 150.
				distance = Remap(currentCamera.fieldOfView, instParams.fovRange[1], instParams.fovRange[0], instParams.distance, instParams.distanceZoom);
				distance = Mathf.Clamp(distance, instParams.distance, instParams.distanceZoom) * instances.distanceMultiplier;
			}
			distances[0] = distance;


			// Set culling before loop
			culling.targetCamera = currentCamera;
			culling.SetDistanceReferencePoint(currentCamera.transform);
			culling.SetBoundingDistances(distances);
			if(instances.overrideMaterial)
			{
				instances.material.SetFloat("_InstDist", distance);
				instances.material.SetFloat("_FadeDist", instParams.distanceFade);
			}
			for(int i = 0; i < instances.batches.Count; i++)
			{
				if(culling.IsVisible(i))
				{
					instances.batches[i].material.SetFloat("_InstDist", distance);
					instances.batches[i].material.SetFloat("_FadeDist", instParams.distanceFade);
					DrawInstances(i);
				}
			}
		}
	}
	
	public float Remap(float value, float low1, float high1, float low2, float high2)
	{
		return low2 + (value - low1) * (high2 - low2) / (high1 - low1);
	}

	void DrawInstances(int i)
	{
		// Density
		if(instances.lockDensity)
		{
			dens = instParams.density * density;
		}
		else
		{
			dens = Remap(currentCamera.fieldOfView, instParams.fovRange[1], instParams.fovRange[0], instParams.density, instParams.densityZoom);
			dens = Mathf.Clamp(dens, instParams.densityZoom, instParams.density) * density;
		}


		// Decrease density according to distance

		float distance;
		distance = (culling.targetCamera.transform.position - spheres[i].position).magnitude - spheres[i].radius;
		// Fades density over the last distanceFade units before the draw distance: with distance
		// 100, fade 20 and the sphere's near edge at 90, (90-80)/20 = 0.5, so density is
		// multiplied by 1 - 0.45 = 0.55; past 100 the factor bottoms out at 0.1.
		dens *= 1 - Mathf.Clamp01((distance - (this.distance - instParams.distanceFade))/instParams.distanceFade)*0.9f;

		// Caps at the batch's matrix count or countInstances, whichever is smaller; 0.55 density
		// with 1023 matrices and a cap of 500 draws 275.
		int instanceCount = Mathf.RoundToInt(dens * Mathf.Min(instances.batches[i].matrices.Length ,instParams.countInstances));

		Graphics.DrawMeshInstanced(instances.overrideMesh ? instances.mesh: instances.batches[i].mesh, 0, instances.overrideMaterial ? instances.material : instances.batches[i].material, instances.batches[i].matrices, instanceCount, instances.setColors ? matProps[i] : null, instances.shadowCasting, instances.recieveShadow, instances.overrideLayer ? instances.layer : instances.batches[i].layer);
	}
}
