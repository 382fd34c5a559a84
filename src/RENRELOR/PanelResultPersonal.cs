/*
 * Shows the local player's post-battle results: ordinary and premium currency earned, personal
 * statistics, and an experience bar that fills level by level. OnSetup stores the battle result,
 * and Init fills the three scroll grids. Init then works out start and end levels from cumulative
 * experience thresholds and starts the bar only when experience was gained. AnimateLevelPart1 and
 * AnimateLevelPart2 chain through tween completion callbacks, one pair per level, with
 * animatingLevel counting finished levels. The Bar and BarDelta properties map tweened fractions
 * onto bar widgets, and OnDestroy kills every tween kept in tweens.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
	public class PanelResultPersonal : ARController
	{
		// In items:
		public ARController scrollL;
		public ARController scrollC;
		public ARController scrollR;
		public ARController btnAction;
		public ARController checker;
		public ARController bar;
		public RectTransform gridL;
		public RectTransform gridC;
		public RectTransform gridR;
		public ARSpriteSheetAnimation anim;

		[SoundMixerSelector(SoundMixer.UI)]
		public int soundShort = -1;
		[SoundMixerSelector(SoundMixer.UI)]
		public int soundLong1 = -1;
		[SoundMixerSelector(SoundMixer.UI)]
		public int soundLong2 = -1;

		#region Variables:

		// Private:
		private IUIPlayer me;
		private IUIBattleResult stat;

		private List<IUIPlayer> players = new List<IUIPlayer>();
		private int endLevel;
		private int startLevel;
		private int deltaLevel;
		/// <summary>
		/// Count of level passes already finished; Part1 uses it to pick chevrons and Part2 to pick
		/// which level span is being filled.
		/// </summary>
		private int animatingLevel;
		private int previousExp;
		/// <summary>
		/// Cumulative experience thresholds filled in Init: levels[i] is the sum of the level
		/// maxima for levels 0 through i.
		/// </summary>
		private int[] levels = new int[30];

		/// <summary>
		/// Stays true until the first Part2 tween starts, so the long sound plays once across all
		/// level passes.
		/// </summary>
		private bool startSound = true;

		private int gradientMax;
		private int barWidth;

		/// <summary>
		/// Every tween created here is kept so OnDestroy can kill it before its setters or
		/// callbacks reach a destroyed panel.
		/// </summary>
		private List<Tweener> tweens = new List<Tweener>();

		#endregion

		protected override void OnSetup(PSYParams param)
		{
			stat = param.Get<IUIBattleResult>(0);
			players = stat.Players;
			me = param.Get<IUIPlayer>(0);
		}

		protected override void Init()
		{
			view.SetAnimationValue(PSYAnimationEvent.Open, 1, new Vector4(Screen.width, 460, 0, 0));
			view.SetAnimationValue(PSYAnimationEvent.Open, 2, new Vector4(Screen.width, 6, 0, 0));
			view.SetAnimationValue(PSYAnimationEvent.Open, 3, new Vector4(Screen.width, 6, 0, 0));
			view.SetAnimationValue(PSYAnimationEvent.Open, 4, new Vector4(Screen.width, 0, 0, 0));
			view.SetAnimationValue(PSYAnimationEvent.Open, 5, new Vector4(-Screen.width, 0, 0, 0));

			barWidth = 1176;
			gradientMax = 392;

			if(StaticContainer.Profile.IsVip)
			{
				checker.SetPosition(new Vector3(550, -120, 0), false);
			}
			else if(StaticContainer.Get<IProfile>(StaticType.Profile).HangarTutorialCompleted)
			{
				btnAction.view.Open(false);
			}

			ItemBattleResult item = null;

			if(StaticContainer.Get<IProfile>(StaticType.Profile).IsVip)
			{
				scrollR.view.SetAnimationValue(PSYAnimationEvent.Open, 0, new Vector4(1, 0, 0, 0));
			}
			else
			{
				scrollC.view.SetAnimationValue(PSYAnimationEvent.Open, 0, new Vector4(1, 0, 0, 0));
			}

			if(stat != null)
			{
				for(int i = 0; i < stat.NormalValues.Count; i++)
				{
					item = (ItemBattleResult) scrollC.AddChild(PSYItem.BattleResult, gridC, string.Empty);
					item.view.SetWidget("Icon", ARGUETools.LoadSprite("Money", "Money_" + stat.NormalValues[i].Type), false);
					item.view.SetWidget("Text", "UI_" + stat.NormalValues[i].Type, false);
					item.view.SetWidget("Value", PSYTools.InsertSeparator(stat.NormalValues[i].Amount.ToString(), " "), false);
				}

				for(int i = 0; i < stat.PremiumValues.Count; i++)
				{
					item = (ItemBattleResult)scrollR.AddChild(PSYItem.BattleResult, gridR, string.Empty);
					item.view.SetWidget("Icon", ARGUETools.LoadSprite("Money", "Money_" + stat.PremiumValues[i].Type), false);
					item.view.SetWidget("Text", "UI_" + stat.PremiumValues[i].Type, false);
					item.view.SetWidget("Text", item.colors[2], false);
					item.view.SetWidget("Value", PSYTools.InsertSeparator(stat.PremiumValues[i].Amount.ToString(), " "), false);
					item.view.SetWidget("Background", item.colors[1], false);
				}
			}

			// The player flagged IsMe replaces the one passed to OnSetup; when none is flagged the
			// passed value is kept, and if that is null the experience bar is never set up.
			for(int i = 0; i < players.Count; i++)
			{
				if(players[i].IsMe)
				{
					me = players[i];
					break;
				}
			}

			if(me == null) return;

			for(int i = 0; i < me.StatisticItems.Count; i++)
			{
				item = (ItemBattleResult) scrollL.AddChild(PSYItem.BattleResult, gridL, string.Empty);
				{
					item.view.SetWidget("Text", "UI_Parameter_" + me.StatisticItems[i].Parameter, false);
					item.view.SetWidget("Value", PSYTools.InsertSeparator(me.StatisticItems[i].ValueInt.ToString(), " "), false);
					item.view.SetWidget("Icon", ARGUETools.LoadSprite("Stat", "Stat_" + me.StatisticItems[i].Parameter), false);
				}
			}

			previousExp = stat.PreviousExp;
			int totalNew = stat.CurrentExp - previousExp;

			int count = 0;
			for(int i = 0; i < 30; i++)
			{
				count += (int)StaticType.Profile.Instance<IProfile>().LevelCalculator.GetExpFromLevel(i).Max;
				levels[i] = count;
			}

			// One pass finds both indices: a level matches when the experience is at or above its
			// threshold and below the next one, and the last level takes anything above it. With
			// thresholds 100, 200, 300, 400, 500, previousExp 250 gives startLevel 1 and
			// CurrentExp 430 gives endLevel 3. The loop stops at endLevel, which is never earlier
			// than startLevel when experience did not fall. Experience below levels[0] matches
			// nothing, so the index stays 0.
			for(int i = 0; i < levels.Length; i++)
			{
				if(previousExp >= levels[i])
				{
					if(i == levels.Length - 1 || previousExp < levels[i + 1])
					{
						startLevel = i;
					}
				}
				if(stat.CurrentExp >= levels[i])
				{
					if(i == levels.Length - 1 || stat.CurrentExp < levels[i + 1])
					{
						endLevel = i;
						break;
					}
				}
			}

			// Number of level boundaries crossed; 2 in the example above, so three fill passes
			// run.
			deltaLevel = endLevel - startLevel;
			PSYDebug.Log(PSYDebug.Source.Temp, "EXP {0}->{1}; {2}->{3}", previousExp, stat.CurrentExp, startLevel, endLevel);

			int max = (int)(stat.Exp.Max - stat.Exp.Min);
			PSYDebug.Log(PSYDebug.Source.Temp, "OLD {0}", (int)(stat.Exp.Current - stat.Exp.Min) + "/" + max); // old values before game session

			// Time and delay of 0 make the first pass jump the bar straight to the old progress.
			if(totalNew > 0)
			{
				AnimateLevelPart1(0, 0);
			}
		}

		#region "TWEEN PART":

		/// <summary>
		/// Sets chevrons for the level being animated and the next one, replays the level-up
		/// animation after the first pass, and tweens Bar, BarDelta and the thumb to a start
		/// fraction. On the first pass that fraction is the old progress within startLevel, e.g.
		/// (250 - 200) / (300 - 200) = 0.5; after a level-up it is 0, so the bar restarts empty.
		/// </summary>
		private void AnimateLevelPart1(float time, float delay)
		{
			bar.view.EnableWidget("Animated", true);
			anim.enabled = true;
			bar.view.PlayAnimation(PSYAnimationEvent.Custom3); // "AnimationBarStart"
			bar.view.SetWidget("Icon1", ARGUETools.LoadSprite("Chevron_" + (startLevel + 1 + animatingLevel), true), false); // current level chevron
			bar.view.SetWidget("Icon2", ARGUETools.LoadSprite("Chevron_" + (startLevel + 2 + animatingLevel), true), false); // next level chevron
			if(animatingLevel != 0) bar.view.PlayAnimation(PSYAnimationEvent.Custom1); // "BarLevelUP"

			// animation:
			PSYDebug.Log(PSYDebug.Source.Temp, "{0} {1}", levels[startLevel], levels[startLevel + 1]);
			float to = animatingLevel != 0 ? 0 : ((float)(previousExp - levels[startLevel]) / (float)(levels[startLevel + 1] - levels[startLevel]));
			tweens.Add(
				DOTween.To(() => this.Bar, x => this.Bar = x, to, time)
					.SetEase(Ease.OutCubic)
					.SetDelay(delay));
			// Only this tween chains to Part2, with a 1 second pause after the first pass and none
			// after a level-up; Bar keeps the start fraction while BarDelta grows past it.
			tweens.Add(
				DOTween.To(() => this.BarDelta, x => this.BarDelta = x, to, time)
					.SetEase(Ease.OutCubic)
					.SetDelay(delay)
					.OnComplete(() => AnimateLevelPart2(animatingLevel != 0 ? 0 : 1)));
			tweens.Add(
				DOTween.To(() => bar.view.GetWidget("Thumb").Rect.anchorMin, x => bar.view.GetWidget("Thumb").Rect.anchorMin = x, new Vector2(to, 0), time)
					.SetEase(Ease.OutCubic)
					.SetDelay(delay));
			tweens.Add(
				DOTween.To(() => bar.view.GetWidget("Thumb").Rect.anchorMax, x => bar.view.GetWidget("Thumb").Rect.anchorMax = x, new Vector2(to, 1), time)
					.SetEase(Ease.OutCubic)
					.SetDelay(delay));
		}

		/// <summary>
		/// Fills toward 1 while more levels remain, or on the last level toward CurrentExp's share
		/// of that level, e.g. (430 - 400) / (500 - 400) = 0.3.
		/// </summary>
		private void AnimateLevelPart2(float delay)
		{
			float to = animatingLevel >= deltaLevel ? ((float)(stat.CurrentExp - levels[startLevel + animatingLevel]) / (float)(levels[startLevel + animatingLevel + 1] - levels[startLevel + animatingLevel])) : 1;
			// Duration scales with the distance left, so a full bar takes 2.2 seconds and going
			// from 0.5 to 1 takes 1.1 seconds.
			float time = 2.2f * (to - BarDelta); // animation speed fix
			tweens.Add(
				DOTween.To(() => this.BarDelta, x => this.BarDelta = x, to, time)
					.SetEase(Ease.Linear)
					.SetDelay(delay)
					.OnComplete(() =>
						{
							// A new Part1 pass runs while the counter is at most deltaLevel;
							// otherwise the end animation plays, and OnViewAnimationCompleted
							// hides the overlays when it finishes.
							animatingLevel++;

							if(animatingLevel <= deltaLevel)
							{
								if(sound != -1) PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(soundShort));
								AnimateLevelPart1(0, 0);
							}
							else
							{
								bar.view.PlayAnimation(PSYAnimationEvent.Custom2); // "AnimationBarEnd"
							}
						})
					.OnStart(() =>
						{
							if(soundLong1 != -1 && startSound)
							{
								PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(soundLong1));
								startSound = false;
							}
						}));
			tweens.Add(
				DOTween.To(() => bar.view.GetWidget("Thumb").Rect.anchorMin, x => bar.view.GetWidget("Thumb").Rect.anchorMin = x, new Vector2(to, 0), time)
					.SetEase(Ease.Linear)
					.SetDelay(delay));
			tweens.Add(
				DOTween.To(() => bar.view.GetWidget("Thumb").Rect.anchorMax, x => bar.view.GetWidget("Thumb").Rect.anchorMax = x, new Vector2(to, 1), time)
					.SetEase(Ease.Linear)
					.SetDelay(delay));
		}

		/// <summary>
		/// Only reacts when the bar's Custom2 end animation finishes, which follows the last Part2
		/// pass.
		/// </summary>
		protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
		{
			if(cont.view == bar.view && e == PSYAnimationEvent.Custom2)
			{
				anim.enabled = false;
				bar.view.EnableWidget("Animated", false);
				bar.view.EnableWidget("Gradient", false);
			}
		}

		/// <summary>
		/// Tweened only in Part1, so it holds the fraction that BarDelta's gradient width is
		/// measured from.
		/// </summary>
		private float Bar
		{
			get
			{
				return bar.view.GetWidget("Bar").fill;
			}
			set
			{
				bar.view.SetWidget("Bar", value, false);
			}
		}

		/// <summary>
		/// Setting BarDelta moves the gradient and animated overlays to the same fraction and sizes
		/// the gradient from the gap to Bar. For example, 0.9 over a Bar of 0.5 gives (0.4 / 3) *
		/// 1176, about 157 units wide.
		/// </summary>
		private float BarDelta
		{
			get
			{
				return bar.view.GetWidget("BarDelta").fill;
			}
			set
			{
				bar.view.GetWidget("Gradient").Rect.anchorMin = new Vector2(value, 0.5f);
				bar.view.GetWidget("Gradient").Rect.anchorMax = new Vector2(value, 0.5f);
				bar.view.GetWidget("Animated").Rect.anchorMin = new Vector2(value, 0);
				bar.view.GetWidget("Animated").Rect.anchorMax = new Vector2(value, 1);
				bar.view.GetWidget("Gradient").SetSize(new Vector2(Mathf.Min(gradientMax, ((value - bar.view.GetWidget("Bar").fill) / 3)) * barWidth, 44), false);
				bar.view.SetWidget("BarDelta", value, false);
				bar.view.SetWidget("Text", string.Empty, false);
			}
		}

		protected override void OnDestroy()
		{
			for(int i = 0; i < tweens.Count; i++)
			{
				tweens[i].Kill();
			}

			base.OnDestroy();
		}
		#endregion
	}
}
