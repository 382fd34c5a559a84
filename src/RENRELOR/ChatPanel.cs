/*
 * Shows a chat's messages as a vertical stack of items whose positions and container height are
 * laid out by hand from a running total height, colouring each item by sender type. SetChat either
 * shows the chat's error text, with a clan join button and an optional reward, or loads messages
 * and subscribes to the chat. After that, Reaction appends each incoming batch. OnDestroy removes
 * the subscription.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using PhotonHelper;
using UnityEngine;
using UnityEngine.UI;
using RENRELOR;
using Random = UnityEngine.Random;

namespace RENRELOR
{
    public class ChatPanel : ARController, ISubscriber
    {
        [SerializeField]
        RectTransform itemsParent;
        [SerializeField]
        public RectTransform itemsParentPos;
        [SerializeField]
        ARController scrollBar;
        [SerializeField]
        ARController itemPrefab;
        [SerializeField]
        ARController button;
        [SerializeField]
        ARController locker;
        /// <summary>
        /// Caps the messages added per SetChat call or per incoming batch. Items already shown are
        /// not removed.
        /// </summary>
        [SerializeField]
        int maximumItems = 50;
        /// <summary>
        /// Height in pixels of a plain message slot, also added as padding to the container height.
        /// </summary>
        [SerializeField]
        int interval = 120;
        /// <summary>
        /// A sticker message takes a slot of stickerSize + 10 instead of interval.
        /// </summary>
        public int stickerSize = 280;

        /// <summary>
        /// Running sum of all slot heights added so far; each new item is placed beyond it.
        /// </summary>
        private int size;

        private List<ARController> items = new List<ARController>();
        public IUIChat chat;
        public ScrollRect sRect;

        /// <summary>
        /// Components are written on a 0-255 scale and divided by 255, and the Me entry is fully
        /// transparent. Simple entries are never applied, because AddMessage keeps the prefab
        /// colours for that type.
        /// </summary>
        Dictionary<ChatUserType, Color> colors1 = new Dictionary<ChatUserType, Color>()
        {
            { ChatUserType.Me, new Color(0, 0, 0, 0) },
            { ChatUserType.Simple, new Color(14,38,45,255) / 255 },
            { ChatUserType.Moderator, new Color(69,33,34,255) / 255 },
            { ChatUserType.Clan, new Color(62,67,17,255) / 255 }
        };

        Dictionary<ChatUserType, Color> colors2 = new Dictionary<ChatUserType, Color>()
        {
            { ChatUserType.Me, new Color(21,91,98,255) / 255 },
            { ChatUserType.Simple, new Color(17,54,67,255) / 255 },
            { ChatUserType.Moderator, new Color(96,41,45,255) / 255 },
            { ChatUserType.Clan, new Color(52,47,17,255) / 255 }
        };

        public ChatTab tab { get; set; }

        protected override void Init()
        {
            sRect = GetComponent<ScrollRect>();

            // Without a gamepad, the scroll bar's joystick frame is hidden by scaling it to zero.
            if (!ARGUEManager.IsGamepad)
            {
                scrollBar.view.GetWidget("JoyFrame").SetScale(Vector2.zero);
            }
        }

        /// <summary>
        /// Example with interval 120 and size 0: a plain item is centred at 60, size becomes 120
        /// and the container height 240. A sticker item with stickerSize 280 takes a 290 slot
        /// centred at 145.
        /// </summary>
        void AddMessage(IUIChatItem message)
        {
            var offset = interval;
            var item = (ItemChat)AddChild(itemPrefab, itemsParent);

            if (message != null)
            {
                var type = message.Player.Type;

                item.view.index = items.Count;
                item.transform.SetAsFirstSibling();
                item.Content = message;

                if (!message.Player.IsOnline)
                {
                    item.view.SetWidget("Online", item.cOffline);
                }

                item.view.SetWidget("Name", message.Name);
                item.view.SetWidget("Text", message.Message);
                item.view.SetWidget("Rank", ARGUETools.LoadSprite("Chevron_" + message.Player.Chevron, true));
             
                items.Add(item);

                item.view.SetWidget("Time", message.Time.ToString("HH:mm"));

                if(message.Sprite != null)
                {
                    item.view.SetWidget("Portrait", message.Sprite);
                }

                if(message.Sticker != null)
                {
                    item.view.SetWidget("Sticker", message.Sticker);
                    item.Rect.sizeDelta += new Vector2(0, stickerSize - interval + 10);
                    item.view.EnableWidget("Text", false);
                    item.view.EnableWidget("Sticker", true);
                    offset += stickerSize - interval + 10;

                    // Other players' sticker bubbles are narrowed to the left 60% of the row, and
                    // the sender's own to the right 30%.
                    if(type != ChatUserType.Me)
                    {
                        item.view.GetWidget("Background2").Rect.anchorMax = new Vector2(0.6f,  1f);
                    }
                    else
                    {
                        item.view.GetWidget("Background2").Rect.anchorMin = new Vector2(0.7f, 0f);
                    }
                }

                item.SetPosition(new Vector3(0, size + offset / 2, 0));
                size += offset;
                itemsParentPos.sizeDelta = new Vector2(itemsParentPos.sizeDelta.x, size + interval);

                // The type must be a key of both colour tables, otherwise the lookup throws.
                if(type != ChatUserType.Simple)
                {
                    item.view.SetWidget("Background1", colors1[type]);
                    item.view.SetWidget("Background2", colors2[type]);

                    item.view.SetWidget("Arrow1", colors2[type]);
                    item.view.SetWidget("Arrow2", colors2[type]);
                }

                if(type == ChatUserType.Me)
                {
                    item.view.EnableWidget("Arrow2", true);

                    item.view.EnableWidget("Frame", false);
                    item.view.EnableWidget("Name", false);
                    item.view.EnableWidget("Arrow1", false);
                }

                // Resets the scroll view to its top after every added message.
                sRect.verticalNormalizedPosition = 1.0f;
            }
        }

        public void SetChat(IUIChat chat, ChatTab tab)
        {
            this.chat = chat;
            this.tab = tab;

            // A non-empty error replaces the message list: nothing is loaded and no subscription
            // is made.
            if(!string.IsNullOrEmpty(chat.ErrorMessage))
            {
                view.EnableWidget("Text", true);
                view.SetWidget("Text", chat.ErrorMessage);

                var reward = ExtensionMethods.Instance<IMainData>(StaticType.MainData).RewardJoinToClan;
                // An Amount of -1 means no reward. Otherwise the button's first text is raised to
                // make room for a reward line.
                if (reward != null && reward.Amount != -1f)
                {
                    button.view.GetWidget("Text1").SetPos(new Vector3(0, 26, 0), true);
                    button.view.EnableWidget("Text2", true);
                    button.view.SetWidget("Text2", PSYGUI.Localize("UI_Clan2") + " " + ExtensionMethods.Instance<IMainData>(StaticType.MainData).RewardJoinToClan.Amount);
                    button.view.SetWidget("Icon", ARGUETools.GetPriceIcon(ExtensionMethods.Instance<IMainData>(StaticType.MainData).RewardJoinToClan.Type));
                }

                if(tab == ChatTab.Clan)
                {
                    button.view.Open();
                }
            }
            else
            {
                view.EnableWidget("Text", false);
                if (tab == ChatTab.Clan)
                {
                    button.view.Close();
                }

                // Loads only the first maximumItems entries of the chat's list.
                var length = Mathf.Min(maximumItems, chat.Items.Count);

                for (var i = 0; i < length; i++)
                {

                    AddMessage(chat.Items[i]);
                }

                locker.view.Open();
                locker.view.PlayAnimation(PSYAnimationEvent.Custom1);

                // Subscribes only after the initial load, so Reaction appends after the loaded
                // items.
                chat.AddSubscriber(this);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (chat != null)
            {
                chat.RemoveSubscriber(this);
            }
        }

        public string Description { get; set; }

        public void Reaction(Message message, params object[] param)
        {
            switch (message)
            {
                case Message.IncomingChatMessage:
                {
                    locker.view.Close();

                    // The tab is only logged; messages are added whatever its value.
                    var tab = param.Get<ChatTab>(0);
                    var length = param.Get<List<IUIChatItem>>(0).Count;

                    PSYDebug.Log(PSYDebug.Source.Temp, "IncomingChatMessage {0} {1}", tab, length);

                    // Only the last maximumItems entries of the batch are added: with 70 entries
                    // and a cap of 50, indices 20 to 69 are added. This local size shadows the
                    // layout field, which AddMessage updates.
                    var size = Mathf.Min(maximumItems, length);
                    var skipped = length - size;

                    for (int i = skipped; i < length; i++)
                    {
                        AddMessage(param.Get<List<IUIChatItem>>(0)[i]);
                    }
                }
                    break;
            }
        }
    }
}
