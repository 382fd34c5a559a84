/*
 * Builds one bar per module level in a horizontal row and colours the bars to show the current
 * level. While an upgrade is in progress, the next bar's colour pulses through a DOTween yoyo and
 * a countdown refreshes every second. OnSetup stores the module, and Init builds bars only if a
 * module is already set, so setup must come first. A ModuleBought event for the same module type
 * swaps in the new module and repaints.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

namespace RENRELOR
{
	public class ItemUpgrade : ARController
	{
		public Transform barsParent;
		public Image barPrefab;
		public Vector2 barSize = new Vector2(28, 12);
		public Color colorCurrent = Color.white;
		public Color colorNext = Color.white;
		public Color colorDefault = Color.white;

		public int maxBarSize = 30;
		public int maxBarSpacing = 6;

		private List<Image> bars = new List<Image>();
		private IUIModule module;

		private Tweener barTween;


		public ItemUpgrade() {}

		protected override void Init ()
		{
			if(module != null)
			{
				Image image = null;
				int width = (int)GetComponent<RectTransform>().sizeDelta.x;
				// Each level takes 5 margins of bar plus one margin of gap, with 3 extra margins
				// at the ends. For example, width 300 and 4 levels gives 300/27 ≈ 11.1, capped to
				// 6; the bar width is then min(30, 30) = 30, and bars sit at x = 12, 48, 84, 120.
				float marginLeft = Mathf.Min(maxBarSpacing, (float)width/(6 * module.LevelsAmount + 3));
				float sizeX = Mathf.Min(maxBarSize, marginLeft * 5);
				
				for(int i = 0; i < module.LevelsAmount; i++)
				{
					image = Instantiate(barPrefab).GetComponent<Image>();
					image.transform.SetParent(barsParent);
					image.name = "Bar_" + i;
					image.GetComponent<RectTransform>().sizeDelta = new Vector2(sizeX, barSize.y);
					bars.Add(image);
					image.transform.localScale = Vector3.one;
					image.transform.localPosition = new Vector3(marginLeft * 2 + i * (sizeX + marginLeft), 0, 0);
				}


				view.SetWidget("Text", "UI_ModuleName_" + module.Name);
				view.SetWidget("Image", ARGUETools.LoadSprite("Modules/Q2", "Module_" + module.Name));

				UpdateUI();
				EnableEvents(true);

			}

		}

		protected override void OnSetup(PSYParams param)
		{
			module = param.Get<IUIModule>();
		}

		private void UpdateUI()
		{
			// Bars with an index below level show as reached. The bar at index level is the next
			// one, which pulses.
			int level = (int)module.CurrentLevel.Current+1;

			if(module.Status == Status.InProgress && level < bars.Count)
			{

				// Completing the old tween first stops two tweens from writing the same bar's
				// colour.
				if(barTween != null)
					barTween.Kill(true);
				
				barTween = DOTween.To(()=>{return bars[level].color;}, x=>{bars[level].color = x;}, colorNext, 1).SetLoops(1000, LoopType.Yoyo);
				
				view.SetWidget("Time", module.Status != Status.Installed ? PSYTools.GetTimeString((int)module.ProgressTime.Current, 2, true, true, false, true, false) : string.Empty);
				view.EnableWidget("GradientTime", true);
				EnableUpdate(true);
			}
			else if(barTween != null)
			{
				view.EnableWidget("GradientTime", false);
				view.SetWidget("Time", string.Empty);
				EnableUpdate(false);
				barTween.Kill(true);
			}

			// This runs after the tween starts and resets every bar's base colour. It relies on
			// bars having one entry per level from Init.
			for(int i = 0; i < module.LevelsAmount; i++)
			{
				bars[i].color = (i < level ? colorCurrent : colorDefault);
			}
		}
		
		protected override void UpdateEventHandler(PSYUpdateType type)
		{
			switch(type)
			{
			// Sec1 ticks arrive only while UpdateUI has enabled updates, which happens during an
			// upgrade.
			case PSYUpdateType.Sec1:
				view.SetWidget("Time", module.Status != Status.Installed ? PSYTools.GetTimeString((int)module.ProgressTime.Current, 2, true, true, false, true, false) : string.Empty);
				break;
			}			
		}
		
		public override void PSYEventHandler(PSYEvent e, PSYParams param)
		{
			switch(e)
			{
			case PSYEvent.ModuleBought:
				if(param.Get<IUIModule>().Type == module.Type)
				{
					module = param.Get<IUIModule>();
					UpdateUI();
				}
				break;
			}
		}


		protected override void OnDestroy ()
		{
			base.OnDestroy ();

			// The tween is stopped so it no longer writes to images being destroyed.
			if(barTween != null)
				barTween.Kill(true);
		}		

	}
}
