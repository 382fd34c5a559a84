/*
 * Draws camouflage and decals onto a model and resets each one separately; camouflage drawing
 * defaults to FXLocation.Grass.
 */
using UnityEngine;

namespace RENRELOR
{
	public interface IPatternController 
	{
		void DrawCamouflage(ICamouflage camouflage, FXLocation camoType = FXLocation.Grass);

		void  DrawDecal(IDecal decal);

		void ResetCamouflageTexture();

		void ResetDecal();
	}
}
