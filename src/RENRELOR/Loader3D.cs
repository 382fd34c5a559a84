/*
 * Drives a loading screen that survives scene loads, toggles a logo and slides gears between on
 * and off positions in response to global PSY events. It subscribes in Start and unsubscribes in
 * OnDestroy. Only QuitToHangar reactivates the object, while Hangar layouts and most other layout
 * requests deactivate it.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
	public class Loader3D : MonoBehaviour, IPSYEventHandler
	{
		[SerializeField]
		private GameObject logo;

		[SerializeField]
		private Transform scale1;

		[SerializeField]
		private Transform scale2;

		[SerializeField]
		private List<GameObject> gears = new List<GameObject>();

		[SerializeField]
		private List<Vector3> gearsPosOn = new List<Vector3>();

		[SerializeField]
		private List<Vector3> gearsPosOff = new List<Vector3>();

		private List<Tweener> tweens = new List<Tweener>();

		public string Description
		{
			get
			{
				return string.Empty;
			}
		}

		private void Start()
		{
			PSYManager.AddSubscriber(this);
			UnityEngine.Object.DontDestroyOnLoad(this);
		}

		private void Activate(bool activate)
		{
			this.logo.SetActive(true);
			base.gameObject.SetActive(activate);
		}

		private void OnDestroy()
		{
			PSYManager.RemoveSubscriber(this);
		}

		/// <summary>
		/// Only the x scale of both transforms changes; y and z keep their values.
		/// </summary>
		public void AdjustResolution(float coeff)
		{
			this.scale1.localScale = new Vector3(coeff, this.scale1.localScale.y, this.scale1.localScale.z);
			this.scale2.localScale = new Vector3(coeff, this.scale2.localScale.y, this.scale2.localScale.z);
		}

		public void PSYEventHandler(PSYEvent e, PSYParams param)
		{
			switch (e)
			{
			case PSYEvent.AnyKeyPressed:
				this.logo.SetActive(false);
				break;
			case PSYEvent.LayoutComplete:
				if (param.Get<ARPage>(0, null, true) == ARPage.Hangar)
				{
					this.Activate(false);
				}
				break;
			case PSYEvent.AnyKeyReady:
				this.ShowGears(false);
				break;
			// Gears show only for the Loader window. Login, PickParty and Loader keep the screen
			// up with the logo on, and PickServer keeps it up with the logo off. A Hangar page
			// request leaves it unchanged, and any other request deactivates it.
			case PSYEvent.LayoutRequest:
				this.ShowGears(param.Get<PSYWindow>(0, null, true) == PSYWindow.Loader);
				if (param.Contains<PSYWindow>(true))
				{
					PSYWindow psywindow = param.Get<PSYWindow>(0, null, true);
					switch (psywindow)
					{
					case PSYWindow.Login:
					case PSYWindow.PickParty:
					case PSYWindow.Loader:
						this.logo.SetActive(true);
						return;
					case PSYWindow.PickServer:
						this.logo.SetActive(false);
						return;
					}
				}
				else if (param.Get<ARPage>(0, null, true) == ARPage.Hangar)
				{
					return;
				}
				this.Activate(false);
				break;
			case PSYEvent.QuitToHangar:
				this.ShowGears(true);
				this.Activate(true);
				break;
			}
		}

		/// <summary>
		/// Running gear tweens are killed first, so a new show or hide never competes with an
		/// unfinished one.
		/// </summary>
		private void ShowGears(bool show)
		{
			for (int i = 0; i < this.tweens.Count; i++)
			{
				this.tweens[i].Kill(false);
			}
			this.tweens.Clear();
			for (int j = 0; j < this.gears.Count; j++)
			{
				if (show)
				{
					this.gears[j].SetActive(true);
				}
				this.AnimateGear(j, show);
			}
		}

		/// <summary>
		/// Each gear moves over 0.4 s plus a random part after a random delay, so gears arrive out
		/// of step; gearsPosOn and gearsPosOff need an entry for every gear. A hidden gear is
		/// deactivated only when its tween completes.
		/// </summary>
		private void AnimateGear(int i, bool on)
		{
			this.tweens.Add(DOTween.To(() => this.gears[i].transform.localPosition, delegate(Vector3 x)
			{
				this.gears[i].transform.localPosition = x;
			}, (!on) ? this.gearsPosOff[i] : this.gearsPosOn[i], 0.4f + PSYTools.GetRandomF(0.8f, false)).SetDelay(PSYTools.GetRandomF(0.8f, false)).OnComplete(delegate
			{
				if (!on)
				{
					this.gears[i].SetActive(false);
				}
			}));
		}
	}
}
