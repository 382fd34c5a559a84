/*
 * Maps Unity colliders to the ICollider objects that own them, so a physics contact on any
 * collider can be traced back to its game entity. AddCollidable registers one or many colliders
 * against one owner, GetCollider and CheckOwner look them up, and RemoveCollidable drops them. The
 * map is built on the first registration and thrown away when LoadMapComplete arrives, so each map
 * starts empty. The component survives scene loads, registers itself in StaticContainer on Awake
 * and clears that slot on OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class CollidersContainer : MonoBehaviour, ICollidersContainer
    {
        #region Fields

        /// <summary>
        /// Created on first access through Subscribers; Event calls each subscriber in the order it
        /// was added.
        /// </summary>
        private List<ISubscriber> subscribers;
        /// <summary>
        /// Null until the first AddCollidable and again after LoadMapComplete; lookups and removals
        /// treat null as an empty map.
        /// </summary>
        private Dictionary<Collider, ICollider> collidableObjects;

        #endregion

        #region Properties

        public string Description
        {
            get
            {
                return "[CollidersContainer] " + base.name;
            }
            set
            {
                base.name = value;
            }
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

        #endregion

        #region ISubscriber

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (this.Subscribers.Contains(subscriber))
            {
                return;
            }

            this.Subscribers.Add(subscriber);
        }


        public void RemoveSubscriber(ISubscriber subscriber)
        {
            this.Subscribers.Remove(subscriber);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < this.Subscribers.Count; i++)
            {
                this.Subscribers[i].Reaction(type, parameters);
            }
        }

        #endregion

        #region IReceiver

        /// <summary>
        /// Virtual so a derived container can react to more messages. Setting the map to null drops
        /// every registration from the previous map at once, and the next AddCollidable builds a
        /// fresh one.
        /// </summary>
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.LoadMapComplete:
                    collidableObjects = null;
                    break;

                default:
                    break;
            }
        }
        #endregion

        #region IStatic

        public bool IsEmpty
        {
            get { return false; }
        }

        public StaticType StaticType
        {
            get { return StaticType.CollidersContainer; }
        } 

        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }

        #endregion

        public void RemoveCollidable(Collider[] colliders)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                RemoveCollidable(colliders[i]);
            }
        }

        public void RemoveCollidable(Collider collider)
        {
            if (collidableObjects == null)
            {
                return;
            }

            collidableObjects.Remove(collider);
        }

        public void AddCollidable(Collider[] colliders, ICollider obj)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                AddCollidable(colliders[i], obj);
            }
        }

        /// <summary>
        /// True when both colliders resolve to the same owner. Two unregistered or null colliders
        /// both resolve to null, so they also compare as equal.
        /// </summary>
        public bool CheckOwner(Collider one, Collider two)
        {
            return GetCollider(one) == GetCollider(two);
        }

        /// <summary>
        /// The first owner registered for a collider wins. A second call with the same collider is
        /// ignored rather than replacing the owner, so the collider must be removed before it can
        /// be given a new one.
        /// </summary>
        public void AddCollidable(Collider collider, ICollider obj)
        {
            if(collidableObjects == null)
            {
                collidableObjects = new Dictionary<Collider, ICollider>();
            }

            if(collidableObjects.ContainsKey(collider))
            {
                return;
            }


            collidableObjects.Add(collider, obj);
        }
        /// <summary>
        /// Gets entity by collider.
        /// </summary>
        /// <param name="collider">Collider.</param>
        public ICollider GetCollider(Collider collider)
        {
            if (collider == null)
            {
                return null;
            }

            if (collidableObjects == null)
            {
                return null;
            }
            ICollider result = null;
            collidableObjects.TryGetValue(collider, out result);

            return result;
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
