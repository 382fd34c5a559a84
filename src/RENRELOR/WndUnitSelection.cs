/*
 * Battle unit-selection window. It shows the player's units, plus placeholders for empty slots, in
 * a bottom row, and both teams' players in a left and a right panel. OnSetup reads the show cause,
 * the unit list and an optional countdown, and Init lays the window out according to the cause. A
 * once-per-second tick drives the countdown text, and a ten-second tick refreshes the player
 * lists. Clicking a usable unit raises UnitBattleSelected. The back button switches to spectating
 * when no units are alive and navigates back otherwise.
 */
using System;
using System.Collections.Generic;
using Rewired;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

namespace RENRELOR
{
	public class WndUnitSelection : ARController
	{
		/// <summary>
		/// Static, so it is shared by every instance. OnSetup overwrites it each time the window is
		/// set up.
		/// </summary>
		public static WindowShowCause Cause;
		public Sprite eyeSprite;
		public int spacing = 20;
		public int itemSize = 320;
		public Transform gridL, gridR;
		public RectTransform bottomPart;
		public ARController buttonBack, buttonQuit, panelL, panelR, scrollRect, itemsParent;
		public Color allDeadColor = Color.red;
		private bool allDead;

		/// <summary>
		/// Seconds left in the battle-start countdown. -1 means no countdown is running.
		/// </summary>
		private int autoClose = -1;

		private List<ARController> items = new List<ARController>();
		private List<IUIItemBottom> content = new List<IUIItemBottom>();
		/// <summary>
		/// Keyed by player ID, so each player gets exactly one row across repeated refreshes.
		/// </summary>
		private Dictionary<int, ItemBattlePlayer> players = new Dictionary<int, ItemBattlePlayer>();
		/// <summary>
		/// Cleared and regrouped on every UpdatePlayers call.
		/// </summary>
		private Dictionary<int, List<IUIPlayer>> playersByTeam = new Dictionary<int, List<IUIPlayer>>();
		protected override void OnSetup(PSYParams param)
		{
			Cause = param.Get<WindowShowCause>();
			allDead = !ExtensionMethods.Instance<IGameController>(StaticType.GameController).HasAliveUnits;
			List<IUIUnit> list = param.Get<List<IUIUnit>>();
			if(list != null)
			{
				// The content list is replaced only when a unit list is passed; otherwise the
				// earlier content stays.
				content = list.Cast<IUIItemBottom>().ToList();
			}
			// A countdown is taken only for the UnitSelection cause, and only when the parameters
			// contain an int.
			if(Cause == WindowShowCause.UnitSelection && param.Contains<int>())
			{
				autoClose = param.Int;
			}

			PSYParams p = new PSYParams();
			p.Add(ButtonKey.Fire1);
			p.Add(ButtonMode.Up);
			PSYGUI.Event(PSYEvent.Button, p);
		}
		
		protected override void Init()
		{
			// Appends one placeholder per empty profile slot, with ID -1. Clicks on these
			// placeholders are ignored.
			for(int i = 0; i < StaticContainer.Profile.EmptySlots; i++)
			{
				content.Add(new UIUnitSlot("UI_EmptySlot", -1));
			}

			PSYGUI.Event(PSYEvent.SoundRequestUI, sound.ToParam());
			view.EnableWidget("Line2", Cause == WindowShowCause.UnitSelection);
			switch(Cause)
			{
			case WindowShowCause.UserInput:
				// User-opened layout: both panels are shown at full scale, open animations run
				// instantly and the bottom row is hidden.
				panelL.Rect.localScale = Vector2.one;
				panelR.Rect.localScale = Vector2.one;
				ShowTopIndicators();
				EnableQuickAppearMode();
				buttonBack.view.Open(false);
				bottomPart.gameObject.SetActive(false);
				break;
			case WindowShowCause.UnitSelection:
				// The panels start at zero scale here, and the unit row is built by UpdateTanks.
				panelL.Rect.localScale = Vector2.zero;
				panelR.Rect.localScale = Vector2.zero;
				if(allDead)
				{
					buttonBack.view.Open(false);
				}
				ShowTopIndicators();
				if(autoClose > 0)
				{
					view.SetWidget("Text", PSYGUI.Localize("UI_BattleStartsIn") + " " + PSYTools.GetDigitTimeString(autoClose, 2));
				}
				UpdateTanks();
				break;
			case WindowShowCause.BattleEnd:
				view.SetWidget("Title", "UI_BattleFinished");
				UpdateTanks();
				break;
			default:
				ShowTopIndicators();
				buttonBack.view.Open(false);
				break;
			}

			if(allDead)
			{
				buttonBack.view.SetWidget("Background", eyeSprite, true);
				buttonBack.view.SetWidget("Text", "UI_SpectatorMode");
			}
			UpdatePlayers();
			// Starts the update ticks that UpdateEventHandler consumes.
			EnableUpdate(true, false);
		}
		
		private void ShowTopIndicators()
		{
			// Both indicator windows are placed just after this window in sibling order.
			PSYGUI.SetWindowSiblingIndex(PSYWindow.BattleIndicatorCommands, transform.GetSiblingIndex() + 1);
			PSYGUI.SetWindowSiblingIndex(PSYWindow.BattleScoreOfCommand, transform.GetSiblingIndex() + 1);
		}

		/// <summary>
		/// Zeroes delays and durations on the panels, their scroll children, the scroll rect and
		/// the window, so everything opens at once.
		/// </summary>
		private void EnableQuickAppearMode()
		{
			panelL.view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, 0);
			panelL.view.SetAnimationDelay(PSYAnimationEvent.Open, 0);
			panelL.view.SetAnimationTime(PSYAnimationEvent.Open, 0);
			panelL.GetChild(PSYItem.Scroll).view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, 0);
			panelL.GetChild(PSYItem.Scroll).view.SetAnimationTime(PSYAnimationEvent.Open, 0);
			panelR.view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, 0);
			panelR.view.SetAnimationDelay(PSYAnimationEvent.Open, 0);
			panelR.view.SetAnimationTime(PSYAnimationEvent.Open, 0);
			panelR.GetChild(PSYItem.Scroll).view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, 0);
			panelR.GetChild(PSYItem.Scroll).view.SetAnimationTime(PSYAnimationEvent.Open, 0);
			scrollRect.view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, 0);
			scrollRect.view.SetAnimationTime(PSYAnimationEvent.Open, 0);
			view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, 0);
			view.SetAnimationTime(PSYAnimationEvent.Open, 0);
		}
		
		#region - Events
		public override void PSYEventHandler(PSYEvent e, PSYParams param)
		{
			switch(e)
			{
			case PSYEvent.LayoutRequest:
				EnableEvents(false);
				break;
			case PSYEvent.ToHangar:
				EnableUpdate(false, false);
				break;
			case PSYEvent.PrepareToEndBattle:
				PSYGUI.Hide(PSYWindow.UnitSelection);
				break;
			}
		}

		protected override void UpdateEventHandler (PSYUpdateType type)
		{
			switch(type)
			{
			case PSYUpdateType.Sec1:
				// For example, starting at 12, the first two ticks only count down. At 10 the text
				// appears and Custom5 plays, then the text updates through 0. After that autoClose
				// becomes -1 and further ticks do nothing.
				if(autoClose >= 0)
				{
					if(autoClose == 10)
					{
						view.EnableWidget("Text", true);
						view.PlayAnimation(PSYAnimationEvent.Custom5);
					}
					if(autoClose <= 10)
					{
						view.SetWidget("Text", PSYGUI.Localize("UI_BattleStartsIn") + " " + PSYTools.GetDigitTimeString(autoClose, 2));
					}
					autoClose--;
				}
				break;
			case PSYUpdateType.Sec10:
				UpdatePlayers();
				break;
			}
		}

		protected override void OnChildClick(PSYViewEventArgs e)
		{
			switch(e.item)
			{
			case PSYItem.Bottom:
				// Empty slots and destroyed units cannot be selected. Any entry that is not a slot
				// is cast to IUIUnit.
				if(content[e.index] is IUIUnitSlot)
				{
					break;
				}
				if(((IUIUnit)content[e.index]).IsDestroyed)
				{
					break;
				}
				// Disables the scroll and events after a selection, so no second unit can be
				// picked.
				scrollRect.view.Disable(false);
				EnableEvents(false);
				PSYGUI.Event(PSYEvent.UnitBattleSelected, content[e.index].ID.ToParam());
				break;
			case PSYItem.Button:
				switch(e.index)
				{
				case 0:
					if(allDead)
					{
						PSYGUI.Event(PSYEvent.Button, ButtonKey.Spectator.ToParam());
						PSYGUI.Hide(PSYWindow.UnitSelection);
					}else
					{
						ARGUEManager.NavigateBack();
					}
					break;
				// Buttons 1 and 22 both open the quit-to-hangar message box.
				case 1:
				case 22:
					WndMessageBox.MB_QuitToHangar();
					break;
				}
				break;
			}
		}
		#endregion
		private void UpdatePlayers()
		{
			List<IUIPlayer> playersList = ExtensionMethods.Instance<IPlayerListController>(StaticType.PlayerListController).Players;
			
			if(playersList != null)
			{
				playersByTeam.Clear();
				IUIPlayer p = null;
				List<IUIPlayer> list = null;
				
				for(int i = 0; i < playersList.Count; i++)
				{
					p = playersList[i];
					// TryGetValue sets list to null for a team that has not been seen yet, which
					// triggers creation of its list.
					playersByTeam.TryGetValue(p.Team, out list);
					if(list == null)
					{
						list = new List<IUIPlayer>();
						playersByTeam.Add(p.Team, list);
					}
					list.Add(p);
				}
				
				foreach(KeyValuePair<int, List<IUIPlayer>> kvp in playersByTeam)
				{
					// The local player's team goes to the left panel; every other team goes to the
					// right.
					CreateItemsPlayerList(kvp.Key, StaticContainer.GameManager.Team == kvp.Key);
				}
			}
		}
		
		private void CreateItemsPlayerList(int team, bool myTeam)
		{
			ItemBattlePlayer item = null;
			ARController list = myTeam ? panelL : panelR;
			Transform grid = myTeam ? gridL : gridR;
			List<IUIPlayer> teamList = playersByTeam[team];
			
			for(int i = 0; i < teamList.Count; i++)
			{
				IUIPlayer player = teamList[i];
				// Rows are created only for player IDs that do not have one yet.
				if(!players.ContainsKey(player.ID))
				{
					item = (ItemBattlePlayer)list.AddChild(PSYItem.BattlePlayer, grid);
					item.Setup(player.ToParam());
					players[player.ID] = item;
				}
			}

			// SortPlayers also reorders teamList in place, and it returns a new list grouped by
			// class.
			teamList = SortPlayers(teamList);
			
			for(int i = 0; i < teamList.Count; i++)
			{
				IUIPlayer player = teamList[i];
				if(player == null)
				{
					Debug.LogError("Player is null: " + i, this);
					continue;
				}
				if(player.UnitName == "NOT_SELECTED")
				{
					Debug.LogError("player: " + player.Name + ", unit: " + player.UnitName + ", isDead: " + player.IsDestroyed + ", isBot: " + player.IsBot);
				}
				if(players.TryGetValue(player.ID, out item))
				{
					// The row's sibling order follows the sorted order, so the UI matches the
					// sort.
					item.Rect.SetSiblingIndex(i);
					item.UpdateUI(player);
				}
			}
		}

		/// <summary>
		/// Sorts by UnitClass in descending order, then sorts each run of equal class by UnitLevel
		/// in descending order and concatenates the runs. For example, classes 2,2,1 with levels
		/// 3,5,4 come out with levels 5,3,4.
		/// </summary>
		private List<IUIPlayer> SortPlayers(List<IUIPlayer> teamList)
		{
			List<IUIPlayer> list = new List<IUIPlayer>(teamList.Count);
			IUIPlayer player = null;
			List<IUIPlayer> classList = new List<IUIPlayer>();
			
			if(teamList.Count == 0)
			{
				return list;
			}
			
			// The lambda's parameters are swapped, which makes the comparison descending.
			teamList.Sort((two, one) => { return one.UnitClass.CompareTo(two.UnitClass); });
			player = teamList[0];
			UnitClass currentClass = player.UnitClass;
			
			for(int i = 0; i < teamList.Count; i++)
			{
				player = teamList[i];
				if(player == null)
				{
					Debug.LogError("Player is null: " + i, this);
					continue;
				}
				// The last player closes the final run. If its class differs, the pending group is
				// flushed first, and then the player forms a group of its own.
				if(i == teamList.Count - 1)
				{
					if(player.UnitClass != currentClass)
					{
						classList.Sort((two, one) => { return one.UnitLevel.CompareTo(two.UnitLevel); });
						list.AddRange(classList);
						classList.Clear();
					}
					classList.Add(player);
					classList.Sort((two, one) => { return one.UnitLevel.CompareTo(two.UnitLevel); });
					list.AddRange(classList);
					break;
				}else if(player.UnitClass != currentClass)
				{
					classList.Sort((two, one) => { return one.UnitLevel.CompareTo(two.UnitLevel); });
					list.AddRange(classList);
					classList.Clear();
					currentClass = player.UnitClass;
				}
				classList.Add(player);
			}

			return list;
		}

		private void UpdateTanks()
		{
			// Kills the existing unit rows before rebuilding them from content.
			for(int i = 0; i < items.Count; i++)
			{
				items[i].view.Kill();
			}
			items.Clear();
			
			if(content.Count == 0)
			{
				return;
			}
			
			scrollRect.view.Open(false);
			// With more than six units, the items parent is pivoted on its left edge and stretched
			// vertically.
			if(content.Count > 6)
			{
				itemsParent.Rect.pivot = new Vector2(0f, 0.5f);
				itemsParent.Rect.anchorMin = new Vector2(0.0f, 0f);
				itemsParent.Rect.anchorMax = new Vector2(0.0f, 1f);
			}
			for(int i = 0; i < content.Count; i++)
			{
				AddItem(content[i]);
			}
			if(allDead)
			{
				view.SetWidget("Line", allDeadColor);
				view.SetWidget("Line2", allDeadColor);
				view.SetWidget("ChooseTankText", "UI_NoAvailableTanks");
			}
		}
		
		#region - Animations
		protected override void OnViewAnimationCompleted (PSYController cont, PSYAnimationEvent e)
		{
			// Reacts only to button 22. After its open animation, Custom1 replays each time it
			// completes.
			if(cont.view.index != 22 || cont.view.item != PSYItem.Button)
			{
				return;
			}
			switch(e)
			{
			case PSYAnimationEvent.Open:
				cont.view.PlayAnimation(PSYAnimationEvent.Custom1);
				break;
			case PSYAnimationEvent.Custom1:
				cont.view.PlayAnimation(PSYAnimationEvent.Custom1);
				break;
			}
		}
		#endregion
		
		private void AddItem(IUIItemBottom content)
		{
			ARController child = (ARController)itemsParent.AddChild(PSYItem.Bottom);
			child.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
			child.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
			child.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
			// The index is zero-based and matches the content position, because items is rebuilt
			// in content order. OnChildClick uses it to index content.
			child.view.index = items.Count;
			items.Add(child);
			child.Set(content.ToParam().Add(true));
			child.monopolist = true;
		}
	}
}
