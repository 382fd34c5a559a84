/*
 * Makes the UI items of the older window code (ItemTankClass, ItemSetting, ...): the prefab named
 * after the item type under Path is instantiated under the parent and initialized with the
 * parameters. A missing prefab gives a blank object carrying the item's component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class ItemsFactory : MonoBehaviour, IItemsFactory, IStatic
    {
        [SerializeField]
        private string path = "UI/Items/";

        private List<ISubscriber> subscribers;

        #region IStatic

        public bool IsEmpty
        {
            get { return false; }
        }

        public StaticType StaticType
        {
            get { return StaticType.ItemsFactory; }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        #endregion

        #region ISender

        public string Description
        {
            get { return "[ItemsFactory] " + name; }
            set { name = value; }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
            {
                return;
            }
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        public void Reaction(Message message, params object[] parameters)
        {
        }

        #endregion

        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        public IItem Create(ItemType type, Transform parent, params object[] parameters)
        {
            GameObject prefab = Resources.Load<GameObject>(path + type);
            GameObject made = prefab != null ? Instantiate(prefab, parent) : null;
            if (made == null)
            {
                Type component = Type.GetType(typeof(ItemsFactory).Namespace + ".UI." + type);
                if (component == null)
                {
                    Debug.LogErrorFormat(this, "{0} has no item '{1}'", Description, type);
                    return null;
                }
                made = EngineLoop.Placeholder(component, type.ToString());
                made.transform.SetParent(parent, false);
            }
            IItem item = made.GetComponent<IItem>();
            if (item != null)
            {
                item.Initialize(parameters);
            }
            return item;
        }

        private void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();
        }
    }
}
