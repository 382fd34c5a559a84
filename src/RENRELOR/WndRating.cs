/*
 * Builds a leaderboard screen with area and period tabs, a three-entry podium, a separate entry
 * for the player and a scrolling list of rows. Init reads the player's place and shift for each
 * area, picks the first area where a gain qualifies and opens the list at once. UpdateUI and
 * UpdateList rebuild the screen whenever a tab changes. When the list's open animation completes,
 * Animate starts a one-time sequence: the player's row is shown at its previous place, scrolled
 * to, and slid past the rows in between while UpdatePlace renumbers them. The Custom2 completion
 * handler then reorders items.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
	public class WndRating : ARController
	{
		/// <summary>
		/// Played one second after the move sequence starts; unlike sound2 and sound3 it is passed
		/// on without a -1 check.
		/// </summary>
		[SoundMixerSelector(SoundMixer.UI)]
		public int sound1 = -1;

		/// <summary>
		/// Requested each time the moving row passes another row; -1 disables it.
		/// </summary>
		[SoundMixerSelector(SoundMixer.UI)]
		public int sound2 = -1;

		/// <summary>
		/// Requested when the moving row lands; -1 disables it.
		/// </summary>
		[SoundMixerSelector(SoundMixer.UI)]
		public int sound3 = -1;
		public int spacing;
		/// <summary>
		/// Vertical spacing of list rows, and the divisor ScrollTo uses to count how many rows fit
		/// on screen.
		/// </summary>
		public int itemSize = 110;
		/// <summary>
		/// Duration in seconds of both the row slide and the scroll that follows it.
		/// </summary>
		public float animationTime = 4f;
		public Transform content;
		public PanelTitle tabs1;
		public PanelTitle tabs2;
		public ARController top;
		public ARController list;
		public ARController btnMore;
		public ARController scrollBar;
		public ARController awardLine;
		public ARController scrollC;

		public Color placeGain = Color.white;
		public Color placeLose = Color.white;
		/// <summary>
		/// UpdateUI uses indexes 0 to 2 as the podium entries and index 3 as the player's own
		/// entry.
		/// </summary>
		public List<ARController> places = new List<ARController>();
		public List<ARController> placesInList = new List<ARController>();

		/// <summary>
		/// List indexes where the moving row starts and where it ends, stored by Animate for the
		/// tween callbacks.
		/// </summary>
		private int from;
		private int to;
		/// <summary>
		/// Set by Clear so that the next successful UpdateUI replays Custom2 once.
		/// </summary>
		private bool cleared;
		/// <summary>
		/// Guards Animate so the sequence runs at most once per window instance.
		/// </summary>
		private bool animated;
		/// <summary>
		/// True only when Init found an area with a qualifying gain.
		/// </summary>
		private bool doAnimate;

		/// <summary>
		/// x is the previous place (current place plus shift) and y is the current place; a place
		/// of 5 with a shift of 3 gives (8, 5).
		/// </summary>
		private Vector2 animatePlaces = Vector2.zero;
		/// <summary>
		/// List indexes matching animatePlaces: x is where the previous place sits and y is where
		/// the current place sits.
		/// </summary>
		private Vector2 animateIndexes = Vector2.zero;

		List<ARController> items = new List<ARController>();
		/// <summary>
		/// Rows the moving row still has to pass; UpdatePlace removes each one as it is crossed.
		/// </summary>
		List<ARController> through = new List<ARController>();
		/// <summary>
		/// Every tween started here, so UpdateList and OnDestroy can kill them.
		/// </summary>
		List<Tweener> tweens = new List<Tweener>();

		Tweener currentTween;
		ScrollRect sr;

		IUIRatings ratings;

		RatingArea currentTab1;
		RatingPeriod currentTab2 = RatingPeriod.Week;

		RequestScoresType type;

		protected override void OnSetup(PSYParams param)
		{
			// ButtonBack is the only reader: with EndBattle, back always leaves for the hangar.
			type = param.Get<RequestScoresType>(0);
		}

		/// <summary>
		/// Scans each RatingArea in enum order and records its place and shift, or -1 and 0 when
		/// the area has no place. The first area with a positive shift whose criteria hold becomes
		/// the tab to open and animate.
		/// </summary>
		protected override void Init()
		{
			int reqTab = -1;
			sr = scrollC.GetComponent<ScrollRect>();

			IUIRatingsPlaces places = StaticContainer.Statistics.GetRatingsPlaces();

			List<int> notfound = new List<int>();
			List<int> position = new List<int>();
			List<int> shifts = new List<int>();

			for (int i = 0; i < PSYTools.EnumSize(typeof(RatingArea)); i++)
			{
				int place = 0;
				if (places.Places.TryGetValue((RatingArea)i, out place))
				{
					int shift = places.Shifts[(RatingArea)i];
					position.Add(place);
					shifts.Add(shift);

					if (reqTab == -1 && shift > 0)
					{
						int other = 0;
						bool criteria = false;

						switch ((RatingArea)i)
						{
							case RatingArea.World:
								// World qualifies only if the player is also within the top 10 of
								// Country and the top 3 of Region. Country needs the top 3 of
								// Region, and Region needs nothing more. With Country at 12, a
								// World gain is skipped.
								criteria = places.Places.TryGetValue(RatingArea.Country, out other) && other < 11 && places.Places.TryGetValue(RatingArea.Region, out other) && other < 4;
								break;
							case RatingArea.Country:
								criteria = places.Places.TryGetValue(RatingArea.Region, out other) && other < 4;
								break;
							case RatingArea.Region:
								criteria = true;
								break;
						}

						if (!criteria)
						{
							continue;
						}

						currentTab1 = (RatingArea)i;
						reqTab = i;

						doAnimate = true;
						// position and shifts get one entry per index, so position[i] is this
						// area's place; adding the positive shift gives the lower place held
						// before the rise.
						animatePlaces = new Vector2(position[i] + shifts[i], position[i]);
						PSYDebug.Log(PSYDebug.Source.Temp, "animatePlaces {0}", animatePlaces);
					}
				}
				else
				{
					position.Add(-1);
					shifts.Add(0);
					notfound.Add(i);
				}
			}

			// Areas without a place are passed as notfound; the selected tab is the qualifying
			// area, or index 0 if none qualified.
			tabs1.Set(PSYParams.New(typeof(RatingArea), "RatingArea", notfound, reqTab != -1 ? reqTab : 0));
			tabs1.Setup(PSYParams.New(position, shifts));

			tabs2.Set(PSYParams.New(typeof(RatingPeriod), "RatingPeriod"));

			UpdateUI();

			if (!ARGUEManager.IsGamepad)
			{
				// Zero scale hides the gamepad frame when no gamepad is in use.
				scrollBar.view.GetWidget("JoyFrame").SetScale(Vector2.zero);
			}

			// The list's open animation completing is what triggers Animate, through
			// OnViewAnimationCompleted.
			if (reqTab != -1)
			{
				ShowList();
			}
		}

		public override void PSYEventHandler(PSYEvent e, PSYParams param)
		{
			switch (e)
			{
				case PSYEvent.BackNavigation:
					ButtonBack();
					break;
			}
		}

		#region MAIN BUTTONS
		protected override void OnChildClick(PSYViewEventArgs e)
		{
			switch (e.item)
			{
				case PSYItem.Button:
				{
					// Index 55 expands the list and disables its own button; index 100 acts as
					// back.
					switch (e.index)
					{
						case 55:
							btnMore.view.Disable(false);
							ShowList();
							break;

						case 100:
							ButtonBack();
							break;
					}
					break;
				}
				case PSYItem.TabRating:
				{
					// Both tab panels report TabRating, so the parent PanelTitle tells area tabs
					// apart from period tabs.
					if (e.controller.transform.parent.GetComponent<PanelTitle>() == tabs1)
					{
						ChangeTab1(e.index);
					}
					else
					{
						ChangeTab2(e.index);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Opens the list and award line and lets the list and its scrollbar take input; ButtonBack
		/// undoes these steps.
		/// </summary>
		void ShowList()
		{
			if (sound != -1)
			{
				PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(sound));
			}
			view.ShowWidget("Background2", false);
			list.view.Open(false);
			list.view.Enable(false);
			awardLine.view.Open(false);
			list.GetComponent<CanvasGroup>().blocksRaycasts = true;
			scrollC.GetComponent<ScrollRect>().verticalScrollbar.interactable = true;
		}

		void ButtonBack()
		{
			// Collapses an open list back to the podium view, except after a battle, where back
			// always leaves for the hangar.
			if (type != RequestScoresType.EndBattle && list.view.isEnabled && list.view.isOpened)
			{
				list.view.Disable(false);
				view.PlayAnimation(PSYAnimationEvent.Custom5);
				scrollC.GetComponent<ScrollRect>().verticalScrollbar.interactable = false;
				btnMore.view.Enable(false);
				awardLine.view.Close(false);
			}
			else
			{
				ARGUEManager.Layout(ARPage.Hangar, null);
			}
		}
		#endregion

		#region TABS
		void ChangeTab1(int index)
		{
			currentTab1 = (RatingArea)index;
			UpdateUI();
			// Forces a layout pass so the new content size is known before the horizontal scroll
			// is clamped back into range.
			Canvas.ForceUpdateCanvases();
			sr.horizontalNormalizedPosition = Mathf.Clamp(sr.horizontalNormalizedPosition, 0, 1);
		}

		void ChangeTab2(int index)
		{
			currentTab2 = (RatingPeriod)index;
			UpdateUI();
		}

		/// <summary>
		/// Fetches ratings for the current area and period, then rebuilds the list, header, podium
		/// and player entry; null ratings clear the screen instead.
		/// </summary>
		void UpdateUI()
		{
			ratings = StaticContainer.Statistics.GetRatings(currentTab1, currentTab2);

			if (ratings == null)
			{
				PSYDebug.Log(PSYDebug.Source.Temp, "{0} + {1} RATINGS IS NULL", currentTab1, currentTab2);
				Clear();
				return;
			}

			if (cleared)
			{
				view.PlayAnimation(PSYAnimationEvent.Custom2);
				cleared = false;
			}

			PSYDebug.Log(PSYDebug.Source.Temp, "RATINGS: {0} {1} {2} {3}", currentTab1, currentTab2, ratings.Name, ratings.List.Count);

			UpdateList();

			top.view.SetWidget("Tab", ratings.Name.ToUpper());
			top.view.SetWidget("Time", PSYTools.GetTimeString(ratings.Duration));

			// Each header award is written only when that rank exists and has an award; otherwise
			// the header widget is left untouched.
			if (ratings.List.Count > 0 && ratings.List[0].Award != null)
			{
				top.view.SetWidget("Money1", ARGUETools.LoadSprite("Money", "Money_" + ratings.List[0].Award.Type));
				top.view.SetWidget("Award1_Value", ratings.List[0].Award.Amount);
			}

			if (ratings.List.Count > 1 && ratings.List[1].Award != null)
			{
				top.view.SetWidget("Money2", ARGUETools.LoadSprite("Money", "Money_" + ratings.List[1].Award.Type));
				top.view.SetWidget("Award2_Value", ratings.List[1].Award.Amount);
			}

			if (ratings.List.Count > 2 && ratings.List[2].Award != null)
			{
				top.view.SetWidget("Money3", ARGUETools.LoadSprite("Money", "Money_" + ratings.List[2].Award.Type));
				top.view.SetWidget("Award3_Value", ratings.List[2].Award.Amount);
			}

			int i;
			// Wreaths and podium entries follow the number of ranked entries, up to three.
			for (i = 0; i < 3; i++)
			{
				view.EnableWidget("Wreath" + (i + 1), ratings.List.Count > i);

				if (ratings.List.Count <= i)
				{
					places[i].view.Disable(false);
					continue;
				}

				SetupPlace(places[i], ratings.List[i]);
				places[i].view.Enable();
			}

			IUIRating me = ratings.Me;

			if (me == null)
			{
				view.PlayAnimation(PSYAnimationEvent.Custom3);
				places[3].view.Disable(false);
				return;
			}
			else
			{
				view.PlayAnimation(PSYAnimationEvent.Custom4);	
			}

			// The player's entry is 180 units tall with an award and 120 without one.
			places[3].Rect.sizeDelta = new Vector2(560, me.Award != null ? 180 : 120);

			// Places 1 to 3 already appear on the podium, so the separate entry shows only from
			// fourth place down.
			if (me.Place > 3)
			{
				SetupPlace(places[3], me);
				places[3].view.Enable();
			}
			else
			{
				places[3].view.Disable(false);
			}
		}

		/// <summary>
		/// Plays Custom2 and fills the icon and amount when the entry has an award, and plays
		/// Custom1 otherwise; the place number is written only for the player's own entry.
		/// </summary>
		void SetupPlace(ARController cont, IUIRating content)
		{
			cont.view.SetWidget("Portrait", content.Sprite);
			cont.view.SetWidget("Text", content.Name);
			cont.view.SetWidget("Exp_Value", ARGUETools.CurrencyFormat(content.Score));
			cont.view.SetWidget("Flag", ARGUETools.LoadSprite(content.Country + "@1x"));

			if (content.Award != null)
			{
				cont.view.PlayAnimation(PSYAnimationEvent.Custom2);
				cont.view.SetWidget("Money", ARGUETools.LoadSprite("Money", "Money_" + content.Award.Type));
				cont.view.SetWidget("Award_Value", content.Award.Amount);
			}
			else
			{
				cont.view.PlayAnimation(PSYAnimationEvent.Custom1);
			}

			if (content.Me)
			{
				cont.view.SetWidget("Place", content.Place);
			}
		}

		void SetupPlaceInList(ARController cont, IUIRating content)
		{
			if (content.Award != null)
			{
				cont.view.Enable();
				cont.view.SetWidget("Icon", ARGUETools.LoadSprite("Money", "Money_" + content.Award.Type));
				cont.view.SetWidget("Value", content.Award.Amount);
			}
			else
			{
				cont.view.Disable(false);
			}
		}

		void Clear()
		{
			top.view.SetWidget("Tab", string.Empty);

			foreach (var item in places)
			{
				// cleared is set inside the loop, so it stays false when places is empty.
				cleared = true;
				item.view.Disable(false);
			}

			view.PlayAnimation(PSYAnimationEvent.Custom1);
		}
		#endregion

		#region LIST NAD ANIMATIONS
		/// <summary>
		/// Kills running tweens and rows, then builds one row per rating from a copy of
		/// ratings.List. The copy lets the player's entry be reordered while UpdatePlace and the
		/// Custom2 handler still index the unchanged source.
		/// </summary>
		void UpdateList()
		{
			int i;
			for (i = 0; i < tweens.Count; i++)
			{
				tweens[i].Kill(false);
			}

			for (i = 0; i < items.Count; i++)
			{
				items[i].view.Kill();
			}

			items.Clear();

			ARController cont = null;
			IUIRating content = null;

			List<IUIRating> tmp = new List<IUIRating>();
			tmp.AddRange(ratings.List);

			bool animate = doAnimate && !animated;
			bool animatePlaceFound = false;

			// Finds the previous and current places in the list; if the previous place is absent,
			// x falls back to the last index.
			for (i = 0; i < tmp.Count; i++)
			{
				if (tmp[i].Place == animatePlaces.x)
				{
					animatePlaceFound = true;
					animateIndexes = new Vector2(i, animateIndexes.y);
				}
				else if (tmp[i].Place == animatePlaces.y)
				{
					animateIndexes = new Vector2(animateIndexes.x, i);
				}
			}

			if (!animatePlaceFound)
			{
				animateIndexes = new Vector2(tmp.Count - 1, animateIndexes.y);
			}

			// On the first build after a qualifying gain, the player's entry moves from index y to
			// index x. With places 1 to 10 and animatePlaces (8, 5), animateIndexes is (7, 4), and
			// indexes 4 to 6 now hold places 6 to 8.
			if (animate)
			{
				PSYDebug.Error(PSYDebug.Source.Temp, "Animating from index {0} to index {1}", animateIndexes.x, animateIndexes.y);
				IUIRating res = tmp[(int)animateIndexes.y];
				tmp.RemoveAt((int)animateIndexes.y);
				tmp.Insert((int)animateIndexes.x, res);
			}

			for (int j = 0; j < tmp.Count; j++)
			{
				content = tmp[j];

				cont = (ARController)scrollC.AddChild(PSYItem.Rating, this.content, string.Empty);
				// Rows are stacked itemSize apart below a 40-unit top margin.
				cont.Rect.anchoredPosition = new Vector3(0, -40 - itemSize * j);
				cont.view.index = j;

				PSYDebug.Log(PSYDebug.Source.Temp, "{0}", content.Name);

				cont.view.SetWidget("Name", content.Name);

				// In that example, rows 4 to 6 show places 5 to 7 and the player's row shows 8, so
				// the list starts with the standings before the rise.
				if (animate && j >= animateIndexes.y && j < animateIndexes.x )
				{
					cont.view.SetWidget("Place", content.Place - 1);
				}
				else if (animate && j == animateIndexes.x)
				{
					cont.view.SetWidget("Place", (object)animatePlaces.x);
				}
				else
				{
					cont.view.SetWidget("Place", content.Place);
				}

				if (content.Award != null)
				{
					cont.view.SetWidget("AwardValue", ARGUETools.CurrencyFormat(content.Award.Amount));
					cont.view.SetWidget("AwardIcon", ARGUETools.GetPriceIcon(content.Award.Type));
				}

				cont.view.SetWidget("ScoreValue", ARGUETools.CurrencyFormat(content.Score));
				cont.view.SetWidget("Flag", ARGUETools.LoadSprite(content.Country + "@1x"));
				cont.view.SetWidget("Chevron", ARGUETools.LoadSprite("Chevron_Small_" + content.Chevron));

				if (content.Me)
				{
					cont.view.SetWidget("Name", new Color(1.0f, 0.92156863f, 0.015686275f, 1));
					cont.view.EnableWidget("FrameActive", true);
					cont.view.ShowWidget("FrameActive", false);
				}

				items.Add(cont);

				// The first three rows also fill the award badges.
				if (j < 3)
				{
					SetupPlaceInList(placesInList[j], tmp[j]);
				}
			}

			this.content.GetComponent<RectTransform>().sizeDelta = new Vector2(this.content.GetComponent<RectTransform>().sizeDelta.x, tmp.Count * 80 + 60);
		}

		/// <summary>
		/// Runs once. Without a qualifying gain it only scrolls to index x. Otherwise it raises the
		/// row at from, colours its change green for a rise and red for a fall, queues the rows in
		/// between, scrolls to from and plays Custom1, whose completion continues the sequence.
		/// </summary>
		void Animate(int from, int to)
		{
			if (animated)
			{
				return;
			}

			animated = true;

			if (!doAnimate)
			{
				tweens.Add(
					DOTween.To(() => sr.verticalNormalizedPosition, x => sr.verticalNormalizedPosition = x, ScrollTo((int)animateIndexes.x), 1.0f).SetEase(Ease.InOutCubic)
				);
				return;
			}

			PSYDebug.Log(PSYDebug.Source.Temp, "ANIMATE {0}->{1}", from, to);
			items[from].view.EnableWidget("FrameActive", true);
			items[from].transform.SetAsLastSibling();
			items[from].view.SetWidget("Change", to <= from ? Color.green : Color.red);

			for (int i = 0; i < Mathf.Abs(from - to); i++)
			{
				// A rise from 7 to 4 queues items 4, 5 and 6; a fall queues to, to-1 and so on
				// down to from+1.
				through.Add(to <= from ? items[to + i] : items[to - i]);
			}

			this.from = from;
			this.to = to;

			items[from].view.PlayAnimation(PSYAnimationEvent.Custom1);

			tweens.Add(
				DOTween.To(() => sr.verticalNormalizedPosition, x => sr.verticalNormalizedPosition = x, ScrollTo(from), 1.0f).SetEase(Ease.InOutCubic)
			);

			DelayedFunction(1.0f, () =>
			{
				ARGUETools.PlaySound(sound1);
			});
		}

		/// <summary>
		/// Turns a row index into a verticalNormalizedPosition, where 1 is the top. Targets within
		/// edges/2 of either end pin to that end, and targets between map linearly. With a screen
		/// height of 1080, a scroll area of 400 and itemSize 110, edges is 13; target 20 of 50 rows
		/// gives back (20-6.5)/37 ≈ 0.365, which returns 0.635.
		/// </summary>
		float ScrollTo(int target)
		{
			float height = Screen.height;
			float top = scrollC.Rect.sizeDelta.y;
			int edges = (int)(height + top) / itemSize;

			PSYDebug.Log(PSYDebug.Source.Temp, "edges {0}", edges);

			float back = 0;

			if (target >= items.Count - edges / 2)
			{
				back = 1.0f;
			}
			else if (target < items.Count - edges / 2 && target > edges / 2)
			{
				back = (target - edges / 2.0f) / (items.Count - edges);
			}

			PSYDebug.Log(PSYDebug.Source.Temp, "ScrollTo {0}", 1 - back);

			return 1 - back;
		}

		protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
		{
			// The list's open animation completing starts Animate with the stored indexes.
			if (ReferenceEquals(cont.view, list.view) && e == PSYAnimationEvent.Custom1)
			{
				Animate((int)animateIndexes.x, (int)animateIndexes.y);
			}

			if (cont.view.item != PSYItem.Rating)
			{
				return;
			}

			switch (e)
			{
				// When the moving row's Custom1 completes, it slides to the destination row's
				// position while the view scrolls along. UpdatePlace checks for crossed rows every
				// frame, and Custom2 plays on landing.
				case PSYAnimationEvent.Custom1:
					tweens.Add(
						DOTween.To(() => sr.verticalNormalizedPosition, x => sr.verticalNormalizedPosition = x, ScrollTo(to), animationTime).SetEase(Ease.InOutCubic)
					);

					tweens.Add(DOTween.To(() => cont.Rect.anchoredPosition, x => cont.Rect.anchoredPosition = x, items[to].Rect.anchoredPosition, animationTime).SetEase(Ease.InOutCubic).OnUpdate(UpdatePlace).OnComplete(() =>
					{
						if (sound3 != -1)
						{
							PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(sound3));
						}
						cont.view.PlayAnimation(PSYAnimationEvent.Custom2);
					}));
					break;

				// Shifts the rows between from and to by one so that items matches screen order
				// again; with from 7 and to 4, items 4 to 6 move to 5 to 7 and the moved row lands
				// at 4.
				case PSYAnimationEvent.Custom2:
					ARController moved = items[from];

					if (to > from)
					{
						for (int i = from; i < to; i++)
						{
							items[i] = items[i + 1];
						}
					}
					else
					{
						for (int i = from - to - 1; i >= 0; i--)
						{
							items[to + i + 1] = items[to + i];
						}
					}

					items[to] = moved;
					items[to].transform.SetSiblingIndex(to);
					items[from].view.EnableWidget("FrameActive", ratings.List[from].Me);
					break;
			}
		}

		/// <summary>
		/// Runs on every frame of the slide and handles at most one row per frame. When the moving
		/// row comes within 20 units of a queued row, it takes that row's place and change; the
		/// passed row is renumbered by one and slid 80 units.
		/// </summary>
		void UpdatePlace()
		{
			for (int i = 0; i < through.Count; i++)
			{
				if (to > from)
				{
					Vector2 pos = items[from].Rect.anchoredPosition;

					if (pos.y <= through[i].Rect.anchoredPosition.y + 20)
					{
						items[from].view.PlayAnimation(PSYAnimationEvent.Custom3);
						items[from].view.SetWidget("Place", ratings.List[to - i].Place);
						items[from].view.SetWidget("Change", ratings.List[to - i].Place - ratings.List[from].Place);

						through[i].view.SetWidget("Place", ratings.List[to - i].Place - 1);
						through.RemoveAt(i);
						MoveLine(to - i);

						if (sound2 != -1)
						{
							PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(sound2));
						}

						break;
					}
				}

				if (to < from)
				{
					Vector2 pos = items[from].Rect.anchoredPosition;

					if (pos.y >= through[i].Rect.anchoredPosition.y - 20)
					{
						items[from].view.PlayAnimation(PSYAnimationEvent.Custom3);
						// ratings.List keeps the original order, so to+i gives the passed row's
						// real place; in the rise from 8 to 5, passing item 6 shows place 7,
						// change +1, and renumbers that row to 8.
						items[from].view.SetWidget("Place", ratings.List[to + i].Place);
						PSYDebug.Log(PSYDebug.Source.Temp, "{0} {1} == {2} {3}", i, to + i, animatePlaces.x, ratings.List[to + i].Place);
						items[from].view.SetWidget("Change", "+" + (animatePlaces.x - ratings.List[to + i].Place).ToString());

						through[i].view.SetWidget("Place", ratings.List[to + i].Place + 1);
						through.RemoveAt(i);
						MoveLine(to + i);

						if (sound2 != -1)
						{
							PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(sound2));
						}

						break;
					}
				}
			}
		}

		/// <summary>
		/// Slides a passed row 80 units, down for a rise and up for a fall, over 2 seconds divided
		/// by the number of rows crossed.
		/// </summary>
		void MoveLine(int i)
		{
			tweens.Add(DOTween.To(() => items[i].Rect.anchoredPosition, x => items[i].Rect.anchoredPosition = x, items[i].Rect.anchoredPosition + new Vector2(0, to <= from ? -80 : 80), 2f / Mathf.Abs(from - to)).SetEase(Ease.Linear));
		}
		#endregion

		void Update()
		{
		}

		protected override void OnDestroy()
		{
			// Tweens are killed before the base cleanup so none keeps driving destroyed rows.
			for (int i = 0; i < tweens.Count; i++)
			{
				tweens[i].Kill(false);
			}

			base.OnDestroy();
		}
	}
}
