/*
 * Keeps a unit's hit points in the HP entry of a SettingsContainer on the same GameObject and
 * reports losses to its subscribers. Armor reads that entry and clamps writes to it. SetArmor
 * compares the old and new value and raises HPChanged only when the value drops. ChangeHitPoints
 * turns a delta into a SetArmor call, and Settings finds or adds the container on first use, so no
 * setup call is needed first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class HitPointsSystem : MonoBehaviour, IHPSystem
    {
        /// <summary>
        /// Created on first read of Subscribers; go through that property, since this field can
        /// still be null.
        /// </summary>
        private List<ISubscriber> subscribers;

        [SerializeField] private SettingsContainer settingsContainer;

        #region IEntity

        public string Description
        {
            get
            {
                return "[HitPointsSystem] " + name;
            }
            set
            {
                name = value;
            }
        }

        #endregion

        #region Implementation of ISender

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

        /// <summary>
        /// Duplicates are ignored, so each subscriber gets an event once.
        /// </summary>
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
            // Count is re-read on each pass, so a subscriber added during a Reaction is called in
            // the same dispatch.
            for (int ndx = 0; ndx < Subscribers.Count; ndx++)
            {
                Subscribers[ndx].Reaction(message, parameters);
            }
        }

        #endregion

        #region IHPSystem

        public virtual int Armor
        {
            get
            {
                // The stored float is truncated toward zero, so 37.9 reads as 37.
                return (int)Settings[Setting.HP].Current;
            }
            set
            {
                // Keeps the value between 0 and the entry's Max; with Max 100, setting 150 stores
                // 100 and -5 stores 0.
                Settings[Setting.HP].Current = Mathf.Clamp(value, 0.0f, Settings[Setting.HP].Max);
                
            }
        }

        public virtual Settings Settings
        {
            get
            {
                InitSettingsContainer();
                return settingsContainer.Settings;
            }
        }

        /// <summary>
        /// Sends the loss as an int only when the stored value falls: from 80, SetArmor(50) sends
        /// 30, SetArmor(-10) clamps to 0 and sends 80, and a rise sends nothing.
        /// </summary>
        public virtual void SetArmor(int armor, int attacker = -1, bool crit = false)
        {
            float delta = Armor;
            Armor = armor;
            int result = (int)delta - Armor;
            if (result > 0)
            {
                Event(Message.HPChanged, this, result, attacker, Settings[Setting.HP], crit, 0.25f);
            }
        }

        public virtual void ChangeHitPoints(int delta, int attacker = -1, bool crit = false)
        {
            // A positive delta is damage and a negative one heals, both limited by Armor's clamp.
            SetArmor(Armor - delta, attacker, crit);
        }

        /// <summary>
        /// Only raises Death; the hit points are left as they are.
        /// </summary>
        public virtual void Death(int attackerId = -1)
        {
            Event(Message.Death, attackerId);
        }

        public virtual void ChangeHitPoints(int attackerID, int delta, Vector3 hitPoint, GunShellInfo.ShellType shellType, bool crit = false)
        {
            
        }

        #endregion

        #region Protected

        private void InitSettingsContainer()
        {
            if (settingsContainer != null)
            {
                return;
            }
            settingsContainer = GetComponent<SettingsContainer>();
            if (settingsContainer == null)
            {
                settingsContainer = gameObject.AddComponent<SettingsContainer>();
            }
        }
        #endregion
    }
}
