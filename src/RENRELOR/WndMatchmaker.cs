/*
 * Matchmaking window. Init fits the open animation to screen width, builds one row per UnitClass,
 * shows a strip of bought tanks and, in some builds, a clickable map list. MatchMakerUpdate events
 * set the estimated time, start per-second ticks and refresh the per-class counts. Each tick
 * advances the elapsed time shown in the title.
 */
using PSYExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENRELOR
{
	public class WndMatchmaker : ARController
	{
		public ARController scrollRect;
		public ARController itemsParent;
		/// <summary>
		/// time counts ticks since updates were enabled; estimatedTime holds the latest update's
		/// value, and both are formatted with ToTime.
		/// </summary>
		private int time;
		private int estimatedTime;
		private Dictionary<UnitClass, ARController> classItems = new Dictionary<UnitClass, ARController>();
		private List<IUIItemBottom> content = new List<IUIItemBottom>();
		public int spacing = 20;
		public int itemSize = 320;
		private List<ARController> items = new List<ARController>();

		[SerializeField]
		private int countForStart = 6;

		[SerializeField]
		private float maximumStartTime = 15f;

		//--------------------------------------

		protected override void Init()
		{
			// Screen width in reference units, with height scaled to the reference height: a
			// 2560x1080 screen with a reference height of 1080 gives 2560.
			var width = Screen.width * PSYGUI.ReferencedScaledResolution.y / Screen.height;

			view.SetAnimationValue(PSYAnimationEvent.Open, 0f, new Vector4(width, 340f, 0f, 0f));
			view.SetAnimationValue(PSYAnimationEvent.Open, 1f, new Vector4(width, 6f, 0f, 0f));
			view.SetAnimationValue(PSYAnimationEvent.Open, 2f, new Vector4(width, 6f, 0f, 0f));

			//------------------

			ARController c = null;
			// The index is cast to UnitClass, so this relies on the enum values running 0 to N-1.
			// Rows step down 90 units from y 140: 140, 50, -40 and so on.
			for (int i = 0; i < PSYTools.EnumSize(typeof(UnitClass)); i++)
			{

				c = (ARController)AddChild(PSYItem.Matchmaker, null, string.Empty);
				c.view.index = i;
				classItems[(UnitClass)i] = c;
				c.transform.localPosition = new Vector3(-200f, 140 - 90 * i, 0f);
				c.view.SetWidget("Icon", ARGUETools.LoadSprite("Common/Q2", "TankType_" + (UnitClass)i));
				c.view.SetWidget("Text", "UI_TankClass_" + (UnitClass)i);
				c.view.SetWidget("Value", "0");
			}

			view.SetWidget("Title", PSYGUI.Localize("UI_SearchingForPlayers") + " 00:00 (" + estimatedTime.ToTime() + ")");

			UpdateTanks();

			// The map list appears in debug builds outside the editor, or in the editor when the
			// UI is not Steam.
			if ((!Application.isEditor && Debug.isDebugBuild) || (Application.isEditor && !StaticType.UI.Instance<IUI>().IsSteam))
				ShowMaps();
		}

		protected override void OnChildClick(PSYViewEventArgs e)
		{
			if (e.item == PSYItem.Map)
				PSYGUI.Event(PSYEvent.LoadMapRequest, PSYTools.ToParam(((ItemMap)e.controller).map.Path.ToString()).Add(((ItemMap)e.controller).map.ID));
		}

		protected override void UpdateEventHandler(PSYUpdateType type)
		{
			if (type != PSYUpdateType.Sec1) return;

			time++;

			view.SetWidget("Title", PSYGUI.Localize("UI_SearchingForPlayers") + " " + time.ToTime() + " (" + estimatedTime.ToTime() + ")");
		}

		public override void PSYEventHandler(PSYEvent e, PSYParams param)
		{
			switch (e)
			{
				case PSYEvent.MatchMakerUpdate:
					// Updates carrying a bool are ignored entirely.
					if (param.Contains<bool>()) break;
					estimatedTime = param.Int;
					EnableUpdate(true);

					UpdateClasses(param.Get<Dictionary<UnitClass, int>>(0));
					break;
			}
		}

		private void UpdateClasses(Dictionary<UnitClass, int> dict)
		{
			// Only classes present in the dictionary change; the other rows keep their last value.
			foreach (var cont in dict) classItems[cont.Key].view.SetWidget("Value", cont.Value);
		}

		private void ShowMaps()
		{
			var temp = StaticContainer.SceneManager.BattleMaps;
			for (int i = 0; i < temp.Count; i++)
			{
				// Only active Battle maps are listed. The y offset uses the list index, so skipped
				// maps leave gaps.
				if (!temp[i].IsActive) continue;
				if (temp[i].MapType != MapType.Battle) continue;

				var item = (ARController)AddChild(PSYItem.Map, null, string.Empty);
				item.Rect.anchoredPosition = new Vector3(100f, -190 - 120 * i, 0f);
				item.Setup(PSYTools.ToParam(temp[i]));
			}
		}

		private void UpdateTanks()
		{
			content = ARGUEStatic.Units.Cast<IUIItemBottom>().ToList();

			// Iterates backwards so RemoveAt doesn't shift entries not yet checked; only Bought
			// units remain.
			for (int i = content.Count - 1; i >= 0; i--)
				if (content[i].Status != Status.Bought) content.RemoveAt(i);

			for (int i = 0; i < content.Count; i++) AddItem(content[i]);

			// Width is max(screen width, n*itemSize + (n+1)*spacing): 5 items give 5*320 + 6*20 =
			// 1720.
			itemsParent.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.Max(Screen.width, itemSize * items.Count + spacing * (items.Count + 1)), 0f);
		}

		private void AddItem(IUIItemBottom content)
		{
			var item = (ARController)itemsParent.AddChild(PSYItem.Bottom, null, string.Empty);
			// Items don't block raycasts, so they take no pointer input.
			item.GetComponent<CanvasGroup>().blocksRaycasts = false;

			item.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
			item.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
			item.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
			// The parameter content shadows the field, so this.content.Count is the total item
			// count. Together with this item's index, size and spacing, it gives the centred x
			// position.
			item.transform.localPosition = new Vector3(this.content.Count.GetCenteredItemsPosition(items.Count, itemSize, spacing), 0f, 0f);
			// The index is set before Add, so it equals the item's position in items.
			item.view.index = items.Count;
			items.Add(item);

			item.Set(PSYTools.ToParam(content));
		}
	}
}
