using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class Smile : IUISmile
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private string name = string.Empty;
        [SerializeField]
        private string icon = string.Empty;

        /// <summary>
        /// Идентификатор отображения в интерфейсе.
        /// </summary>
        public int ID { get { return id; } }

        /// <summary>
        /// Заголовок смайла или стикера.
        /// </summary>
        public string Name { get { return name; } }

        /// <summary>
        /// Получить загруженное изображение.
        /// </summary>
        public Sprite Sprite { get { return icon.LoadSprite(true); } }

        /// <summary>
        /// Текущий статус смайла / стикера.
        /// </summary>
        public Status Status { get { return Status.Unlocked; } }

        /// <summary>
        /// Очистка кеша.
        /// </summary>
        public void Clear()
        {
        }
    }

    [Serializable]
    public class SmileKit : IUISmileKit
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private Smile[] items;
        [SerializeField]
        private CurrencyValue price;
        [SerializeField]
        private string icon;
        [SerializeField]
        private string name = string.Empty;
        [SerializeField]
        private Status status = Status.Bought;

        /// <summary>
        /// Идентификатор отображения в интерфейсе.
        /// </summary>
        public int ID { get { return id; } }

        /// <summary>
        /// Список всех смайлов / стикеров из данного набора.
        /// </summary>
        public IUISmile[] Items { get { return items; } }

        /// <summary>
        /// Заголовок набора.
        /// </summary>
        public string Name { get { return name; } }

        /// <summary>
        /// Цена за набор.
        /// </summary>
        public CurrencyValue Price { get { return price; } }

        /// <summary>
        /// Получить загруженное изображение.
        /// </summary>
        public Sprite Sprite { get { return icon.LoadSprite(true); } }

        /// <summary>
        /// Текущий статус набора.
        /// </summary>
        public Status Status { get { return status; } }

        /// <summary>
        /// Очистка кеша, чтобы была возможность строго перезагрузить изображения.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < Items.Length; i++)
                Items[i].Clear();
        }
    }

    public class UIPlayerInfo : IUIPlayerInfo
    {
        public UIPlayerInfo(int id, string name, ChatUserType type, int level)
        {
            this.ID = id;
            this.Name = name;
            this.Type = type;
            this.Chevron = level;
        }

        public int ID { get; set; }

        public string Name { get; set; }

        public ChatUserType Type { get; set; }

        public bool IsFriend { get; set; }

        public bool IsModerator { get; set; }

        public bool InBlackList { get; set; }

        public bool InBanList { get; set; }

        public int Chevron { get; set; }

        public bool IsOnline { get; set; }   
    }
    public class ChatItem : IUIChatItem
    {
        public ChatItem(IUIPlayerInfo info, int id, string message, int createTime, Sprite sticker)
        {
            ID = id;
            Message = message;
            Player = info;
            //Создается время в Юникс формате, которое показывает сколько секунд прошло с 1970, приходится добавлять
            //и переводить.
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            dt = dt.AddSeconds(createTime).ToLocalTime();

            Time = dt;

            Sticker = sticker;
        }

        public IUIPlayerInfo Player { get; set; }

        public int ID { get; set; }

        public string Message { get; set; }

        public string Name { get { return this.Player.Name; } }

        /// <summary>
        /// Стикер сообщения в чате.
        /// </summary>
        public Sprite Sticker { get; set; }

        public Sprite Sprite { get; set; }

        public Status Status { get; set; }

        public DateTime Time { get; set; }
    }

    /// <summary>
    /// Класс для управления чатов в игре.
    /// </summary>
    public class Chat : IUIChat, ISender
    {
        //----------------------------------------------//
        private List<ISubscriber> subscribers = null;
        //----------------------------------------------//
        public Chat(ChatTab tab, string errorMessage)
        {
            Tab = tab;
            Items = new List<IUIChatItem>();

            FirstReseived = false;

            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Получены ли первые сообщения в данном чате.
        /// </summary>
        public bool FirstReseived { get; set; }

        /// <summary>
        /// Последнее считанное сообщение.
        /// </summary>
        public int LastID { get; set; }

        /// <summary>
        /// Чат, на котором работает данный объект.
        /// </summary>
        public ChatTab Tab { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// Все сообщения, которые были загружены.
        /// </summary>
        public List<IUIChatItem> Items { get; set; }
        #region ISender
        public string Description
        {
            get { return "[Chat] "; }
            set { }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();

                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
                return;

            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
                Subscribers[i].Reaction(message, parameters);
        }
        #endregion
        public void AddItems(List<IUIChatItem> newItems)
        {
            this.Items.AddRange(newItems);
            LastID = Items[Items.Count - 1].ID;

            Event(Message.IncomingChatMessage, Tab, newItems);

            Debug.LogWarningFormat("Chat '{0}' - added new messages '{1}' & sended to interface!", Tab, newItems.Count);

            FirstReseived = true;
        }
    }
}
