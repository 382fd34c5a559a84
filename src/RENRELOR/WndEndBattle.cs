/*
 * Shows the end-of-battle window: a result image and title chosen from the battle outcome, kill
 * and experience counters that count up with tweens, and a row of award icons that animate outward
 * from the center. OnSetup must store the stats object before Init runs, because Init reads it
 * once; if it is missing, Init falls back to Defeat, 5 kills and 7000 experience. Every tween is
 * kept in a field or in awardTweens so OnDestroy can kill it. Pressing a button child raises
 * QuitToHangar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
	public class WndEndBattle : ARController
	{
		/// <summary>
		/// Number of award icons laid out. Only array slots 0 to 5 get entrance tweens, so icons
		/// past the sixth are placed but never animated.
		/// </summary>
		public int awardsCount = 6;
		/// <summary>
		/// Extra seconds added to almost every scheduled delay below. The fixed 3.6 s sound in
		/// SoundCoroutine and the 0 s color snap timing do not use it in the same way.
		/// </summary>
		public float starsDelay = 1f;

		public ARController image;

		public ARController title;

		private IUIEndBattle stat;

		public Sprite belt;

		public Sprite logo;

		public Sprite flagL;

		public Sprite flagR;

		public GameObject awardPrefab;

		private Tweener tween1;

		private Tweener tween2;

		/// <summary>
		/// Hundreds digit of Exp from the last tick sound, so counting up plays one tick per
		/// hundred rather than one per frame.
		/// </summary>
		private int hundreds;

		private readonly List<Tweener> awardTweens = new List<Tweener>();

		private int _exp;

		public int Exp
		{
			get
			{
				return _exp;
			}
			set
			{
				// Computed before the change check. For example, a tween step from 199 to 205
				// moves num from 1 to 2 and plays one tick, while a step from 205 to 260 plays
				// none.
				int num = value / 100;
				if (value != _exp)
				{
					_exp = value;
					view.SetWidget("Value1", PSYTools.CurrencyFormat(_exp));
					if (num != hundreds)
					{
						hundreds = num;
						PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(soundDeselect));
					}
				}
			}
		}

		private int _place;

		public int Place
		{
			get
			{
				return _place;
			}
			set
			{
				if (value != _place)
				{
					_place = value;
					// A place of 0 shows "-" instead of a number.
					view.SetWidget("Value2", (_place != 0) ? _place.ToString() : "-");
					PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(soundDeselect));
				}
			}
		}

		private int _kills;

		public int Kills
		{
			get
			{
				return _kills;
			}
			set
			{
				if (value != _kills)
				{
					_kills = value;
					view.SetWidget("Value2", _kills);
					PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(soundDeselect));
				}
			}
		}

		private BattleResult res = BattleResult.Defeat;

		/// <summary>
		/// Left empty so clicks on the window body do nothing; only button children react, in
		/// OnChildMouseDown.
		/// </summary>
		protected override void OnViewMouseDown(PSYViewEventArgs e)
		{
		}

		protected override void OnSetup(PSYParams param)
		{
			// stat may still be null here; Init checks for that.
			stat = param.Get<IUIEndBattle>(0, null, true);
		}

		private IEnumerator SoundCoroutine()
		{
			// This delay is fixed and does not include starsDelay.
			yield return new WaitForSeconds(3.6f);
			PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(sound));
		}

		protected override void Init()
		{
			StartCoroutine(SoundCoroutine());
			res = ((stat == null) ? BattleResult.Defeat : stat.BattleResult);
			// The sprite and title keys are built from the enum name, for example
			// "EndBattle_Defeat".
			view.SetWidget("Image", ARGUETools.LoadResourceSprite(string.Empty, "EndBattle_" + res));
			title.view.SetWidget("Title", "UI_EndGameCondition_" + res);
			// Counts Kills from its current value, 0, up to the target over 0.6 s. Each step goes
			// through the setter, which updates the widget and plays a sound.
			tween2 = DOTween.To(() => Kills, delegate(int X)
			{
				Kills = X;
			}, (stat == null) ? 5 : stat.Kills, 0.6f).SetDelay(2.2f + starsDelay);
			tween1 = DOTween.To(() => Exp, delegate(int X)
			{
				Exp = X;
			}, (stat == null) ? 7000 : stat.Exp, 0.6f).SetDelay(3f + starsDelay);
			RectTransform[] array = new RectTransform[awardsCount];
			// num3 is the ceiling of awardsCount/2 and is the count of left-side icons.
			int num = awardsCount / 2;
			int num2 = ((awardsCount % 2 != 0) ? 1 : 0);
			int num3 = num + num2;
			for (int i = 0; i < awardsCount; i++)
			{
				RectTransform component = UnityEngine.Object.Instantiate(awardPrefab).GetComponent<RectTransform>();
				component.SetParent(view.GetWidget("Gradient").Transform);
				// With 6 icons, i = 0..2 land at x = -380, -260, -140 and i = 3..5 at 140, 260,
				// 380, spaced 120 apart with a 280 gap in the middle.
				component.anchoredPosition3D = new Vector3((float)((i >= num3) ? (140 + (i - num3) * 120) : (-140 - (num3 - i - 1) * 120)), 6f, 0f);
				// The array is filled alternately from the center outward. With 6 icons: left
				// i=2→0, right i=3→1, left i=1→2, i=4→3, i=0→4, i=5→5. Slot pairs (0,1), (2,3) and
				// (4,5) are therefore mirror images.
				if (i < num3)
				{
					array[(num3 - i - 1) * 2] = component;
				}
				else
				{
					array[(i - num3) * 2 + 1] = component;
				}
			}
			if (array.Length > 0 && array[0] != null)
			{
				RectTransform rect = array[0];
				Image img = array[0].GetComponent<Image>();
				awardTweens.Add(DOTween.To(() => img.color, delegate(Color x)
				{
					img.color = x;
				}, Color.white, 0f).SetDelay(2.2f + starsDelay));
				awardTweens.Add(DOTween.To(() => rect.anchoredPosition3D, delegate(Vector3 x)
				{
					rect.anchoredPosition3D = x;
				}, rect.anchoredPosition3D, 0.3f).SetDelay(2.2f + starsDelay).SetEase(Ease.OutCubic));
				rect.anchoredPosition3D = new Vector3(0f, 6f, 0f);
			}
			if (array.Length > 1 && array[1] != null)
			{
				RectTransform rect2 = array[1];
				Image img2 = array[1].GetComponent<Image>();
				awardTweens.Add(DOTween.To(() => img2.color, delegate(Color x)
				{
					img2.color = x;
				}, Color.white, 0f).SetDelay(2.2f + starsDelay));
				awardTweens.Add(DOTween.To(() => rect2.anchoredPosition3D, delegate(Vector3 x)
				{
					rect2.anchoredPosition3D = x;
				}, rect2.anchoredPosition3D, 0.3f).SetDelay(2.2f + starsDelay).SetEase(Ease.OutCubic));
				rect2.anchoredPosition3D = new Vector3(0f, 6f, 0f);
			}
			if (array.Length > 2 && array[2] != null)
			{
				RectTransform rect3 = array[2];
				Image img3 = array[2].GetComponent<Image>();
				// Middle pair: starts at triple scale and shrinks to normal while fading to white
				// over 0.8 s.
				rect3.localScale = new Vector3(3f, 3f, 0f);
				awardTweens.Add(DOTween.To(() => img3.color, delegate(Color x)
				{
					img3.color = x;
				}, Color.white, 0.8f).SetDelay(2.2f + starsDelay).SetEase(Ease.InExpo));
				awardTweens.Add(DOTween.To(() => rect3.localScale, delegate(Vector3 x)
				{
					rect3.localScale = x;
				}, Vector3.one, 0.8f).SetDelay(2.2f + starsDelay).SetEase(Ease.InExpo));
			}
			if (array.Length > 3 && array[3] != null)
			{
				RectTransform rect4 = array[3];
				Image img4 = array[3].GetComponent<Image>();
				rect4.localScale = new Vector3(3f, 3f, 0f);
				awardTweens.Add(DOTween.To(() => img4.color, delegate(Color x)
				{
					img4.color = x;
				}, Color.white, 0.8f).SetDelay(2.2f + starsDelay).SetEase(Ease.InExpo));
				awardTweens.Add(DOTween.To(() => rect4.localScale, delegate(Vector3 x)
				{
					rect4.localScale = x;
				}, Vector3.one, 0.8f).SetDelay(2.2f + starsDelay).SetEase(Ease.InExpo));
			}
			if (array.Length > 4 && array[4] != null)
			{
				RectTransform rect5 = array[4];
				Image img5 = array[4].GetComponent<Image>();
				rect5.localScale = new Vector3(1f, 1f, 0f);
				// Outer pair: starts upside down. At 3 s it pops to double scale and shifts 50
				// units outward in 0.1 s while rotating back upright over 0.8 s. From 3.1 s it
				// shrinks and returns to the laid-out position captured here, before the shift.
				rect5.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
				awardTweens.Add(DOTween.To(() => img5.color, delegate(Color x)
				{
					img5.color = x;
				}, Color.white, 0.1f).SetDelay(3f + starsDelay).SetEase(Ease.OutCubic));
				awardTweens.Add(DOTween.To(() => rect5.localScale, delegate(Vector3 x)
				{
					rect5.localScale = x;
				}, new Vector3(2f, 2f, 1f), 0.1f).SetDelay(3f + starsDelay).SetEase(Ease.OutCubic));
				awardTweens.Add(DOTween.To(() => rect5.anchoredPosition3D, delegate(Vector3 x)
				{
					rect5.anchoredPosition3D = x;
				}, rect5.anchoredPosition3D - new Vector3(50f, 0f, 0f), 0.1f).SetDelay(3f + starsDelay).SetEase(Ease.OutCubic));
				awardTweens.Add(rect5.DOLocalRotate(Vector3.zero, 0.8f).SetDelay(3f + starsDelay).SetEase(Ease.OutCubic));
				awardTweens.Add(DOTween.To(() => rect5.localScale, delegate(Vector3 x)
				{
					rect5.localScale = x;
				}, Vector3.one, 0.7f).SetDelay(3.1f + starsDelay).SetEase(Ease.InExpo));
				awardTweens.Add(DOTween.To(() => rect5.anchoredPosition3D, delegate(Vector3 x)
				{
					rect5.anchoredPosition3D = x;
				}, rect5.anchoredPosition3D, 0.7f).SetDelay(3.1f + starsDelay).SetEase(Ease.InExpo));
			}
			// Stops here when there are fewer than six icons.
			if (array.Length <= 5 || !(array[5] != null))
			{
				return;
			}
			RectTransform rect6 = array[5];
			Image image = array[5].GetComponent<Image>();
			rect6.localScale = new Vector3(1f, 1f, 0f);
			rect6.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
			awardTweens.Add(DOTween.To(() => image.color, delegate(Color x)
			{
				image.color = x;
			}, Color.white, 0.1f).SetDelay(3f + starsDelay).SetEase(Ease.OutCubic));
			awardTweens.Add(DOTween.To(() => rect6.localScale, delegate(Vector3 x)
			{
				rect6.localScale = x;
			}, new Vector3(2f, 2f, 1f), 0.1f).SetDelay(3f + starsDelay).SetEase(Ease.OutCubic));
			awardTweens.Add(DOTween.To(() => rect6.anchoredPosition3D, delegate(Vector3 x)
			{
				// Shifts right, mirroring the leftward shift of slot 4.
				rect6.anchoredPosition3D = x;
			}, rect6.anchoredPosition3D + new Vector3(50f, 0f, 0f), 0.1f).SetDelay(3f + starsDelay).SetEase(Ease.OutCubic));
			awardTweens.Add(rect6.DOLocalRotate(Vector3.zero, 0.8f).SetDelay(3f + starsDelay).SetEase(Ease.OutCubic));
			awardTweens.Add(DOTween.To(() => rect6.localScale, delegate(Vector3 x)
			{
				rect6.localScale = x;
			}, Vector3.one, 0.7f).SetDelay(3.1f + starsDelay).SetEase(Ease.InExpo));
			awardTweens.Add(DOTween.To(() => rect6.anchoredPosition3D, delegate(Vector3 x)
			{
				rect6.anchoredPosition3D = x;
			}, rect6.anchoredPosition3D, 0.7f).SetDelay(3.1f + starsDelay).SetEase(Ease.InExpo));
		}

		protected override void OnDestroy()
		{
			// Killing the tweens stops their setters from writing to widgets and sounds after the
			// window is gone.
			tween1.Kill();
			tween2.Kill();
			for (int i = 0; i < awardTweens.Count; i++)
			{
				awardTweens[i].Kill();
			}
			base.OnDestroy();
		}

		protected override void OnChildMouseDown(PSYViewEventArgs e)
		{
			// Any button child closes the window by returning to the hangar.
			if (e.item == PSYItem.Button)
			{
				PSYGUI.Event(PSYEvent.QuitToHangar);
			}
		}
	}
}
