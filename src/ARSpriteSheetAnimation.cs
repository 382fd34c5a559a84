/*
 * Plays a sprite-sheet animation on a UI Image by shifting and scaling the texture of a
 * per-instance copy of the image's material, so other images sharing the original material are
 * unaffected. The current frame is derived from the time since the level loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using RENRELOR;

public class ARSpriteSheetAnimation : MonoBehaviour
{	

	[SerializeField]
    Image image;

	[SerializeField]
    Material material;

	[SerializeField]
    int framesX = 5;

	[SerializeField]
    int framesY = 5;

	[SerializeField]
    int framesPerSecond = 25;

	[SerializeField]
    bool loop = true;

    [Header("Debug")]
	[SerializeField]
    Vector2 size = new Vector2();

	[SerializeField]
    int lastIndex = -1;

    private Material instancedMaterial;

    private void OnEnable()
	{
		if(image == null)
		{
        	image = GetComponent<Image>();
		}

		if(image != null)
        {
			if(instancedMaterial == null)
			{
				instancedMaterial = Instantiate<Material>(image.material);
			}
			material = instancedMaterial;
			image.material = material;
		}

		ReSize(framesX, framesY);
	}

	private void OnDestroy()
	{
		if(instancedMaterial != null)
		{
			Destroy(instancedMaterial);
		}
	}

	public void Enable(bool value)
	{
		enabled = value;
        image.material = !value ? null : material;
	}

	/// <summary>
	/// Each frame covers 1/x by 1/y of the texture, so both counts must be non-zero.
	/// </summary>
	public void ReSize(int x, int y)
	{
		framesX = x;
		framesY = y;
		size = new Vector2(1.0f / framesX, 1.0f / framesY);
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (material == null)
        {
            enabled = false;
            return;
        }

		// Example: at 25 fps on a 5x5 sheet, 1.3 s gives 32 % 25 = 7.
		int index = (int)(Time.timeSinceLevelLoad * framesPerSecond) % (framesX * framesY);

		// When looping is off, the component disables itself as soon as the index reaches the
		// final cell, and that cell's offset is not applied.
		if(index == framesX * framesY - 1 && !loop)
		{
			enabled = false;
			return;
		}

		if(index != lastIndex)
		{
			int indexX = index % framesX;
			int indexY = index  / framesX;

			// Rows count down from the top because texture offsets start at the bottom. Index 7
			// gives cell (2, 1) and offset (0.4, 0.6).
			var offset = new Vector2(indexX * size.x, 1f - size.y - indexY * size.y);

            material.SetTextureOffset ("_MainTex", offset);
			material.SetTextureScale ("_MainTex", size);

			lastIndex = index;
		}
	}

}
