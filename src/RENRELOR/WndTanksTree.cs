/*
 * Builds a horizontally scrolling tree of vehicles for the selected country tab, with one column
 * per level, a rank label above each column and animated connector wires from each unit to the
 * units it unlocks. UpdateUI tears down the previous items, wires and rank labels, groups the
 * visible units by level, then starts a coroutine that adds the items one by one, sizes the scroll
 * content and calls BuildWires once every item exists. Selecting an item fills the side parameter
 * panel and its action button through UnitClicked and UpdateButton, and narrows the tree
 * containers' anchors to sizeCoeff to make room for the panel; CloseParam widens them back. Unit
 * and module purchase events refresh the affected items and the panel, and the eye toggle on an
 * item switches a preview mode that disables the tree.
 */
namespace RENRELOR {
	using DG.Tweening;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.UI;

	public class WndTanksTree : ARController
	{
		//	Consts
		public		int					spacing				/**/	=	20;
		/// <summary>
		/// Length trimmed from wires so they stop short of item edges: twice for straight wires,
		/// once per leg of two-leg wires.
		/// </summary>
		public		int					wireOffset			/**/	=	4;
		/// <summary>
		/// Base grow time of a wire; horizontal legs scale it by the level difference they span.
		/// </summary>
		public		float				wireAnimationTime	/**/	=	0.5f;
		/// <summary>
		/// Base delay before wires start growing; BuildWires adds 0.2 s per level of the source
		/// unit.
		/// </summary>
		public		float				wireDelay			/**/	=	0.6f;
		/// <summary>
		/// Tint for wires that lead to a locked unit, also reapplied when a purchase update reports
		/// a Locked status.
		/// </summary>
		public		Color				lockedColor			/**/	=	new Color(0.09411765f, 0.45490196f, 0.46666667f, 1f);
		public		Sprite				greenButtonBgr;
		public		Sprite				orangeButtonBgr;
		public		Transform			ranksParent;
		public		GameObject			wireSimple;
		public		GameObject			wireArrow;
		public		GameObject			rankPrefab;
		public		PanelTitle			title;
		public		ScrollRect			tanksScrollRect;
		public		ScrollRect			ranksScrollRect;
		public		ARController		itemsParent;
		public		ARController		ranksContent;
		public		ARController		vipButton;
		public		ARController		vipInfo;
		public		ARController		infoButton;
		public		ARController		wiresParent;
		public		ARController		ranksCont;
		public		ARController		tanksCont;
		/// <summary>
		/// Size of one tree item; all item, rank, wire and content positions are derived from it
		/// together with spacing.
		/// </summary>
		public		Vector2				itemSize			/**/	=	new Vector2(320, 200);
		public		PanelParameters		param;

		//	Vars
		private		int					currentTab;
		/// <summary>
		/// True only until the first fill finishes; it selects the longer item open delay (0.9 s
		/// instead of 0.3 s) and the full wire delay (later builds start 0.7 s sooner).
		/// </summary>
		private		bool				firstUpdate	= true;
		/// <summary>
		/// While set, UpdateUI does not reopen the ranks container.
		/// </summary>
		private		bool				isPreviewMode;
		/// <summary>
		/// Latest tweens that move the anchorMax of the tanks and ranks containers when the panel
		/// opens or closes.
		/// </summary>
		private		Tweener				scrollTween1;
		private		Tweener				scrollTween2;
		private		ItemTankTree		currentItem;
		private		IUIUnit				currentUnit;
		/// <summary>
		/// Every tween started by BuildWires; killed in UpdateUI before the wires are replaced, and
		/// in OnDestroy.
		/// </summary>
		private		List<Tweener>		wireTweens	=	new List<Tweener>();
		/// <summary>
		/// Wires of the current tree; UpdateUI moves them into wiresOld, and those are destroyed
		/// only once the wires parent finishes its Custom1 animation.
		/// </summary>
		private		List<GameObject>	wires		=	new List<GameObject>();
		private		List<GameObject>	wiresOld	=	new List<GameObject>();
		/// <summary>
		/// Items in creation order; BuildWires searches this list for each unlock target, so it
		/// must be complete first.
		/// </summary>
		private		List<ItemTankTree>	items		=	new List<ItemTankTree>();
		private		List<GameObject>	ranks		=	new List<GameObject>();
		/// <summary>
		/// Running fill coroutine, stopped when UpdateUI restarts so two fills never add items at
		/// once.
		/// </summary>
		private		Coroutine			addChildrenRoutine;
		/// <summary>
		/// Set by the eye toggle just before it clicks an item, so that one UnitClicked call skips
		/// opening the panel; UnitClicked clears it.
		/// </summary>
		private		bool				byEye;

		/// <summary>
		/// Visible units grouped by Level; the SortedList keeps levels ascending, so columns are
		/// laid out left to right.
		/// </summary>
		private	SortedList<int, List<IUIUnit>>	levelVehiclesdict		=	new SortedList<int, List<IUIUnit>>();
		/// <summary>
		/// Fraction of the width left for the tree while the parameter panel is open; 1 means full
		/// width.
		/// </summary>
		private	float sizeCoeff = 1f;

		protected override void Init()
		{
			// Screen width expressed in reference-height units; with a reference height of 1080, a
			// 2400×1080 screen gives 2400.
			var ratio = (float)Screen.width * PSYGUI.ReferencedScaledResolution.y / Screen.height;
			vipInfo.view.SetAnimationValue(PSYAnimationEvent.Open, 1f,
				new Vector4(ratio, 440f, 0f, 0f));
			vipInfo.view.SetAnimationValue(PSYAnimationEvent.Open, 2f,
				new Vector4(ratio, 6f, 0f, 0f));
			vipInfo.view.SetAnimationValue(PSYAnimationEvent.Open, 3f,
				new Vector4(ratio, 6f, 0f, 0f));

			title.Set(PSYParams.New(typeof(TankOwner), 0, "TankOwner"));

			currentTab			=	0;

			param.EnableEvents(true);

			UpdateUI();

			vipButton.OnJoySelect		+=	this.OnVipSelect;

			// Both branches compute the width share not covered by the panel. Unclamped, a
			// reference width of 1920 and a panel width of 480 give (1920 - 480) / 1920 = 0.75;
			// clamped, the panel width is first scaled into screen pixels by Screen.height /
			// reference height.
			if(PSYGUI.ResolutionParameters.clampedY)
			{
				sizeCoeff	=	(Screen.width - param.Rect.sizeDelta.x * Screen.height / PSYGUI.ReferencedScaledResolution.y) /
					Screen.width;
			}
			else
			{
				sizeCoeff	=	(PSYGUI.ReferencedScaledResolution.x - param.Rect.sizeDelta.x) /
					PSYGUI.ReferencedScaledResolution.x;
			}

			// The ranks container stops just below the tanks container (0.74 against 0.75); the
			// same pair of heights is used by every anchor tween.
			tanksCont.Rect.anchorMax	=	new Vector2(sizeCoeff, 0.75f);
			ranksCont.Rect.anchorMax	=	new Vector2(sizeCoeff, 0.74f);
		}

		/// <summary>
		/// Takes the clicked item as the current selection, loads the unit's parameters into the
		/// panel, refreshes the button, and opens the panel only if it is closed and the click did
		/// not come from the eye toggle.
		/// </summary>
		private void UnitClicked(PSYController controller)
		{
			currentItem		=	(ItemTankTree)controller;
			currentUnit		=	currentItem.content;

			// The unit is fetched again from ARGUEStatic by ID rather than using the item's
			// content directly; the window tag is appended to the parameters.
			param.Setup(PSYTools.ToParam(ARGUEStatic.GetUnit(currentUnit.ID).UIParameters(true, true)).Add(PSYWindow.TanksTree));

			param.view.SetWidget("Title", currentUnit.Name, false);

			UpdateButton();

			if(!param.view.isOpened && !byEye)
			{
				param.view.Open(false);

				// Both containers tween to sizeCoeff width after a 0.05 s delay, after the panel
				// has started opening.
				scrollTween1	=	DOTween.To(() => tanksCont.Rect.anchorMax, x => tanksCont.Rect.anchorMax = x, new Vector2(sizeCoeff, 0.75f), 0.3f).SetEase(Ease.Linear).SetDelay(0.05f);
				scrollTween2	=	DOTween.To(() => ranksCont.Rect.anchorMax, x => ranksCont.Rect.anchorMax = x, new Vector2(sizeCoeff, 0.74f), 0.3f).SetEase(Ease.Linear).SetDelay(0.05f);
			}

			byEye = false;

			PSYGUI.Event(PSYEvent.TreeUnitSelected, PSYTools.ToParam(currentUnit.ID));
		}

		/// <summary>
		/// Tab clicks rebuild the tree only when the index changes; button indices are 0 buy, 9
		/// open VIP info, 10 close VIP info and 100 close the panel.
		/// </summary>
		protected override void OnChildClick(PSYViewEventArgs e)
		{
			switch(e.item)
			{
			case	PSYItem.TankTree:
				UnitClicked(e.controller);
			break;

			case	PSYItem.Tab:
				if(currentTab != e.index)
				{
					currentTab = e.index;

					UpdateUI();
				}
			break;
		
			case	PSYItem.Button:
				switch(e.index)
				{
				case	0:
					PSYGUI.Event(PSYEvent.BuyUnit, PSYTools.ToParam(currentUnit.ID));
				break;

				case	9:	// Open vip info
					// The VIP info object is activated before it opens; OnViewAnimationCompleted
					// deactivates it again after its close animation.
					vipInfo.gameObject.SetActive(true);
					vipInfo.view.Open(false);
					// infoButton is registered with input only while the VIP info is shown, and
					// removed before it closes.
					ARGUEInput.AddController(infoButton);
				break;

				case	10:	// Close vip info
					ARGUEInput.RemoveController(infoButton);
					vipInfo.view.Close(false);
				break;

				case	100:	// Close
					CloseParam();
				break;
				}
			break;
			}
		}

		/// <summary>
		/// Closes the panel and tweens both containers back to full width, without a delay.
		/// </summary>
		private void CloseParam()
		{
			param.view.Close(false);
			scrollTween1 = DOTween.To(() =>  tanksCont.Rect.anchorMax, 
				x => tanksCont.Rect.anchorMax = x, new Vector2(1f, 0.75f), 0.3f).SetEase(Ease.Linear);
			scrollTween2 = DOTween.To(() => ranksCont.Rect.anchorMax,
				x => ranksCont.Rect.anchorMax = x, new Vector2(1f, 0.74f), 0.3f)
				.SetEase(Ease.Linear).OnUpdate(() => {
					Canvas.ForceUpdateCanvases();
					tanksScrollRect.horizontalNormalizedPosition =	Mathf.Clamp(
						tanksScrollRect.horizontalNormalizedPosition, 0f, 1f);
				});
		}

		/// <summary>
		/// The event parameter shadows the panel field, so the panel is reached through this.param.
		/// </summary>
		public override void PSYEventHandler(PSYEvent e, PSYParams param)
		{
			switch(e)
			{
			case	PSYEvent.ModuleBought:	//	save module
				// Reloads the panel from the current unit when a module for it was bought.
				if(param.Int == currentUnit.ID)
				{
					this.param.Setup(PSYTools.ToParam(currentUnit.UIParameters(true, true)).Add(PSYWindow.TanksTree));
				}
			break;

			case	PSYEvent.UnitBought:
			{
				// The bought unit's own item is refreshed and, unless it is Unlocked, its wires
				// are tinted lockedColor for Locked or light grey otherwise; items listed in its
				// UnlockUnits get their own UI refreshed.
				var	unit		=	param.Get<IUIUnit>(0);

				for(var i = 0; i < items.Count; i++)
				{
					if(items[i].content.ID == unit.ID)
					{
						items[i].Setup(PSYTools.ToParam(unit));

						if(unit.Status != Status.Unlocked)
						{
							var col = unit.Status == Status.Locked ? lockedColor : new Color(0.8627451f, 0.8627451f, 0.8627451f, 1f);

							for(var j = 0; j < items[i].wires.Count; j++)
							{
								// item.wires holds the wires that GetWire created from this item
								// to the units it unlocks.
								items[i].wires[j].color	=	col;
							}
						}
					}
					else if(unit.UnlockUnits.Contains(items[i].content.ID))
					{
						items[i].UpdateUI(false);
					}
				}

				// When the bought unit is the one shown, the panel and button are rebuilt.
				if(unit.ID == currentUnit.ID)
				{
					this.param.Setup(PSYTools.ToParam(currentUnit.UIParameters(true, true)).Add(PSYWindow.TanksTree));

					UpdateButton();
				}
			}
			break;

			case	PSYEvent.TankTreePreview:
				// Only a false preview flag is handled here; turning preview on goes through
				// PreviewMode from the eye toggle.
				if(!param.Bool)
				{
					PreviewMode(null, false);
				}
			break;
			}
		}

		/// <summary>
		/// Sets the panel button for the current unit: price display, sale strike-through, enabled
		/// state, text, background and click sound, all chosen by Status.
		/// </summary>
		private void UpdateButton()
		{
			if(currentUnit.Status != Status.Bought)
			{
				// The price label sits at -26 for priced states; the Bought case moves it back to
				// 0.
				param.button.view.GetWidget("Value").SetXPos(-26f, false);
				ARGUETools.ShowPriceInfo(param.button.view.GetWidget("Icon"),
					param.button.view.GetWidget("Value"), currentUnit.SalePrice == null
					? currentUnit.CurrentPrice : currentUnit.SalePrice, string.Empty);
			}

			// With a sale price, the sale price is the main price and the regular price goes into
			// Icon2/Time with the Cross widget; otherwise those widgets are cleared.
			if(currentUnit.SalePrice != null && currentUnit.Status != Status.Bought)
			{
				ARGUETools.ShowPriceInfo(	param.button.view.GetWidget("Icon2"),
					param.button.view.GetWidget("Time"), currentUnit.CurrentPrice, string.Empty);
				param.button.view.EnableWidget("Cross", true);
			}
			else
			{
				param.button.view.SetWidget("Icon2", ARGUETools.EmptySprite, false);
				param.button.view.SetWidget("Time", string.Empty, false);
				param.button.view.EnableWidget("Cross", false);
			}

			// The button is enabled for every status but Locked; the Locked case below disables
			// it.
			if((currentUnit.Status != Status.Locked) && !param.button.view.isEnabled)
			{
				param.button.view.Enable(false);
			}

			// Sound 12 is the default; Bought and Locked switch it to 20.
			param.button.sound = 12;

			var	text	=	"No_Text";
			switch(currentUnit.Status)
			{
			case	Status.Unlocked:
				text	=	"UI_Research";

				param.button.view.SetWidget("Background", greenButtonBgr, false);
			break;

			case	Status.Examined:
				text	=	"UI_Buy";

				param.button.view.SetWidget("Background", greenButtonBgr, false);
			break;

			case	Status.Bought:
				text	=	string.Empty;

				param.button.sound	=	20;
				param.button.view.GetWidget("Value").SetXPos(0f, false);

				param.button.view.SetWidget("Background", orangeButtonBgr, false);

				ARGUETools.ShowPriceInfo(	param.button.view.GetWidget("Icon"),
					param.button.view.GetWidget("Value"), ARGUETools.EmptySprite, "UI_Sell");
			break;

			case	Status.Locked:
				text	=	"UI_Locked";

				param.button.sound	=	20;

				if(param.button.view.isEnabled)
				{
					param.button.view.Disable(false);
				}

				param.button.view.SetWidget("Background", greenButtonBgr, false);
			break;

			default:break;
			}

			// Counts units whose Status is Bought across all units; when exactly one is bought,
			// the button sound is set to -1.
			var countries = ARGUEStatic.Units.Cast<IUIItemBottom>().ToList();

			for(int i = countries.Count - 1; i >= 0; i--)
			{
				if(countries[i].Status != Status.Bought)
				{
					countries.RemoveAt(i);
				}
			}

			if(countries.Count == 1)
			{
				param.button.sound = -1;
			}

			param.button.view.SetWidget("Text", text, false);
		}

		/// <summary>
		/// Kills the wire tweens before the base teardown.
		/// </summary>
		protected override void OnDestroy()
		{
			for(var i = 0; i < wireTweens.Count; i++)
			{
				wireTweens[i].Kill();
			}

			base.OnDestroy();
		}

		protected override void OnChildOpen(PSYViewEventArgs e)
		{
			// When the panel view opens, all its open delays are zeroed and its items parent is
			// opened.
			if(e.sender == param.view)
			{
				param.itemsParent.view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, 0f);
				param.buttonClose.view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, 0f);
				param.button.view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, 0f);
				param.view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, 0f);

				param.itemsParent.view.Open(false);
			}
		}

		protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
		{
			// The Custom1 animation started by UpdateUI has finished, so the previous tree's wires
			// are destroyed and Custom2 is played.
			if(cont.view == wiresParent.view && e == PSYAnimationEvent.Custom1)
			{
				for(var i = 0; i < wiresOld.Count; i++)
				{
					Destroy(wiresOld[i]);
				}

				wiresOld.Clear();

				wiresParent.view.PlayAnimation(PSYAnimationEvent.Custom2);
			}
			else if(cont.view == vipInfo.view && e == PSYAnimationEvent.Close)
			{
				vipInfo.gameObject.SetActive(false);
			}
		}

		#region Scroll View

		/// <summary>
		/// Copies the tank scroll position to the ranks row so the rank labels stay above their
		/// columns.
		/// </summary>
		public void OnScroll()
		{
			ranksScrollRect.horizontalNormalizedPosition	=	tanksScrollRect.horizontalNormalizedPosition;
		}

		#endregion

		/// <summary>
		/// Rebuilds the tree for currentTab: retires the old wires, kills items, stops any running
		/// fill, removes rank labels, regroups units by level, then starts a new fill.
		/// </summary>
		private void UpdateUI()
		{
			wiresOld.AddRange(wires);
			wires.Clear();

			for(var i = 0; i < wireTweens.Count; i++)
			{
				wireTweens[i].Kill();
			}

			wiresParent.view.PlayAnimation(PSYAnimationEvent.Custom1);

			for(var i = 0; i < items.Count; i++)
			{
				items[i].view.Kill();
			}

			items.Clear();

			if(addChildrenRoutine != null)
			{
				StopCoroutine(addChildrenRoutine);
				addChildrenRoutine	=	null;
			}

			for(var i = 0; i < ranks.Count; i++)
			{
				Destroy(ranks[i]);
			}

			ranks.Clear();

			levelVehiclesdict.Clear();

			// currentTab is passed as the country index.
			var vehs	=	StaticContainer.MainData.GetUnitsByCountry(currentTab);

			PSYDebug.Log(PSYDebug.Source.Temp, "vehicles {0}", vehs.Count);

			view.EnableWidget("Soon", vehs.Count == 0);
			view.EnableWidget("SoonArt", vehs.Count == 0);

			// An empty country shows the Soon widgets and closes both the panel and the ranks row.
			if(vehs.Count == 0)
			{
				CloseParam();
				ranksCont.view.Close(false);
			}
			else if(!isPreviewMode)
			{
				ranksCont.view.Open(false);
			}

			for(var i = 0; i < vehs.Count; i++)
			{
				var	veh	=	vehs[i];

				if(veh.IsHidden)
				{
					continue;
				}

				// The first unit of each level creates that level's rank label at the column
				// centre: x = 100 + itemSize.x / 2 + 340 × (Level - 1), so Level 3 sits at 100 +
				// 160 + 680 = 940.
				if(!levelVehiclesdict.ContainsKey(veh.Level))
				{
					levelVehiclesdict.Add(veh.Level, new List<IUIUnit>());

					var	g	=	Instantiate(rankPrefab);
					g.transform.SetParent(ranksParent);
					g.transform.localScale	=	Vector3.one;
					g.transform.localPosition	=	new Vector3(100f +
						itemSize.x / 2f + (itemSize.x + spacing) * (veh.Level - 1), 0f, 0f);

					g.GetComponent<Text>().text	=	PSYTools.GetRomanNumber(veh.Level);

					ranks.Add(g);
				}

				levelVehiclesdict[veh.Level].Add(veh);
			}

			// Scans the distinct TreePos values for their minimum and maximum; hasZero notes
			// whether any unit sits on row 0.
			var	hasZero	=	false;
			var	minPos	=	10f;
			var maxPos	=	-1f;
			var	counts	=	new List<float>();

			foreach(var pair in levelVehiclesdict)
			{
				for(var i = 0; i < pair.Value.Count; i++)
				{
					if(pair.Value[i].TreePos == 0f)
					{
						hasZero	=	true;
					}

					if(!counts.Contains(pair.Value[i].TreePos))
					{
						counts.Add(pair.Value[i].TreePos);

						if(pair.Value[i].TreePos < minPos)
						{
							minPos	=	pair.Value[i].TreePos;
						}
						if(pair.Value[i].TreePos > maxPos)
						{
							maxPos	=	pair.Value[i].TreePos;
						}
					}
				}
			}

			// A unit on row 0 turns that row into the VIP row: Custom1 plays on the items parent,
			// the VIP button opens, and the fill pushes every other row 40 lower.
			if(hasZero)
			{
				itemsParent.view.PlayAnimation(PSYAnimationEvent.Custom1);
				vipButton.view.Open(false);
			}
			else
			{
				itemsParent.view.PlayAnimation(PSYAnimationEvent.Custom2);
				vipButton.view.Close(false);
			}

			addChildrenRoutine	=	StartCoroutine(AddChildrenCoroutine(minPos, maxPos, hasZero));
		}

		/// <summary>
		/// Places items column by column: x = 100 + (Level - 1) × 340 and y = -40 + 220 × min - 220
		/// × TreePos, minus 40 more for non-zero rows when a VIP row exists; with min 0, TreePos 2
		/// and a VIP row, y = -40 - 440 - 40 = -520.
		/// </summary>
		private IEnumerator AddChildrenCoroutine(float min, float max, bool hasVIP)
		{
			foreach(var pair in levelVehiclesdict)
			{
				var	pos	=	new Vector3(100f + (pair.Key - 1) * (itemSize.x + spacing), -40f + (itemSize.y + spacing) * min, 0f);
				for(var i = 0; i < pair.Value.Count; i++)
				{
					// Waits briefly before each item, spreading creation across frames.
					yield return new WaitForSeconds(0.001f);

					var	item	=	((ItemTankTree)itemsParent.AddChild(PSYItem.TankTree));

					var	posY	=	pos.y - (pair.Value[i].TreePos * (spacing + itemSize.y)) -
						(hasVIP ? (pair.Value[i].TreePos == 0 ? 0 : 40) : 0);

					item.pos	=	new Vector3(pos.x, posY, 0f);

					item.view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, firstUpdate ? 0.9f : 0.3f);
					item.view.SetAnimationValue(PSYAnimationEvent.Open, 0, new Vector3(pos.x, posY, 0f));

					item.Setup(PSYTools.ToParam(pair.Value[i]));
					// The view index is the zero-based column.
					item.view.index				=	pair.Key - 1;

					items.Add(item);

					item.name					=	pair.Value[i].Name;

					item.OnJoySelect			+=	this.OnItemSelect;
					// Each level-1 item is clicked as it is added, so the selection ends on the
					// last level-1 unit added.
					if(pair.Key == 1)
					{
						item.view.clickOnStart	=	true;
						UnitClicked(item);
					}

					item.OnEyeToggled			+=	this.OnItemEyeToggled;
				}
			}

			// Content height spans the row range plus 1.5 rows and 90: rows 0..3 give 220 × 4.5 +
			// 90 = 1080; width for 5 levels is 100 + 1600 + 20 × 6 = 1820.
			var	height	=	(int)((itemSize.y + spacing) * ((max - min) + 1.5f)) + 90;
			itemsParent.GetComponent<RectTransform>().sizeDelta	=
				new Vector2(100f + itemSize.x * levelVehiclesdict.Count + spacing * (levelVehiclesdict.Count + 1), height);

			ranksContent.GetComponent<RectTransform>().sizeDelta	=
				new Vector2(100f + itemSize.x * levelVehiclesdict.Count + spacing * (levelVehiclesdict.Count + 1), 800f);

			itemsParent.view.GetWidget("BgrPremium").SetSize(new Vector2(740f + itemSize.x * levelVehiclesdict.Count + spacing * (levelVehiclesdict.Count + 1), 240f), false);

			// Wires are built only after all items exist, since targets are looked up among them.
			BuildWires();

			firstUpdate = false;
		}

		#region Items

		/// <summary>
		/// Joystick selection scrolls the view onto the selected item.
		/// </summary>
		private void OnItemSelect(ARController item)
		{
			currentItem	=	(ItemTankTree)item;

			ScrollTo(currentItem);
		}

		/// <summary>
		/// Scrolls to the top-left corner, where the VIP row starts.
		/// </summary>
		private void OnVipSelect(ARController item)
		{
			tanksScrollRect.DOHorizontalNormalizedPos(0f, 0.3f, false);
			tanksScrollRect.DOVerticalNormalizedPos(1f, 0.3f, false);
		}

		/// <summary>
		/// Centres the item in an assumed 1300×800 viewport by turning its offset into normalized
		/// positions. For content width 1820 and an item at x = 780 with pivot 0.5, posX = 780 -
		/// 650 = 130 and hor = 130 / (1820 - 1300) = 0.25.
		/// </summary>
		private void ScrollTo(ARController item)
		{
			var	maskRect	=	itemsParent.Rect.sizeDelta;
			var	contRect	=	new Vector2(1300f, 800f);

			var	posX		=	item.Rect.anchoredPosition.x + itemSize.x * (0.5f - item.Rect.pivot.x) -
				contRect.x/2f;

			// Items sit at negative y, so the absolute value is measured downward from the top.
			var	posY		=	Mathf.Abs(item.Rect.anchoredPosition.y) - itemSize.y * (0.5f -
				item.Rect.pivot.y) - contRect.y/2f;

			var	hor			=	0f;
			var	ver			=	0f;

			if(posX < 0f)
			{
				hor	=	0f;
			}
			else if(posX > maskRect.x - contRect.x/2f)
			{
				hor	=	1f;
			}
			else
			{
				hor	=	posX / (maskRect.x - contRect.x);
			}

			if(posY < 0f)
			{
				ver	=	1f;
			}
			else if(posY > maskRect.y - contRect.y/2f)
			{
				ver	=	0f;
			}
			else
			{
				// Vertical normalized position is 1 at the top, so the fraction is inverted.
				ver	=	1f - posY / (maskRect.y - contRect.y);
			}

			tanksScrollRect.DOHorizontalNormalizedPos(Mathf.Clamp01(hor), 0.3f, false);
			tanksScrollRect.DOVerticalNormalizedPos(Mathf.Clamp01(ver), 0.3f, false);
		}

		#endregion

		#region Wires

		/// <summary>
		/// For each item and each unit it unlocks, draws one of four wire shapes from the relative
		/// level and row; pairs that match none of them get no wire. When several items share the
		/// target ID, the last one found is used.
		/// </summary>
		private void BuildWires()
		{
			for(var i = 0; i < items.Count; i++)
			{
				var	item	=	items[i];
				ItemTankTree	unlockItem	=	null;

				for(var j = 0; j < item.content.UnlockUnits.Count; j++)
				{
					unlockItem	=	null;

					foreach(ItemTankTree it in items)
					{
						if(it.content.ID == item.content.UnlockUnits[j])
						{
							unlockItem	=	it;
						}
					}
				
					if(unlockItem == null)
					{
						continue;
					}

					var	levelDif	=	unlockItem.content.Level - item.content.Level;
					var	posDif		=	item.content.TreePos - unlockItem.content.TreePos;

					RectTransform	wire1	=	null;
					RectTransform	wire2	=	null;

					RectTransform	arrow	=	null;

					Vector3	pos1	=	Vector3.zero;
					Vector3	pos11	=	Vector3.zero;
					Vector3	pos2	=	Vector3.zero;

					float size		=	0f;

					// Later levels start later: for Level 2 on the first build, 0.6 + 0.4 = 1.0 s;
					// on later builds 0.7 s less, so 0.3 s.
					var delay		=	wireDelay + item.content.Level * 0.2f + (firstUpdate ? 0f : -0.7f);

					// Same column: one vertical wire from the source edge facing the target,
					// growing from zero with its pivot on that edge, capped by an arrow that fades
					// in.
					if(levelDif == 0)
					{
						wire1	=	GetWire(wireSimple, wiresParent.transform, item, unlockItem.content.Status == Status.Locked);

						pos1	=	item.pos + new Vector3(itemSize.x/2f, (posDif > 0f ? 1 : -1) * itemSize.y/2f);
						pos2	=	unlockItem.pos + new Vector3(itemSize.x/2f, (posDif < 0f ? 1 : -1) * itemSize.y/2f);

						size	=	Mathf.Abs(pos1.y - pos2.y) - wireOffset*2;

						wire1.pivot			=	new Vector2(0f, posDif < 0f ? 1 : 0);

						wire1.transform.localPosition	=	new Vector3(pos1.x + (posDif > 0f ? -1 : 2), (pos1.y + pos2.y)/2f - (posDif < 0f ? -size/2f : size/2f));

						wire1.sizeDelta		=	new Vector2(3f, 0f);

						wireTweens.Add(DOTween.To(() => wire1.sizeDelta,
							x => wire1.sizeDelta = x, new Vector2(3f, size),
							wireAnimationTime).SetDelay(delay).SetEase(Ease.Linear));

						arrow	=	GetWire(wireArrow, wire1, item, unlockItem.content.Status == Status.Locked);

						arrow.anchorMin	=	new Vector2(arrow.anchorMin.x, posDif < 0f ? 0 : 1);
						arrow.anchorMax	=	new Vector2(arrow.anchorMax.x, posDif < 0f ? 0 : 1);
						arrow.transform.localRotation	=	Quaternion.Euler(new Vector3(0f, 0f, posDif < 0f ? -90 : 90));
						arrow.anchoredPosition	=	new Vector3(-1.5f, posDif < 0f ? 6 : -6);

						var	arrowImage	=	arrow.GetComponent<Image>();

						wireTweens.Add(DOTween.To(() => arrowImage.color, 
							x => arrowImage.color = x, arrowImage.color.SetAlpha(1f),
							wireAnimationTime/2f).SetDelay(delay).SetEase(Ease.Linear));
					}
					else if(posDif == 0f)
					{
						// Same row: one horizontal wire from the source's right edge to the
						// target's left edge. Adjacent columns are 340 apart, so the gap is 340 -
						// 320 = 20 and the wire is 20 - 8 = 12; grow time scales with levelDif.
						wire1	=	GetWire(wireSimple, wiresParent.transform, item, unlockItem.content.Status == Status.Locked);

						pos1	=	item.pos + new Vector3(itemSize.x, 0f);
						pos2	=	unlockItem.pos;

						size	=	Mathf.Abs(pos1.x - pos2.x) - wireOffset*2;

						wire1.transform.localPosition	=	new Vector3((pos1.x + pos2.x)/2f - size/2f, pos1.y);
						wire1.sizeDelta		=	new Vector2(0f, 3f);

						wireTweens.Add(DOTween.To(() => wire1.sizeDelta,
							x => wire1.sizeDelta = x, new Vector2(size, 3f),
							wireAnimationTime * levelDif).SetDelay(delay).SetEase(Ease.Linear));

						arrow	=	GetWire(wireArrow, wire1, item, unlockItem.content.Status == Status.Locked);
						arrow.anchoredPosition3D = new Vector3(-6f, -1.5f, 0f);

						var	arrowStep	=	arrow.GetComponent<Image>();

						wireTweens.Add(DOTween.To(() => arrowStep.color, 
							x => arrowStep.color = x, arrowStep.color.SetAlpha(1f),
							wireAnimationTime * levelDif/2f).SetDelay(delay).SetEase(Ease.Linear));
					}
					else if(levelDif > 0 && Mathf.Abs(posDif) == 0.5f)
					{
						pos1	=	item.pos + new Vector3(itemSize.x, 0f);
						pos11	=	unlockItem.pos + new Vector3(itemSize.x/2f, item.pos.y - unlockItem.pos.y);
						pos2	=	unlockItem.pos + new Vector3(itemSize.x/2f, (posDif > 0f ? -1 : 1) * itemSize.y/2f);

						size	=	Mathf.Abs(pos1.x - pos11.x) - wireOffset;

						wire1	=	GetWire(wireSimple, wiresParent.transform, item, unlockItem.content.Status == Status.Locked);

						wire1.transform.localPosition	=	new Vector3((pos1.x + pos11.x)/2f + wireOffset/2 - size/2f, pos1.y);
						wire1.sizeDelta		=	new Vector2(0f, 3f);

						wireTweens.Add(DOTween.To(() => wire1.sizeDelta,
							x => wire1.sizeDelta = x, new Vector2(size, 3f),
							wireAnimationTime * levelDif * 3f/4f).SetDelay(delay).SetEase(Ease.Linear));

						size	=	Mathf.Abs(pos11.y - pos2.y) - wireOffset;

						wire2	=	GetWire(wireSimple, wiresParent.transform, item, unlockItem.content.Status == Status.Locked);

						wire2.transform.localPosition	=	new Vector3(pos11.x + (posDif > 0f ? -1 : 2), (pos11.y + pos2.y)/2f + (posDif > 0 ? -1 : 1) * wireOffset / 2 + (posDif > 0 ? -1 : 1) * size/2f);
						wire2.sizeDelta		=	new Vector2(3f, 0f);

						if(posDif < 0f)
						{
							// Rotating the vertical leg makes it grow in the opposite direction
							// when the target lies above.
							wire2.transform.localRotation	=	Quaternion.Euler(new Vector3(0f, 0f, 180f));
						}

						wireTweens.Add(DOTween.To(() => wire2.sizeDelta,
							x => wire2.sizeDelta = x, new Vector2(3f, size),
							wireAnimationTime * levelDif/4f).SetDelay(delay + wireAnimationTime * levelDif * 3f/4f).SetEase(Ease.Linear));

						arrow	=	GetWire(wireArrow, wire2, item, unlockItem.content.Status == Status.Locked);

						arrow.transform.localRotation	=	Quaternion.Euler(new Vector3(0f, 0f, 90f));
						arrow.anchoredPosition	=	new Vector3(-1.5f, -6f);

						var	arrowFinal	=	arrow.GetComponent<Image>();

						wireTweens.Add(DOTween.To(() => arrowFinal.color, 
							x => arrowFinal.color = x, arrowFinal.color.SetAlpha(1f),
							wireAnimationTime * levelDif * 3f/4f/2f).SetDelay(delay + wireAnimationTime * levelDif * 3f/4f).SetEase(Ease.Linear));
					}
					else if(levelDif > 0 && Mathf.Abs(posDif) > 0.5f)
					{
						pos1	=	item.pos + new Vector3(itemSize.x/2f, (posDif > 0f ? 1 : -1) * itemSize.y/2f);
						pos11	=	item.pos + new Vector3(itemSize.x/2f, -item.pos.y + unlockItem.pos.y);
						pos2	=	unlockItem.pos;

						size	=	Mathf.Abs(pos1.y - pos11.y) - wireOffset;

						wire1	=	GetWire(wireSimple, wiresParent.transform, item, unlockItem.content.Status == Status.Locked);

						wire1.transform.localPosition	=	new Vector3(pos1.x + (posDif > 0f ? -1 : 2), (pos1.y + pos11.y)/2f + (posDif < 0 ? -1 : 1) * wireOffset / 2 + (posDif > 0 ? -1 : 1) * size/2f);
						wire1.sizeDelta		=	new Vector2(3f, 0f);

						if(posDif < 0f)
						{
							wire1.transform.localRotation	=	Quaternion.Euler(new Vector3(0f, 0f, 180f));
						}

						wireTweens.Add(DOTween.To(() => wire1.sizeDelta,
							x => wire1.sizeDelta = x, new Vector2(3f, size),
							wireAnimationTime * levelDif/4f).SetDelay(delay).SetEase(Ease.Linear));

						size	=	Mathf.Abs(pos11.x - pos2.x) - wireOffset;	

						wire2	=	GetWire(wireSimple, wiresParent.transform, item, unlockItem.content.Status == Status.Locked);

						wire2.transform.localPosition	=	new Vector3((pos11.x + pos2.x)/2f - wireOffset / 2 - size/2f, pos11.y);
						wire2.sizeDelta		=	new Vector2(0f, 3f);

						wireTweens.Add(DOTween.To(() => wire2.sizeDelta,
							x => wire2.sizeDelta = x, new Vector2(size, 3f),
							wireAnimationTime * levelDif * 3f/4f).SetDelay(delay + wireAnimationTime * levelDif/4f).SetEase(Ease.Linear));

						arrow	=	GetWire(wireArrow, wire2, item, unlockItem.content.Status == Status.Locked);

						arrow.anchoredPosition3D	=	new Vector3(-6f, -1.5f, 0f);

						var	arrowFinal	=	arrow.GetComponent<Image>();

						wireTweens.Add(DOTween.To(() => arrowFinal.color, 
							x => arrowFinal.color = x, arrowFinal.color.SetAlpha(1f),
							0.1f).SetDelay(delay + wireAnimationTime * levelDif).SetEase(Ease.Linear));
					}
				}
			}
		}
		/// <summary>
		/// Creates a wire or arrow under the parent as its first sibling, so it draws behind its
		/// siblings, and records it both in wires for teardown and in the source item's wires for
		/// recolouring.
		/// </summary>
		private RectTransform GetWire(GameObject prefab, Transform parent, ItemTankTree item, bool locked = false)
		{
			var res	=	Instantiate(prefab).GetComponent<RectTransform>();
			res.transform.SetParent(parent);
			res.transform.SetSiblingIndex(0);
			res.transform.localScale	=	Vector3.one;

			wires.Add(res.gameObject);

			if(locked)
			{
				var	img	=	res.GetComponent<Image>();
				// The tint keeps the prefab's alpha, so arrows that fade in keep their fade.
				img.color	=	lockedColor.SetAlpha(img.color.a);
			}

			item.wires.Add(res.GetComponent<Image>());

			return	res;
		}

		#endregion

		#region Preview Mode

		/// <summary>
		/// Preview on disables the title and both containers and announces the previewed unit ID;
		/// off re-enables them. item is only read when turning on.
		/// </summary>
		private void PreviewMode(ItemTankTree item, bool on)
		{
			isPreviewMode		=	on;

			if(on)
			{
				title.view.Disable(false);

				ranksCont.view.Disable(false);
				tanksCont.view.Disable(false);

				PSYGUI.Event(PSYEvent.TankTreePreview, PSYParams.New(true, item.content.ID));
			}
			else
			{
				title.view.Enable(false);

				ranksCont.view.Enable(false);
				tanksCont.view.Enable(false);
			}
		}

		/// <summary>
		/// Only switching on is handled: byEye is set before the click so the selection does not
		/// open the panel, then preview mode starts.
		/// </summary>
		public void OnItemEyeToggled(ItemTankTree item, bool on)
		{
			if(!on)
			{
				return;
			}

			byEye		=	true;

			item.view.Click();
			PreviewMode(item, on);
		}

		#endregion
	}
}
