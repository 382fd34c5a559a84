/*
 * Drives a floating battle label over one tank. Each frame it projects the unit's indicator point
 * onto the canvas, and once per interval it rescales, fades and shows the distance from the
 * camera. Setup fills the name, model, level, HP and class icon in ally or enemy colour, stores
 * the layout's starting positions, applies marker options and subscribes to the unit and the buff
 * dispatcher. The option flags, fullInfo and displayBuffs together decide which widgets show and
 * how they are stacked. Hit and debuff messages update HP, a running damage number, a colour flash
 * and a row of debuff icons, and animation completions reset those totals and the hidden state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace RENRELOR
{
    public class ItemBattleTankIndicator : ARController, ISubscriber
    {
        /// <summary>
        /// Sprite folder and sprite names for the light, medium and heavy class icons; OnSetup
        /// picks one by the unit's class.
        /// </summary>
        [SerializeField] string patchSprites;
        [SerializeField] string nameTankOurLT;
        [SerializeField] string nameTankOurCT;
        [SerializeField] string nameTankOurTT;

        [SerializeField] PSYWidget damage;
        [SerializeField] PSYWidget myDamage;

        /// <summary>
        /// Unscaled sizes of the two damage numbers, captured in Init, so a crit's doubling is
        /// applied to the original size and never compounds across hits.
        /// </summary>
        Vector3 damageScale = Vector3.one;
        Vector3 myDamageScale = Vector3.one;

	    List<PSYWidget> buffWidgets;
        /// <summary>
        /// Lazily created cache of the four debuff icons, filled once by InitBuffWidgets.
        /// </summary>
        private List<PSYWidget> BuffWidgets { get { if (buffWidgets == null) { buffWidgets = new List<PSYWidget>(); } return buffWidgets; } }

        [SerializeField]
        Color enemyColor = Color.red;
        [SerializeField]
        Color allyColor = Color.green;

        /// <summary>
        /// Scale falls linearly from 1 at the camera to minScale at maxScaleDistance, and stays at
        /// minScale beyond it.
        /// </summary>
        [SerializeField]
        float minScale = 0.5f;
        [SerializeField]
        float maxScaleDistance = 300f;

        /// <summary>
        /// Camera transform taken from the setup params; while it is null UpdatePosition does
        /// nothing.
        /// </summary>
        Transform mCameraTransform;
        bool showDistances = false;
        bool isHide = false;

        bool displayDistance = false;
        bool displayBuffs = false;
        /// <summary>
        /// Starts true. For enemies it follows IsMarked, and while it is false the player name,
        /// model, level and flag are hidden.
        /// </summary>
        bool fullInfo = true;
        bool displayHP = true;
        bool displayLevel = true;
        bool displayPlayerName = true;
        bool displayUnitName = true;
        bool displayUnitClass = true;
        bool displayFlag = true;

        /// <summary>
        /// Base scale captured in Init; SetScale multiplies this base, so repeated calls never
        /// accumulate.
        /// </summary>
        Vector3 origScale = Vector3.zero;

        Vector2 flagPosition = Vector2.zero;
        Vector2 unitTypePosition = Vector2.zero;
        Vector2 levelPosition = Vector2.zero;
        Vector2 buffsPosition = Vector2.zero;
        /// <summary>
        /// Spot where Buffs was placed above the stacked texts, restored by DisplayFullInfo when
        /// full info comes back.
        /// </summary>
        Vector2 buffsrememberedPosition = Vector2.zero;

        /// <summary>
        /// Graphics tinted by the Hit flash. Indices 0 to 4 are tied, in that order, to the player
        /// name, unit name, HP, level and class flags.
        /// </summary>
        public List<Graphic> listWidgets;

        /// <summary>
        /// The distance check runs at most once per interval. Refresh pushes the last time back,
        /// and the Enable animation resets it.
        /// </summary>
        float checkDistanceInterval = 1f;
        float checkDistanceLastTime = 1f;
        bool inited = false;
        /// <summary>
        /// Set when the Disable animation finishes; while it is set, per-frame refreshes and
        /// subscriber messages are ignored.
        /// </summary>
        bool isHidden = false;

        Tweener tweener;
        /// <summary>
        /// Running damage totals shown by the two damage numbers. -1 means no total is in progress,
        /// and the matching animation's completion restores -1.
        /// </summary>
        int hpChangeDelta = -1;
        int hpChangeMyDelta = -1;

        public IUnitIndicator unitIndicator;
        public RectTransform rectTransform;

        protected virtual void Update()
        {
            Refresh(true);
        }

        public void Refresh(bool byUpdate = false)
        {
            // Nothing is shown until OnSetup has run Init with a unit.
            if (unitIndicator == null || !inited)
            {
                return;
            }

            // Hidden labels skip the per-frame refresh but still refresh when Refresh is called
            // directly.
            if (isHidden == true)
            {
                if (byUpdate == true)
                {
                    return;
                }
            }

            // Enemy labels show full info only while the unit is marked.
            if (unitIndicator.IsAlly == false)
            {
                if (unitIndicator.IsMarked != fullInfo)
                {
                    fullInfo = unitIndicator.IsMarked;
                    DisplayFullInfo();
                }
            }

            if (byUpdate == false)
            {
                // Backdates the last check by two intervals so the next ActionsByDistance runs at
                // once: with a 1 second interval the gap becomes 2, past the 1 second limit.
                checkDistanceLastTime = Time.time - checkDistanceInterval * 2f;
            }
            
            UpdatePosition();
        }

        void UpdatePosition()
        {
            if (unitIndicator == null)
            {
                return;
            }
            if (mCameraTransform == null)
            {
                return;
            }
            // Points within 90 degrees of the camera's forward are in front of it and get
            // projected; the target is raised one unit for this test only.
            if (Vector3.Angle(mCameraTransform.forward, unitIndicator.IndicatorPointPosition + Vector3.up - mCameraTransform.position) < 90f)
            {
                rectTransform.anchoredPosition = StaticContainer.UI.WorldToCanvasPoint(unitIndicator.IndicatorPointPosition) + Vector2.up;
            }
            else
            {
                // Points behind the camera park the label far outside the visible canvas instead
                // of being projected.
                rectTransform.anchoredPosition = new Vector2(-3000, -3000);
            }
            ActionsByDistance();
        }

        void ActionsByDistance()
        {
            if (Time.time - checkDistanceLastTime < checkDistanceInterval)
            {
                return;
            }
            float distance = Vector3.Distance(StaticContainer.MainCamera.Camera.transform.position, unitIndicator.IndicatorPointPosition);
            // With the defaults 300 and 0.5, a distance of 60 gives 1 - 0.2 = 0.8 and 150 gives
            // 0.5; beyond 300 the result is minScale. The clamp keeps it between minScale and 1.
            float scale = Mathf.Clamp(distance > maxScaleDistance ? minScale : 1f - distance / maxScaleDistance, minScale, 1f);
            // Alpha falls from 1 at the camera to 0 at 500 units, and goes below zero further out,
            // e.g. -0.2 at 600.
            SetAlpha(1f - distance / 500f);
            SetScale(scale);
            // Passing -1 hides the distance text when distances are switched off.
            SetDistance(showDistances ? (int)distance : -1);
            checkDistanceLastTime = Time.time;
            // Whenever IsAlly differs from fullInfo, full info is forced on and the HP bar and its
            // background are enabled as well.
            if (unitIndicator.IsAlly != fullInfo)
            {
                fullInfo = true;
                DisplayFullInfo(true);
            }
        }

        protected override void OnSetup(PSYParams param)
        {
            // The damage widgets are looked up on every setup; the first block below only runs
            // when the first bool param is true.
            damage = view.GetWidget("Damage");
            myDamage = view.GetWidget("MyDamage");

            if (param.Get<bool>(0, null, true))
            {
                unitIndicator = param.Get<IUnitIndicator>(0, null, true);
                rectTransform = GetComponent<RectTransform>();
                showDistances = param.Get<bool>(1, null, true); // after the first-setup flag, as WndBattleIndicators adds it
                mCameraTransform = param.Get<Transform>(0, null, true);
            }

            flagPosition = view.GetWidget("Flag").Rect.anchoredPosition;

            view.SetWidget("TextNamePlayer", unitIndicator.Nick, false);
            view.SetWidget("TextTypeTank", unitIndicator.ModelTank, false);
            view.SetWidget("ProgressHP", unitIndicator.Percent, false);
            view.SetWidget("TextLevelTank", "(" + PSYTools.GetRomanNumber(unitIndicator.Level) + ")", false);
            // The model name, HP bar, level, player name and class icon all take the ally or enemy
            // colour.
            view.SetWidget("TextTypeTank", unitIndicator.IsAlly == false ? enemyColor : allyColor, false);
            view.SetWidget("ProgressHP", unitIndicator.IsAlly == false ? enemyColor : allyColor, false);
            view.SetWidget("TextLevelTank", unitIndicator.IsAlly == false ? enemyColor : allyColor, false);
            view.SetWidget("TextNamePlayer", unitIndicator.IsAlly == false ? enemyColor : allyColor, false);
            view.SetWidget("ImageTypeTank", unitIndicator.IsAlly == false ? enemyColor : allyColor, false);

            // Classes other than these three leave the class image sprite unchanged.
            switch (unitIndicator.Class)
            {
                case UnitClass.Light:
                    view.SetWidget("ImageTypeTank", ARGUETools.LoadSprite(patchSprites, nameTankOurLT), false);
                break;
                case UnitClass.Medium:
                view.SetWidget("ImageTypeTank", ARGUETools.LoadSprite(patchSprites, nameTankOurCT), false);
                break;
                case UnitClass.Heavy:
                view.SetWidget("ImageTypeTank", ARGUETools.LoadSprite(patchSprites, nameTankOurTT), false);
                break;
            }

            // Init must run before ApplyOptions: it stores the starting positions and sets inited,
            // which later refreshes need.
            Init();
            ApplyOptions();
            if (unitIndicator.IsAlly == false)
            {
                if (unitIndicator.IsMarked != fullInfo)
                {
                    fullInfo = unitIndicator.IsMarked;
                    DisplayFullInfo();
                }
            }

            // OnDestroy removes both subscriptions again.
            unitIndicator.AddSubscriber(this);
            StaticType.BuffDispatcher.Instance().AddSubscriber(this);
        }

        public void Init()
        {
            // Runs once; later setups keep the positions and scales stored the first time.
            if (inited == true)
            {
                return;
            }

            if (unitIndicator != null)
            {
                // The country flag sprite is loaded only when Photon is not in offline mode.
                if (!PhotonNetwork.offlineMode)
                {
                    view.SetWidget("Flag", ARGUETools.LoadSprite(unitIndicator.Data.country + "@1x", true), false);
                }
            }


            flagPosition = view.GetWidget("Flag").Rect.anchoredPosition;
            unitTypePosition = view.GetWidget("ImageTypeTank").Rect.anchoredPosition;
            // buffsPosition is stored only here. It stays the original Buffs position, used when
            // full info is hidden or when no text widgets are stacked.
            buffsPosition = view.GetWidget("Buffs").Rect.anchoredPosition;
            levelPosition = view.GetWidget("TextLevelTank").Rect.anchoredPosition;
            if (rectTransform != null)
            {
                origScale = rectTransform.localScale;
            }
            damageScale = damage.Rect.localScale;
            myDamageScale = myDamage.Rect.localScale;
            inited = true;
        }

        void InitBuffWidgets()
        {
            // Fills the cache only once, in the order fire, stun, turret block, reload.
            if (BuffWidgets.Count > 0)
            {
                return;
            }
            BuffWidgets.Add(view.GetWidget("IconFire"));
            BuffWidgets.Add(view.GetWidget("IconStun"));
            BuffWidgets.Add(view.GetWidget("IconTowerBlock"));
            BuffWidgets.Add(view.GetWidget("IconReload"));
        }

        public void ApplyOptions(IOptions gameOptions = null)
        {
            // Without explicit options, positions are re-read from the current layout and the
            // stored game options are used.
            if (gameOptions == null)
            {
                flagPosition = view.GetWidget("Flag").Rect.anchoredPosition;
                unitTypePosition = view.GetWidget("ImageTypeTank").Rect.anchoredPosition;
                levelPosition = view.GetWidget("TextLevelTank").Rect.anchoredPosition;
                gameOptions = StaticContainer.Get<IOptions>(StaticType.Options);
            }
            displayUnitName = gameOptions.GetMarker(UnitMarkerType.UnitName);
            displayPlayerName = gameOptions.GetMarker(UnitMarkerType.Nick);
            displayUnitClass = gameOptions.GetMarker(UnitMarkerType.Class);
            displayLevel = gameOptions.GetMarker(UnitMarkerType.Level);
            displayFlag = gameOptions.GetMarker(UnitMarkerType.Flag);
            displayHP = gameOptions.GetMarker(UnitMarkerType.HP);

            // The texts and the flag also need fullInfo; the class icon, HP bar and background
            // depend only on the options.
            view.EnableWidget("TextNamePlayer", displayPlayerName && fullInfo);
            view.EnableWidget("ImageTypeTank", displayUnitClass);
            view.EnableWidget("TextTypeTank", displayUnitName && fullInfo);
            view.EnableWidget("TextLevelTank", displayLevel && fullInfo);
            view.EnableWidget("ProgressHP", displayHP);
            view.EnableWidget("Background", displayHP);
            view.EnableWidget("Flag", displayFlag && fullInfo);

            RecalculateWidgetsPositions();
        }

		void OnDebuff(Setting buffType, bool active)
		{
			// Makes sure the icon cache exists, so RefreshBuffWidgets can later hide these icons.
			InitBuffWidgets();

		switch(buffType)
		{
		case Setting.BurningDamage:
			view.EnableWidget("IconFire", active);
			break;
		case Setting.MovingSpeed:
			view.EnableWidget("IconStun", active);
			break;
		case Setting.TurretSpeed:
			view.EnableWidget("IconTowerBlock", active);
			break;
		case Setting.RPM:
			view.EnableWidget("IconReload", active);
			break;
	        // Unknown debuff types return before any layout change.
	        default:
		    return;
		}
			// The first active debuff turns the buffs row on and lays out the texts again, so that
			// Buffs gets placed above them.
			if(displayBuffs == false)
			{
				if(active == true)
				{
					displayBuffs = true;
					RecalculateWidgetsPositions();
				}
			}
		    RecalculateBuffsPositions();
		}
		void RecalculateBuffsPositions()
		{
			if(displayBuffs == false)
			{
				return;
			}
			
			// Collects the active icons in a fixed order: fire, stun, turret block, reload.
			List<RectTransform> rects = new List<RectTransform>();
			GetActiveDebuffWidgets("IconFire", ref rects);
			GetActiveDebuffWidgets("IconStun", ref rects);
			GetActiveDebuffWidgets("IconTowerBlock", ref rects);
			GetActiveDebuffWidgets("IconReload", ref rects);

			if (rects.Count != 0)
			{
			    view.EnableWidget("Buffs", true);
			}
			else
			{
				// With no active icons the row is hidden and the texts are laid out again without
				// it.
				displayBuffs = false;
				view.EnableWidget("Buffs", false);
				RecalculateWidgetsPositions();
			}

			RectTransform rect = null;
			for (int i = 0; i < rects.Count; ++i)
			{
				rect = rects[i];
				// Icons are centred along x, using each icon's height as its size and no spacing.
				rect.anchoredPosition = new Vector2(PSYTools.GetCenteredItemsPosition(rects.Count, i, rect.sizeDelta.y, 0f), 0f);
			}
		}

		void GetActiveDebuffWidgets(string buffType, ref List<RectTransform> widgets)
		{
			RectTransform rect = view.GetWidget(buffType).Rect;
			if(rect.gameObject.activeSelf == true)
			{
				widgets.Add(rect);
			}
		}

		public void SetDistance(int val)
		{
			// Positive values show the widget and write the text. Zero or less hides the widget
			// and returns, but if the widget is already hidden the text is still written.
			if(val > 0)
	        {
	             if(displayDistance == false)
				{
					displayDistance = true;
					view.EnableWidget("TestDistance", true);
				}
	        }
			else if(displayDistance == true)
		    {
				view.EnableWidget("TestDistance", false);
				displayDistance = false;
				return;
			}

	        view.SetWidget("TestDistance", val.ToString(), false);
		}

        public void SetScale(float val)
	    {
		   rectTransform.localScale = origScale * val;
	    }
	    void RecalculateWidgetsPositions()
	    {
			// Widgets to stack vertically at the end, in the order they are added.
			List<RectTransform> lWidgets = new List<RectTransform>();

			if(displayUnitName)
			{
				lWidgets.Add(view.GetWidget("TextTypeTank").Rect);
				// When the unit name is shown, the level is nested in it at a left-middle anchor
				// and its stored offset.
				if(displayLevel)
				{
				    RecalculateCombinedWidgets("TextLevelTank", "TextTypeTank", new Vector2(0f, 0.5f), levelPosition, false);
				}
			}
			else if(displayLevel)
			{
				// Without the unit name, the level moves to the name's parent, is anchored
				// bottom-centre at zero, and takes the name's place in the stack.
				lWidgets.Add(RecalculateCombinedWidgets("TextLevelTank", "TextTypeTank", new Vector2(0.5f, 0f), Vector2.zero, true));
			}
			
			if(displayPlayerName)
			{
				lWidgets.Add(view.GetWidget("TextNamePlayer").Rect);

				// The flag pairs with the player name in the same way the level pairs with the
				// unit name.
				if(displayFlag)
				{
					RecalculateCombinedWidgets("Flag", "TextNamePlayer", new Vector2(0f, 0.5f), flagPosition, false);
				}
			}
			else if (displayFlag)
			{
				lWidgets.Add(RecalculateCombinedWidgets("Flag", "TextNamePlayer", new Vector2(0.5f, 0f), Vector2.zero, true));
			}

			if(displayUnitClass)
			{
				view.GetWidget("ImageTypeTank").Rect.anchoredPosition = unitTypePosition;

				// Without the HP bar, the class icon is raised by the background's scaled height
				// plus 5: height 10 at scale 1 raises it by 15.
				if(displayHP == false)
				{
					RectTransform background = view.GetWidget("Background").Rect;
					RectTransform widget = view.GetWidget("ImageTypeTank").Rect;
					widget.anchoredPosition += new Vector2(0, (background.sizeDelta.y * background.localScale.y) + 5);
				}
			}
			
			if(displayBuffs)
			{
				if(lWidgets.Count > 0)
				{
					// Buffs sits one height above the last stacked widget, which is found again by
					// its object name; that spot is remembered for DisplayFullInfo.
					RectTransform last = view.GetWidget(lWidgets[lWidgets.Count - 1].name).Rect;
					view.GetWidget("Buffs").Rect.anchoredPosition = last.anchoredPosition + Vector2.up * last.sizeDelta.y;
					buffsrememberedPosition = view.GetWidget("Buffs").Rect.anchoredPosition;
				}
				else
				{
					view.GetWidget("Buffs").Rect.anchoredPosition = buffsPosition;
				}
			}

            {
                RectTransform rect = null;
                for (int i = 0; i < lWidgets.Count; ++i)
                {
                    rect = lWidgets[i];
                    // Places each stacked widget on y through PSYTools.GetCenteredItemsPosition,
                    // based on the original Buffs y, and resets x to 0.
                    rect.anchoredPosition = new Vector2(0f, PSYTools.GetCenteredItemsPosition(lWidgets.Count, i, rect.sizeDelta.y, 3f, buffsPosition.y, 1));
                }
            }
			
	    }

	    void RefreshBuffWidgets()
	    {
			if(unitIndicator == null)
			{
				return;
			}
			
		    // Hides every cached icon, then enables one icon per active debuff. The cache stays
		    // empty until a debuff message has arrived.
		    for(int i = 0; i < BuffWidgets.Count; i++)
			{
				BuffWidgets[i].Rect.gameObject.SetActive(false);
			}

			// The cast requires the indicator to also implement IUnitBehaviour; otherwise it
			// throws InvalidCastException.
			IUnitBehaviour iBehaviour = (IUnitBehaviour)unitIndicator;

			for (int i = 0; i < iBehaviour.ActiveDebuffs.Count; i++)
			{
	            switch (iBehaviour.ActiveDebuffs[i].Type)
			    {
			        case Setting.BurningDamage:
				        view.EnableWidget("IconFire", true);
				        break;
			        case Setting.MovingSpeed:
				        view.EnableWidget("IconStun", true);
				        break;
			        case Setting.TurretSpeed:
				        view.EnableWidget("IconTowerBlock", true);
				        break;
			        case Setting.RPM:
				        view.EnableWidget("IconReload", true);
				        break;
			        default:
				        break;
				}
			}
		RecalculateBuffsPositions();
	   }

	    RectTransform RecalculateCombinedWidgets(string wdgt_1, string wdgt_2, Vector2 wdgt_1_anchor, Vector2 pos, bool toParent)
	    {
			RectTransform rect = view.GetWidget(wdgt_1).Rect;
			// Equal min and max anchors make the anchor a single point, so anchoredPosition
			// becomes an offset from that point.
			rect.anchorMin = wdgt_1_anchor;
			rect.anchorMax = wdgt_1_anchor;
			// With toParent false, wdgt_1 is nested inside wdgt_2; with true, it becomes a sibling
			// of wdgt_2. anchoredPosition is then overwritten.
			rect.SetParent(toParent == false ? view.GetWidget(wdgt_2).Rect : view.GetWidget(wdgt_2).Rect.parent);
			rect.anchoredPosition = pos;
		    return rect;
	    }

	    void DisplayFullInfo(bool enableHpBar = false)
	    {
		    view.EnableWidget("TextNamePlayer", fullInfo && displayPlayerName);
		    view.EnableWidget("TextTypeTank", fullInfo && displayUnitName);
		    view.EnableWidget("TextLevelTank", fullInfo && displayLevel);
		    view.EnableWidget("Flag", fullInfo && displayFlag);

		    if(displayBuffs == true)
		    {
				// Buffs drops back to its original spot while details are hidden, and returns
				// above the texts when they show.
				view.GetWidget("Buffs").Rect.anchoredPosition = fullInfo == false ? buffsPosition : buffsrememberedPosition;
		    }
		
		    // This only ever switches the HP bar on, never off.
		    if(enableHpBar == true)
		    {
		   	    view.EnableWidget("ProgressHP", enableHpBar);
	            view.EnableWidget("Background", enableHpBar);
		    }
	    }

	    #region ISubscriber Members
        /// <summary>
        /// Reading always returns an empty string; setting it renames this GameObject.
        /// </summary>
        public string Description
        {
            get { return string.Empty; }
            set { name = value; }
        }

        public void Reaction(Message message, params object[] parameters)
        {
	        if(isHidden == true)
	        {
		        return;
	        }
            switch (message)
            {
                case Message.Hit:
					// Only hits on this label's own unit matter. A hit on a hidden or unavailable
					// unit destroys the view instead.
					IUnitIndicator ind = parameters.Get<IUnitIndicator>(0);
                    if (ind == null)
                    {
                        return;
                    }
                    if (ind != unitIndicator)
                    {
                        return;
                    }
                    if (ind.IsHidden || ind.IsAvailable == false)
                    {
                        view.Kill();
						return;
                    }
					// The hit counts as the local player's when the second int parameter equals
					// the local player id.
					bool myHit = (int)parameters.Get<int>(1) == StaticType.BattleController.Instance<IBattleController>().MyPlayerId;
					bool crit = (bool)parameters.Get<bool>(0);

					OnHit(parameters.Get<Clamper>(0), parameters.Get<float>(0), parameters.Get<int>(0), myHit, crit);
                    break;
                case Message.DeBuff:
                    IUIDeBuff buff = parameters.Get<IUIDeBuff>(0);
                    // Debuffs are shown only when they are flagged for notification and aimed at
                    // this unit; the bool parameter gives the new state.
                    if (buff.Notification == false)
                    {
                        return;
                    }
                    if (buff.Indicator != unitIndicator)
                    {
                        return;
                    }
                    OnDebuff(buff.Type, parameters.Get<bool>(0));
                    break;
            }
        }

        void OnHit(Clamper hp, float time, int delta, bool imAttacker, bool crit)
        {
	        view.SetWidget("ProgressHP", hp.Percent, false);
	        view.PlayAnimation(PSYAnimationEvent.Custom4);

	        // Kills any running flash so two tweens never write the colour at once. The new tween
	        // drives Hit to 1 over the given time and back again through the yoyo loop.
	        if(tweener != null)
	        {
		        tweener.Kill();
	        }
			tweener = DOTween.To(() => Hit, (float x) => Hit = x, 1f, time).SetLoops(2, LoopType.Yoyo);

			if (imAttacker == true)
			{
			    // While a total is in progress, further hits add to it: hits of 30 and 20 before
			    // the animation ends show 50. The first hit starts the total and sets the size,
			    // doubled on a crit, and later hits keep that size.
			    if(hpChangeMyDelta > -1)
				{
					hpChangeMyDelta += delta;
					myDamage.Set(hpChangeMyDelta, false);
				}
				else
				{
					hpChangeMyDelta = delta;
					myDamage.Set(hpChangeMyDelta, false);
					RectTransform rect1 = myDamage.Rect;
					rect1.localScale = myDamageScale * (crit == false ? 1f : 2f);
				}
			}
			else 
			{
				if(hpChangeDelta > -1)
				{
					hpChangeDelta += delta;
					damage.Set(hpChangeDelta, false);
				}
				else
				{
					hpChangeDelta = delta;
					damage.Set(hpChangeDelta, false);
					RectTransform rect = damage.Rect;
					rect.localScale = damageScale * (crit == false ? 1f : 2f);
				}
			}

            // When Custom5 or Custom2 completes, OnViewAnimationCompleted resets the matching
            // total.
            view.PlayAnimation(imAttacker ? PSYAnimationEvent.Custom5 : PSYAnimationEvent.Custom2);
        }

        protected override void OnDestroy()
        {
            // Unsubscribes from both sources and stops the flash, so nothing targets this object
            // after it is destroyed.
            if (unitIndicator != null)
            {
                unitIndicator.RemoveSubscriber(this);
            }
            StaticType.BuffDispatcher.Instance().RemoveSubscriber(this);
	        if(tweener != null)
	        {
		        tweener.Kill();
	        }
            base.OnDestroy();
        }
        #endregion
		
        public void SetDataMessageChat(string commandMessage)
        {
	    	// The command string serves as both the sprite name and the text; completion of
	    	// Custom3 hides the message again.
	    	view.SetWidget("ImageMessageChat", ARGUETools.LoadSprite(patchSprites, commandMessage), false);
			view.SetWidget("ChatMessage", commandMessage, false);
			view.EnableWidget("ChatMessage", true);
			view.PlayAnimation(PSYAnimationEvent.Custom3);
	    }

		Color BaseColor
     	{
         	get
         	{
				return unitIndicator.IsAlly == false ? enemyColor : allyColor;
             }
		 }
		
		float Hit
		{
			get
		    {
				// Returns the channel the setter changes, so the tween starts from the base
				// colour's own value.
				return unitIndicator.IsAlly ? BaseColor.r : BaseColor.g;
			}
            set
            {
				// Raises blue and one other channel to value. With the default green ally or red
				// enemy, value 1 gives white, so the flash fades to white and back.
				Color getColor = BaseColor;
				if(unitIndicator.IsAlly == true)
				{
					getColor.b = value;
					getColor.r = value;
				}
				else
				{
					getColor.b = value;
					getColor.g = value;
				}

				// Only widgets whose option is on are tinted; listWidgets needs at least five
				// entries when all options are on.
				if (displayPlayerName == true)
				{
					listWidgets[0].color = getColor;
				}

				if (displayUnitName == true)
				{
					listWidgets[1].color = getColor;
				}
				if(displayHP == true)
				{
					listWidgets[2].color = getColor;
				}
				if (displayLevel == true)
				{
					listWidgets[3].color = getColor;
				}
				if (displayUnitClass == true)
				{
					listWidgets[4].color = getColor;
				}
			}
        }

        protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
        {
            switch (e)
            {
	            case PSYAnimationEvent.Custom3: view.EnableWidget("ChatMessage", false); break;
	            case PSYAnimationEvent.Custom2: hpChangeDelta = -1; break;
		        case PSYAnimationEvent.Custom5: hpChangeMyDelta = -1; break;
	            // Enable restarts the distance timer, so the first check waits a full interval,
	            // and clears isHidden.
	            case PSYAnimationEvent.Enable: checkDistanceLastTime = Time.time; isHidden = false; break;
	            case PSYAnimationEvent.Disable: isHidden = true; break;
            }
        }

        protected override void OnViewActivate()
        {
            // Rebuilds the debuff icons from the unit's current debuffs each time the view
            // activates.
            RefreshBuffWidgets();
        }
    }
}
