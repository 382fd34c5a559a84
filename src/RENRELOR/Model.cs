/*
 * Holds a vehicle model's applied (current) and trial (preview) camouflage and decal, and draws
 * them through an IPatternController taken from the same object in Awake. The TryOn methods draw
 * an item and record it as the preview without changing the current one. Refresh redraws the
 * current items, and Reset clears them first, which resets the textures. Passing null to a TryOn
 * method resets the matching texture. The id overloads treat -1 as the current item and look up
 * any other id in StaticContainer.MainData.
 */
using UnityEngine;

namespace RENRELOR
{
	public class Model : MonoBehaviour, IModel
	{
		/// <summary>
		/// Set in Awake; every drawing method dereferences it, so the object must carry an
		/// IPatternController before any of them run.
		/// </summary>
		private IPatternController patternController;
		private ICamouflage previewCamouflage;
		private IDecal previewDecal;
		private ICamouflage currentCamouflage;
		private IDecal currentDecal;

		#region IModel Implementation

		public Transform Transform
		{
			get
			{
				return this.transform;
			}
		}
		
		public ICamouflage PreviewCamouflage
		{
	        get
	        {
	            return this.previewCamouflage;
	        }

	        set
	        {
	            this.previewCamouflage = value;
	        }
	    }

		public IDecal PreviewDecal
		{
	        get
	        {
	            return this.previewDecal;
	        }

	        set
	        {
	            this.previewDecal = value;
	        }
	    }

		public IDecal CurrentDecal
		{
			get
			{
				return this.currentDecal;
			}

			set
			{
				this.currentDecal = value;
			}
		}

		public ICamouflage CurrentCamouflage
		{
			get
			{
				return this.currentCamouflage;
			}

			set
			{
				this.currentCamouflage = value;
			}
		}

		#endregion
		
		void Awake()
		{
			this.patternController = this.GetComponent<IPatternController>();
		}

		public void SetActive(bool active)
		{
			this.gameObject.SetActive(active);
		}
		
		public void Refresh()
		{
			// With no current camouflage, null reaches TryOnCamouflage, which resets the texture;
			// the FXLocation.None argument then goes unused.
			this.TryOnCamouflage(this.CurrentCamouflage, this.CurrentCamouflage != null ? this.CurrentCamouflage.CurrentType : FXLocation.None);
			this.TryOnDecal(this.CurrentDecal);
		}
		
		public void Reset()
		{
			this.CurrentDecal = null;
			this.CurrentCamouflage = null;
			this.Refresh();
		}

		public void TryOnCamouflage(ICamouflage camo, FXLocation camoType = FXLocation.Grass)
		{
			if (camo == null)
			{
				this.EndCamouflageTrialWith();
				return;
			}

			this.patternController.DrawCamouflage(camo, camoType);
			this.PreviewCamouflage = camo;
			// The location is stored on the camouflage object itself, and Refresh reads it back
			// from the current camouflage.
			this.PreviewCamouflage.CurrentType = camoType;
		}

		public void TryOnDecal(IDecal decal)
		{
			if (decal == null)
			{
				this.EndDecalTrialWith();
				return;
			}

			this.patternController.DrawDecal(decal);
			this.previewDecal = decal;
		}

		public void EndCamouflageTrialWith(ICamouflage camo = null)
		{
			if (camo == null)
			{
				this.patternController.ResetCamouflageTexture();
			} else {
				this.patternController.DrawCamouflage(camo, FXLocation.Grass);
			}
		}
		
		public void EndDecalTrialWith(Decal decal = null)
		{
			if (decal == null)
			{
				this.patternController.ResetDecal();
			} else {
				this.patternController.DrawDecal(decal);
			}
		}

		public void TryOnCamouflage(int id, FXLocation camoType = FXLocation.Grass)
		{
			Debug.LogFormat(this, "'{0}' try on camouflage '{1}' as '{2}'".FormatString(Color.green), this.name, id, camoType);

			// -1 reapplies the current camouflage with its stored location, e.g. to undo a
			// preview.
			if (id == -1)
			{
				this.TryOnCamouflage(this.currentCamouflage, this.currentCamouflage != null ? this.currentCamouflage.CurrentType : FXLocation.None);
			} else {
				this.TryOnCamouflage(StaticContainer.MainData.GetCamouflageByID(id), camoType);
			}
		}

		public void TryOnDecal(int id)
		{
			if (id == -1)
			{
				this.TryOnDecal(this.currentDecal);
			} else {
				this.TryOnDecal(StaticContainer.MainData.GetDecalByID(id));
			}
		}
	}
}
