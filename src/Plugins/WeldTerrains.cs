/*
 * Blends a terrain tile's heightmap and splat weights toward up to four neighbouring tiles so
 * their shared edges meet. Both methods edit the caller's arrays in place and write nothing back
 * to the terrain, so the caller must apply the results afterwards. Each neighbour is read as one
 * edge row or column and blended inward over margin samples with a smoothstep falloff. A null
 * neighbour, or one with a different resolution, is skipped. Arrays use Unity's [row, column]
 * order, so follow the index position, not the loop variable's name.
 */
using UnityEngine;
 
namespace Plugins
{
	public class WeldTerrains
	{
		/// <summary>
		/// Corrections are queued in deltas and added to heights only at the end. Each edge
		/// measures its gap against heights plus the corrections already queued, so where an edge's
		/// factor is 1 the final height equals the neighbour's. res comes from the first dimension
		/// only, so heights must be square, and margin must not exceed res.
		/// </summary>
		public static void WeldHeights(float[,] heights, Terrain prevX, Terrain nextZ, Terrain nextX, Terrain prevZ, int margin)
		{
			int res = heights.GetLength(0);
			// With a zero margin every falloff below would divide by zero.
			if (margin == 0) return;
			float[,] deltas = new float[res, res];
			if (prevX != null && prevX.terrainData.heightmapResolution == res)
			{
				float[,] prevXHeights = prevX.terrainData.GetHeights(res-1, 0, 1, res);
				for (int x = 0; x < res; x++)
				{
					float delta = ( prevXHeights[ x, 0 ] - ( heights[ x, 0 ] + deltas[ x, 0 ] ) );
					deltas[ x, 0 ] = delta;
					for (int z = 1; z < margin; z++)
					{
						// The falloff runs from 1 at the edge toward 0 and is reshaped by
						// smoothstep 3f² − 2f³. With margin 4, columns 1, 2 and 3 get 0.84375, 0.5
						// and 0.15625.
						float factor = 1.0f - 1.0f * z / margin;
						factor = 3.0f * factor * factor - 2.0f * factor * factor * factor;
						deltas[ x, z ] += delta * factor;
					}
				}
			}
			if (nextX != null && nextX.terrainData.heightmapResolution == res)
			{
				float[,] nextXHeights = nextX.terrainData.GetHeights(0, 0, 1, res);
				for (int x = 0; x < res; x++)
				{
					float delta = ( nextXHeights[ x, 0 ] - heights[ x, res-1 ] - deltas[ x, res-1 ] );
					for (int z = res - margin; z < res; z++)
					{
						float factor = 1.0f - 1.0f * ( res - z - 1 ) / margin;
						factor = 3.0f * factor * factor - 2.0f * factor * factor * factor;
						deltas[ x, z ] += delta * factor;
					}
				}
			}
 
			if (prevZ != null && prevZ.terrainData.heightmapResolution == res)
			{
				float[,] prevZHeights = prevZ.terrainData.GetHeights(0, res-1, res, 1);
				for (int z = 0; z < res; z++)
				{
 
					float delta = ( prevZHeights[ 0, z ] - heights[ 0, z ] - deltas[ 0, z ] );
					// additionalFactor is 0 at both end columns, rises to 1 at margin columns in
					// and stays 1 between them. This tapers the Z blend near the corners that the
					// X welds already corrected.
					float additionalFactor = Mathf.Min(Mathf.Clamp01(1.0f * z / margin),Mathf.Clamp01(1.0f - 1.0f * (z-(res - 1 - margin)) / margin));
					// The exponent is 1/additionalFactor, falling back to 2e9 near zero to avoid
					// dividing by zero. Any factor below 1 raised to 2e9 becomes 0, so at the end
					// columns only the edge row itself changes.
					float powFactor = 2e9f;
					if (additionalFactor > 0.0001f)
						powFactor = 1.0f/additionalFactor;
					for (int x = 0; x < margin; x++)
					{
						float factor = 1.0f - 1.0f * x / margin;
						// Example with margin 4 at column 2: additionalFactor 0.5 gives exponent
						// 2, so row 1's 0.75 becomes 0.5625 and smoothstep yields about 0.593
						// instead of 0.844.
						if (additionalFactor < 0.999f)
							factor = Mathf.Pow(factor, powFactor);
						factor = 3.0f * factor * factor - 2.0f * factor * factor * factor;
						deltas[ x, z ] += delta * factor;
					}
				}
			}
			if (nextZ != null && nextZ.terrainData.heightmapResolution == res)
			{
				float[,] nextZHeights = nextZ.terrainData.GetHeights(0, 0, res, 1);
				for (int z = 0; z < res; z++)
				{
					float delta = ( nextZHeights[ 0, z ] - heights[ res-1, z ] - deltas[ res-1, z ] );
					float additionalFactor = Mathf.Min(Mathf.Clamp01(1.0f * z / margin),Mathf.Clamp01(1.0f - 1.0f * (z-(res - 1 - margin)) / margin));
					float powFactor = 2e9f;
					if (additionalFactor > 0.0001f)
						powFactor = 1.0f/additionalFactor;
					for (int x = res - margin; x < res; x++)
					{
						float factor = 1.0f - 1.0f * ( res - x - 1 ) / margin;
						if (additionalFactor < 0.999f)
							factor = Mathf.Pow(factor, powFactor);
						factor = 3.0f * factor * factor - 2.0f * factor * factor * factor;
						deltas[ x, z ] += delta * factor;
					}
				}
			}
 
			for (int x = 0; x < res; x++)
				for (int z = 0; z < res; z++)
				{
					heights[ x, z ] += deltas[ x, z ];
				}
		}

		/// <summary>
		/// Each sample near an edge becomes neighbour × factor + own × (1 − factor), so weights
		/// that each sum to 1 still sum to 1. Edges are blended one after another in place, so at a
		/// corner a later edge blends over an earlier one. A neighbour is used only when its
		/// resolution and layer count both match.
		/// </summary>
		public static void WeldSplats(float[,,] splats, Terrain prevX, Terrain nextZ, Terrain nextX, Terrain prevZ, int margin)
		{
			if (margin == 0) return;
			int res = splats.GetLength(0);
			int splatCount = splats.GetLength(2);
			float[] currentElement = new float[splatCount];
			if (prevX != null && prevX.terrainData.alphamapResolution == res && prevX.terrainData.alphamapLayers == splatCount)
			{
				float[,,] prevXAlpha = prevX.terrainData.GetAlphamaps(res-1, 0, 1, res);
				for (int z = 0; z < res; z++)
				{
					for (int sp = 0; sp < splatCount; sp++)
					{
						currentElement[sp] = prevXAlpha[z, 0, sp];
					}
					// Unlike WeldHeights, the X edges here also taper toward their ends, so all
					// four sides narrow the blend near the corners.
					float additionalFactor = Mathf.Min(Mathf.Clamp01(1.0f * z / margin),Mathf.Clamp01(1.0f - 1.0f * (z-(res - 1 - margin)) / margin));
					float powFactor = 2e9f;
					if (additionalFactor > 0.0001f)
						powFactor = 1.0f/additionalFactor;
					for (int x = 0; x < margin; x++)
					{
						float factor = 1.0f - 1.0f * x / margin;
						if (additionalFactor < 0.999f)
							factor = Mathf.Pow(factor, powFactor);
						factor = 3.0f * factor * factor - 2.0f * factor * factor * factor;
						for (int sp = 0; sp < splatCount; sp++)
						{
							splats[ z, x, sp ] = currentElement[sp] * factor + splats[ z, x, sp ] * (1 - factor);
						}
					}
				}
			}
			if (nextX != null && nextX.terrainData.alphamapResolution == res && nextX.terrainData.alphamapLayers == splatCount)
			{
				float[,,] nextXAlpha = nextX.terrainData.GetAlphamaps(0, 0, 1, res);
				for (int z = 0; z < res; z++)
				{
					for (int sp = 0; sp < splatCount; sp++)
					{
						currentElement[sp] = nextXAlpha[z, 0, sp];
					}
					float additionalFactor = Mathf.Min(Mathf.Clamp01(1.0f * z / margin),Mathf.Clamp01(1.0f - 1.0f * (z-(res - 1 - margin)) / margin));
					float powFactor = 2e9f;
					if (additionalFactor > 0.0001f)
						powFactor = 1.0f/additionalFactor;
					for (int x = res - margin; x < res; x++)
					{
						float factor = 1.0f - 1.0f * ( res - x - 1 ) / margin;
						if (additionalFactor < 0.999f)
							factor = Mathf.Pow(factor, powFactor);
						factor = 3.0f * factor * factor - 2.0f * factor * factor * factor;
						for (int sp = 0; sp < splatCount; sp++)
						{
							splats[ z, x, sp ] = currentElement[sp] * factor + splats[ z, x, sp ] * (1 - factor);
						}
					}
				}
			}
 
			if (prevZ != null && prevZ.terrainData.alphamapResolution == res && prevZ.terrainData.alphamapLayers == splatCount)
			{
				float[,,] prevZAlpha = prevZ.terrainData.GetAlphamaps(0, res-1, res, 1);
				for (int z = 0; z < res; z++)
				{
					for (int sp = 0; sp < splatCount; sp++)
					{
						currentElement[sp] = prevZAlpha[ 0, z, sp];
					}
					float additionalFactor = Mathf.Min(Mathf.Clamp01(1.0f * z / margin),Mathf.Clamp01(1.0f - 1.0f * (z-(res - 1 - margin)) / margin));
					float powFactor = 2e9f;
					if (additionalFactor > 0.0001f)
						powFactor = 1.0f/additionalFactor;
					for (int x = 0; x < margin; x++)
					{
						float factor = 1.0f - 1.0f * x / margin;
						if (additionalFactor < 0.999f)
							factor = Mathf.Pow(factor, powFactor);
						factor = 3.0f * factor * factor - 2.0f * factor * factor * factor;
						for (int sp = 0; sp < splatCount; sp++)
						{
							splats[ x, z, sp ] = currentElement[sp] * factor + splats[ x, z, sp ] * (1 - factor);
						}
					}
				}
			}
			if (nextZ != null && nextZ.terrainData.alphamapResolution == res && nextZ.terrainData.alphamapLayers == splatCount)
			{
				float[,,] nextZAlpha = nextZ.terrainData.GetAlphamaps(0, 0, res, 1);
				for (int z = 0; z < res; z++)
				{
					for (int sp = 0; sp < splatCount; sp++)
					{
						currentElement[sp] = nextZAlpha[ 0, z, sp];
					}
					float additionalFactor = Mathf.Min(Mathf.Clamp01(1.0f * z / margin),Mathf.Clamp01(1.0f - 1.0f * (z-(res - 1 - margin)) / margin));
					float powFactor = 2e9f;
					if (additionalFactor > 0.0001f)
						powFactor = 1.0f/additionalFactor;
					for (int x = res - margin; x < res; x++)
					{
						float factor = 1.0f - 1.0f * ( res - x - 1 ) / margin;
						if (additionalFactor < 0.999f)
							factor = Mathf.Pow(factor, powFactor);
						factor = 3.0f * factor * factor - 2.0f * factor * factor * factor;
						for (int sp = 0; sp < splatCount; sp++)
						{
							splats[ x, z, sp ] = currentElement[sp] * factor + splats[ x, z, sp ] * (1 - factor);
						}
					}
				}
			}
		}
	}
}
