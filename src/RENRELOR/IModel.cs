/*
 * Displayed vehicle model that keeps separate current and preview camouflage and decal values. The
 * TryOn methods accept either the object or its integer id.
 */
using UnityEngine;

namespace RENRELOR
{
	public interface IModel 
	{
		ICamouflage CurrentCamouflage { get; set; }

		IDecal CurrentDecal { get; set; }

		 ICamouflage PreviewCamouflage { get; set; }

		 IDecal PreviewDecal { get; set; }

		 Transform Transform { get; }

		 void SetActive(bool active);

		 void Refresh ();

		 void Reset();
		
		 /// <summary>
		 /// camoType defaults to FXLocation.Grass in both TryOnCamouflage overloads.
		 /// </summary>
		 void TryOnCamouflage (ICamouflage camo, FXLocation camoType = FXLocation.Grass)	;

		 void TryOnDecal(IDecal decal);
		
		 /// <summary>
		 /// camo is optional and defaults to null.
		 /// </summary>
		 void EndCamouflageTrialWith (ICamouflage camo = null);

		void TryOnCamouflage (int id, FXLocation camoType = FXLocation.Grass);
		
		void TryOnDecal(int id);
	}
}
