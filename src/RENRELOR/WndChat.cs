/*
 * Builds and drives a chat window with one ChatPanel per chat tab, sticker kits with selector
 * icons, and a popup of actions on a chat author. Init creates the tab panels, builds the kits
 * through CreateSmiles and builds the popup buttons; it must run before any click, because every
 * handler reads the panels, kitIcons and kitPanels dictionaries it fills. Clicks arrive in
 * OnChildClick, which first closes an open popup and then routes by item type and button index.
 * Tab switches go through TabClicked, which swaps currentPanel and turns the input on or off
 * depending on the tab chat's error message. Typed text and stickers both leave through a UI data
 * request and an OutgoingChatMessage event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
	public class WndChat : ARController
	{
		[SerializeField]
	    private PanelTitle title;
		[SerializeField]
		private InputField input;
		[SerializeField]
		private ARInput inputCont;
		[SerializeField] 
		private ARController groupSmile;
		[SerializeField]
		private ARController groupChat;
		[SerializeField]
		private ChatPanel chatPanelPrefab;
		[SerializeField]
		private ARController kitPanelPrefab;
		[SerializeField]
		private ARController smilePrefab;
		[SerializeField]
		private ARController kitIconPrefab;
		[SerializeField]
		private ARController kitButton;
		[SerializeField]
		private ARController popup;
		[SerializeField]
		private RectTransform kitIconsParent;

		/// <summary>
		/// Popup actions in display order; entry n becomes a popup child with view index 100 + n,
		/// which OnChildClick maps to cases 100 to 104 and UpdateButtons relabels.
		/// </summary>
		[SerializeField]
		private List<ChatButton> popupButtons;
		[SerializeField]
		private ARController popupButtonPrefab;
		[SerializeField]
		private ARController buttonSmile;

		/// <summary>
		/// Chat item the popup was opened for; HidePopup does not clear it, so actions 100 to 104
		/// still read its player after the popup closes.
		/// </summary>
		private ItemChat lastSelecteditem;

		[SerializeField] 
		private int stickerSize = 280;

		/// <summary>
		/// Set from a kit ID and used as a key into kitIcons and kitPanels, and also used as an
		/// index into smileKits and as the BuyStickerKit parameter.
		/// </summary>
		private int currentKitPanel;

		/// <summary>
		/// Total popup length along Y: 132 per button, used as the background height and to compute
		/// popupYRestriction.
		/// </summary>
		private int popupWidth = 0;
		/// <summary>
		/// Lowest (x) and highest (y) anchored Y for the popup centre, so the whole popup stays on
		/// screen; for example, 4 buttons (528) on a 1080-high screen give (-276, 276).
		/// </summary>
		private Vector2 popupYRestriction = Vector2.zero;
		
		private ChatPanel currentPanel;
		
		private IUIChat currentChat;
		private ChatTab currentTab;
		private ChatTab[] tabs;
		private IUISmile[] smiles;
		private IUISmileKit[] smileKits;
		/// <summary>
		/// Player IDs collected by popup action 100 while their names are appended to the input
		/// text.
		/// </summary>
		private List<int> recipientID = new List<int>();
	    /// <summary>
	    /// Text of the last sent message; OutgoingMessage ignores an identical resend.
	    /// </summary>
	    private string lastSended = string.Empty;

		private Dictionary<int, ARController> kitIcons = new Dictionary<int, ARController>();
		private Dictionary<ChatTab, ChatPanel> panels = new Dictionary<ChatTab, ChatPanel>();
		private Dictionary<int, ARController> kitPanels = new Dictionary<int, ARController>();
		
		#region override
		/// <summary>
		/// Panels are created inactive, and TabClicked(0) then shows the first one, so tabs[0] must
		/// have chat data or the panels lookup throws.
		/// </summary>
		protected override void Init()
		{
			tabs = StaticContainer.Get<IChatController>(StaticType.ChatController).Tabs;
			// Tab names passed to the title as its option list.
			List<string> l = new List<string>();
			int n;
			for (n = 0; n < tabs.Length; n++)
			{
				l.Add(tabs[n].ToString());
			}

			IUIChat c = null;
			// Only tabs with an entry in the controller's Chat dictionary get a panel, and any tab
			// later selected must be one of them.
			for (n = 0; n < tabs.Length; n++)
			{
				if (StaticContainer.Get<IChatController>(StaticType.ChatController).Chat.TryGetValue(tabs[n],out c))
				{
					PSYDebug.Log(PSYDebug.Source.Temp, "INIT CHAT {0}: {1} messages", tabs[n], c.Items.Count);
					ChatPanel p = groupChat.AddChild(chatPanelPrefab) as ChatPanel;
					p.SetChat(c, tabs[n]);
					panels[tabs[n]] = p;
					p.gameObject.SetActive(false);
					p.transform.SetSiblingIndex(3);
					p.stickerSize = stickerSize;
				}
			}

			title.Set(PSYParams.New(l, 0, "Chat"));
			TabClicked(0);

			CreateSmiles();
			kitButton.view.Open(false);

			ARController b = null;
			// Non-moderators lose the last configured action, so the popup has one child fewer;
			// UpdateButtons only touches index 104 when more than four remain.
			if (!StaticContainer.Get<IProfile>(StaticType.Profile).IsModerator)
			{
				popupButtons.RemoveAt(popupButtons.Count-1);
			}

			for (n = 0; n < popupButtons.Count; n++)
			{
				b = popup.AddChild(popupButtonPrefab) as ARController;
				// Buttons sit in one column at x = 220, placed with a 122 step; passing Count - n
				// - 1 reverses the list order along Y.
				b.Rect.anchoredPosition = new Vector2(220, PSYTools.GetCenteredItemsPosition(popupButtons.Count, (popupButtons.Count - n - 1), 122, 0));
				b.view.index = 100 + n;
				b.view.SetWidget("Text", popupButtons[n].key, false);
				b.view.SetWidget("Background", popupButtons[n].sprite, false);
				b.view.Open(false);
			}

			// For example, 5 buttons give 660, and 4 give 528.
			popupWidth = popupButtons.Count*132;
			popup.view.GetWidget("Background").SetSize(new Vector2(440, popupWidth));
			popupYRestriction = new Vector2(-Screen.height/2 + popupWidth/2, Screen.height/2 - popupWidth/2);
		}

		protected override void InitNonSteam()
		{
			
		}

		#endregion
		
		/// <summary>
		/// Builds, for each kit, a scrollable sticker panel under groupSmile and a selector icon
		/// under kitIconsParent, both keyed by kit ID. Each sticker carries its item ID as view
		/// index and its sprite name as Tag, and OnChildClick sends both values. The closing
		/// EnableKit(0) first reads key 0 from kitIcons and kitPanels and index 0 of smileKits, so
		/// an empty kit list or no kit with ID 0 makes it throw.
		/// </summary>
		private void CreateSmiles()
		{
			smileKits = ExtensionMethods.Instance<IChatController>(StaticType.ChatController).SmileKits;

			IUISmileKit kit = null;
			ARController panel = null, child = null;
			for (int n = 0; n < smileKits.Length; n++)
			{
				kit = smileKits[n];
				panel = groupSmile.AddChild(kitPanelPrefab) as ARController;
				kitPanels[kit.ID] = panel;
				panel.name = "Kit_" + kit.ID;
				panel.view.Open(false);
				panel.view.SetWidget("Title", kit.Name, false);
				for (int j = 0; j < kit.Items.Length; j++)
				{
					child = panel.AddChild(smilePrefab, panel.GetComponent<ScrollRect>().content) as ARController;
					child.view.index = kit.Items[j].ID;
					child.Tag = kit.Items[j].Sprite.name;
					child.name = "Sticker_" + kit.Items[j].ID + "_" + child.tag;
					child.view.SetWidget("Image", kit.Items[j].Sprite, false);
				}

				child = AddChild(kitIconPrefab, kitIconsParent) as ARController;
				child.view.index = kit.ID;
				child.view.SetWidget("Image", kit.Sprite, false);
				child.name = "KitIcon_"+ kit.ID;
				child.view.item = PSYItem.SmileKit;
				// Bought kits show the "Icon" widget on their selector.
				if (kit.Status==Status.Bought)
				{
					child.view.EnableWidget("Icon",true);
				}
				if (n==0)child.view.Select(false);
				kitIcons[kit.ID] = child;
			}

			EnableKit(0);
			
		}
		
		/// <summary>
		/// Undoes what opening the popup did: re-enables vertical scrolling of the current panel
		/// and plays Deselect on the item that had been selected.
		/// </summary>
		private void HidePopup()
		{
			popup.view.Disable(false);
			currentPanel.sRect.vertical = true;
			
		    if (lastSelecteditem != null)
		    {
		        lastSelecteditem.view.PlayAnimation(PSYAnimationEvent.Deselect);
		    }
		}

        #region overrides

        public override void PSYEventHandler(PSYEvent e, PSYParams param)
        {
            base.PSYEventHandler(e, param);

            switch (e)
            {
                // Showing the Stat page hides the title and the chat and ceases the input;
                // OnWindowClosed for StatPlayer reverses each step.
                case PSYEvent.Page:
                    if (param.Get<ARPage>(0,null,true)== ARPage.Stat)
                    {
                        title.view.Disable(false);
                        currentPanel.view.Disable(false);
                        inputCont.view.PlayAnimation(PSYAnimationEvent.Cease);
                    }
                    break;
            }
        }
        
        protected override void OnWindowClosed(PSYWindow wnd)
        {
            if (wnd != PSYWindow.StatPlayer) return;
            title.view.Enable(false);
            currentPanel.view.Enable(false);
            inputCont.view.PlayAnimation(PSYAnimationEvent.Actuate);
        }

	    protected override void OnChildClick(PSYViewEventArgs e)
		{
			// Read before HidePopup so that a click while the popup is open closes it, and a
			// chat-item click in that state only closes it without reopening.
			bool popupEnabled = popup.view.isEnabled;
			if (popupEnabled) HidePopup();

			switch (e.item)
			{
				case PSYItem.Chat:
					if (!popupEnabled)
					{
						lastSelecteditem = (ItemChat)e.controller;

					    // Only authors whose player type is not Normal get the popup.
					    if (lastSelecteditem.Content.Player.Type == PlayerType.Normal)
					    {
					        return;
					    }

					    Vector2 pos = e.controller.Rect.anchoredPosition;
                        // Item Y plus the scroll content offset, minus half the screen height plus
                        // 100, then clamped; for example, y = -300, offset 500 and height 1080
                        // give -240, which stays inside (-276, 276).
                        int posY = (int)Mathf.Clamp(pos.y + panels[currentTab].itemsParentPos.anchoredPosition.y - Screen.height / 2 + 100, popupYRestriction.x, popupYRestriction.y);
						popup.Rect.anchoredPosition = new Vector2(-270, posY);
						if (!popup.view.isOpened)
						{
							popup.view.Open(false);
						}
						popup.view.Enable(false);
						UpdateButtons();

						// The position was computed from the scroll offset at open time, so
						// scrolling is frozen until HidePopup.
						currentPanel.sRect.vertical = false;

						lastSelecteditem.view.PlayAnimation(PSYAnimationEvent.Select);
					}
					break;
				case PSYItem.Smile:
					// Stickers from a kit that has not been bought do nothing.
					if (smileKits[currentKitPanel].Status != Status.Bought)
					{
						return;
					}
					groupSmile.view.Disable(false);
					ARGUETools.DataRequest(DataType.UI, DataKey.SetChatMessage, currentTab, ((ARController)e.controller).Tag, e.index);
					PSYGUI.Event(PSYEvent.OutgoingChatMessage, PSYParams.New(((ARController)e.controller).Tag, e.index));
					break;
				case PSYItem.SmileKit:
				    if (currentKitPanel == e.index) return;
					EnableKit(e.index);
					break;
				case PSYItem.Tab:
					if (currentTab!=tabs[e.index])
					TabClicked(e.index);
					break;
				case PSYItem.Button:
					// Button indices: 11 sends the typed text, 22 toggles the sticker group, 33
					// joins a clan, 55 buys the shown kit, and 100 to 104 are the popup actions on
					// lastSelecteditem.
					switch (e.index)
					{
					    case 11:
					        OutgoingMessage(input.text);
					        break;
						case 22:
							if (!groupSmile.view.isEnabled)
							{
								groupSmile.view.Enable(false);
							}
							else
							{
								groupSmile.view.Disable(false);
							}
						    break;
						case 33:
							PSYGUI.Event(PSYEvent.PlayerRequest, PSYParams.New(PlayerActionRequest.JoinClan));
							break;
						case 55:
							PSYGUI.Event(PSYEvent.BuyStickerKit, PSYParams.New(currentKitPanel));
							break;
						case 100:
							input.text = input.text + lastSelecteditem.Content.Name+", ";
						    recipientID.Add(lastSelecteditem.Content.Player.ID);
							break;
						case 101:
						    PSYGUI.Event(PSYEvent.PlayerRequest, PSYParams.New(lastSelecteditem.Content.Player.ID, PlayerActionRequest.AddFriend));
						    break;
						case 102:
							ARGUETools.DataRequest(DataType.UI, DataKey.PlayerStat, lastSelecteditem.Content.Player.ID);
						    break;
						case 103:
							PSYGUI.Event(PSYEvent.PlayerRequest, PSYParams.New(lastSelecteditem.Content.Player.ID, PlayerActionRequest.BlackList));
						    break;
						case 104:
							PSYGUI.Event(PSYEvent.PlayerRequest, PSYParams.New(lastSelecteditem.Content.Player.ID, PlayerActionRequest.Ban));
						    break;
					}
					break;
			}
		}

		/// <summary>
		/// Enables each popup action, using the same 100-based indices given in Init, and sets the
		/// friend, blacklist and ban labels to add or remove according to the selected player's
		/// current state.
		/// </summary>
		private void UpdateButtons()
		{
			UpdateButton(100, true);
			UpdateButton(101, true);
			popup.GetChild(101).view.SetWidget("Text", !lastSelecteditem.Content.Player.IsFriend ? "UI_AddFriend" : "UI_RemoveFriend", false);
			UpdateButton(102, true);
			UpdateButton(103, true);
			popup.GetChild(103).view.SetWidget("Text", !lastSelecteditem.Content.Player.InBlackList ? "UI_AddToBlackList" : "UI_RemoveFromBlackList", false);
			
			if(popupButtons.Count>4)
			{
				UpdateButton(104, true);
				popup.GetChild(104).view.SetWidget("Text", !lastSelecteditem.Content.Player.InBanList ? "UI_AddToBanList" : "UI_RemoveFromBanList", false);
			}
		}

		private void UpdateButton(int index, bool enable)
		{
			if (enable)
			{
				popup.GetChild(index).view.Enable(false);
			}
			else
			{
				popup.GetChild(index).view.Disable(false);
			}
		}
		
		/// <summary>
		/// Clicking the window itself closes the popup.
		/// </summary>
		protected override void OnViewClick(PSYViewEventArgs e)
		{
			HidePopup();
		}
		
		/// <summary>
		/// Deselects and hides the previous kit before showing the new one. For a kit not yet
		/// bought, the buy button shows the formatted price; when no "Money_" + currency sprite is
		/// found, a space and the currency string are appended to the price, for example "50"
		/// becomes "50 Gold".
		/// </summary>
		private void EnableKit(int ID)
		{
			kitIcons[currentKitPanel].view.Deselect(false);
			kitPanels[currentKitPanel].view.Disable(false);

			currentKitPanel = ID;

			kitIcons[currentKitPanel].view.Select(false);
			kitPanels[currentKitPanel].view.Enable(false);
			if (smileKits[ID].Status == Status.Bought)
			{
				kitButton.view.Disable(false);
			}
			else
			{
				Sprite s;
				bool f = ARGUETools.TryGetSprite("Money_" + smileKits[ID].Price.StringCurrency, out s);
				kitButton.view.SetWidget("Value", PSYTools.CurrencyFormat(smileKits[ID].Price.Amount) + (f ? string.Empty : " " + smileKits[ID].Price.StringCurrency), false);
				kitButton.view.SetWidget("Icon", s, false);
				kitButton.view.Enable(false);
			}
		}
		
		/// <summary>
		/// On the first call currentTab still holds the default ChatTab value, and any panel for it
		/// is only hidden; TryGetValue also overwrites currentPanel, which is reassigned just
		/// below.
		/// </summary>
		private void TabClicked(int index)
		{
			if (panels.TryGetValue(currentTab, out currentPanel))
			{
				currentPanel.view.Disable(false);
			}
			currentTab = tabs[index];
			currentPanel = panels[currentTab];
			currentPanel.view.Enable(false);

			// A chat with an error message blocks typing: the input container gets a 0.2 animation
			// value instead of 1 and is disabled, or, when not opened yet, is flagged to start
			// disabled.
			if (!string.IsNullOrEmpty(currentPanel.chat.ErrorMessage))
			{
				inputCont.view.SetAnimationValue(PSYAnimationEvent.Actuate, 0, new Vector4(0.2f, 0, 0, 0));
				if (inputCont.view.isOpened)
				{
					inputCont.view.Disable(false);
				}
				else
				{
					inputCont.view.SetAnimationValue(PSYAnimationEvent.Open, 0, new Vector4(0.2f, 0, 0, 0));
					inputCont.view.disableOnStart = true;
				}
				input.DeactivateInputField();
				input.enabled = false;
			}
			else
			{
				inputCont.view.SetAnimationValue(PSYAnimationEvent.Actuate, 0, new Vector4(1, 0, 0, 0));
				if (inputCont.view.isOpened)
				{
					inputCont.view.Enable(false);
				}
				input.ActivateInputField();
				input.enabled = true;
			}
		}

        /// <summary>
        /// Inspector entry for one popup action: its background sprite and the text key shown on
        /// it.
        /// </summary>
        [Serializable]
        public class ChatButton
        {
            public Sprite sprite;
            public string key = string.Empty;
        }
        #endregion

        //-----------------------------------------------

        #region Message 
		
		private void OutgoingMessage(string message)
		{
		    // The input is not cleared when the text is empty or a duplicate.
		    if (lastSended == message || string.IsNullOrEmpty(message))
		    {
		        PSYDebug.Log(PSYDebug.Source.Temp, "EMPTY MESSAGE OR DUPLICATE IGNORED");
		        return;
		    }

			if (sound!=-1)
			{
				PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(sound));
			}
			
			// Sent to the current tab; afterwards the field is cleared and refocused so the player
			// can keep typing.
			ARGUETools.DataRequest(DataType.UI, DataKey.SetChatMessage, currentTab, message);
			PSYGUI.Event(PSYEvent.OutgoingChatMessage, PSYParams.New(message));

		    lastSended = message;
			input.text = string.Empty;
			input.ActivateInputField();
		}
		
		#endregion
	}
}
