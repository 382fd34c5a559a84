/*
 * A coroutine host that persists across scenes and is registered in the static container. Any
 * object can start and stop coroutines grouped under an owner key. Routines live in a two-level
 * map from owner to enumerator to running Coroutine. StartRoutine registers an entry, wraps the
 * enumerator in TrackRoutine and records the handle. The entry is dropped when the enumerator
 * finishes or a Stop method is called, and an owner's inner map is removed as soon as it empties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class RoutineManager : MonoBehaviour, IRoutineManager, IStatic, ISender, ISubscriber
    {
        [SerializeField] private bool debug;
        private List<ISubscriber> subscribers;

        /// <summary>
        /// Maps owner key to enumerator to running handle; an entry whose value is null is
        /// registered but has no handle yet.
        /// </summary>
        private Dictionary<object, Dictionary<IEnumerator,Coroutine>> routines = new Dictionary<object, Dictionary<IEnumerator, Coroutine>>();

        #region AbstractStatic
        public bool IsEmpty
        {
            get { return false; }
        }

        public RENRELOR.StaticType StaticType
        {
            get{return RENRELOR.StaticType.RoutineManager;}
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

        #region AbstractSubscriber
        public string Description
        {
            get{return "[RoutineManager] " + this.name;}
            set{this.name = value;}
        }
        #endregion

        #region AbstractSender
        public List<ISubscriber> Subscribers { get { if(subscribers == null) { subscribers = new List<ISubscriber>(); } return subscribers; } }
        public void AddSubscriber(ISubscriber subscriber){if(Subscribers.Contains(subscriber)) { return; }Subscribers.Add(subscriber);}
        public void RemoveSubscriber(ISubscriber subscriber){Subscribers.Remove(subscriber);}
        public void Event(Message message, params object[] _parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, _parameters);
            }
        }
        #endregion

        #region AbstractSubscriber
        public void Reaction(Message message, params object[] parameters)
        {
        }
        #endregion

        #region MonoBehaviour
        /// <summary>
        /// Registered in Awake and kept across scene loads, so routines started from any scene keep
        /// running here.
        /// </summary>
        private void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();
        }
        #endregion

        #region IRoutineManager
        public Coroutine StartStaticRoutine(object obj, IEnumerator ienumerator)
        {
            return StartRoutine(obj, ienumerator);
        }
        /// <summary>
        /// Stops every recorded handle for the owner, then drops the owner; an unknown owner is
        /// ignored.
        /// </summary>
        public void StopAllStaticRoutines(object obj)
        {
            Dictionary<IEnumerator, Coroutine> reg = null;
            if (!(routines.TryGetValue(obj, out reg))) { return; }

            foreach (var item in reg.Values)
            {
                if (item == null) { continue; }

                StopCoroutine(item);
            }

            routines.Remove(obj);
        }

        /// <summary>
        /// Removes the entry before stopping, and returns without stopping anything when the stored
        /// handle is null.
        /// </summary>
        public void StopStaticRoutine(object obj, IEnumerator ienumerator)
        {
            if (routines == null || ienumerator == null) { return; }
            Dictionary<IEnumerator, Coroutine> reg = null;

            if(!(routines.TryGetValue(obj, out reg))) { return;}

            Coroutine route = null;

            if (!(reg.TryGetValue(ienumerator, out route))) { return; }

            RemoveRoutine(obj, ienumerator);

            if(route == null) { return;}

            StopCoroutine(route);
        }
        /// <summary>
        /// Stops the coroutine first, then searches all owners for that handle and removes only the
        /// first match. Returning right away also avoids continuing a foreach over a dictionary
        /// that RemoveRoutine has just changed.
        /// </summary>
        public void StopStaticRoutine(Coroutine routine)
        {
            if(routine == null) { return; }

            StopCoroutine(routine);

            foreach (var pair in routines)
            {
                foreach (var entry in pair.Value)
                {
                    if (entry.Value != routine) { continue; }

                    RemoveRoutine(pair.Key, entry.Key);
                    return;
                }
            }
        }
        #endregion

        #region Extensions

        private Coroutine StartRoutine(object obj, IEnumerator ienumerator)
        {
            // A null enumerator starts nothing, and the caller gets null back.
            if (ienumerator == null) { return null; }

            Dictionary<IEnumerator, Coroutine> reg = null;

            if (!(routines.TryGetValue(obj, out reg)))
            {
                reg = new Dictionary<IEnumerator, Coroutine>();
                routines.Add(obj, reg);
            }
            
            Coroutine route = null;

            // Starting the same enumerator again for the same owner stops its earlier run and
            // reuses the entry.
            if (reg.TryGetValue(ienumerator, out route))
            {
                if (route != null)
                { 
                    StopCoroutine(route);
                }
            }
            else
            {
                // The placeholder exists before StartCoroutine because TrackRoutine runs its first
                // step during that call and may finish and remove the entry immediately.
                reg.Add(ienumerator, null);
            }
            
            route = StartCoroutine(TrackRoutine(obj, ienumerator));
            // If the enumerator already finished inside StartCoroutine, RemoveRoutine has dropped
            // the entry, and this check stops a finished routine from being written back.
            if (reg.ContainsKey(ienumerator)) { reg[ienumerator] = route; }

            return route;
            
        }

        /// <summary>
        /// Drives the caller's enumerator step by step, handing each yielded value to Unity, and
        /// clears its own entry once MoveNext returns false. A stopped routine never reaches the
        /// removal, which is why the Stop methods remove entries themselves.
        /// </summary>
        private IEnumerator TrackRoutine(object obj, IEnumerator ienumerator)
        {
            while (ienumerator.MoveNext()) { yield return ienumerator.Current; }

            RemoveRoutine(obj, ienumerator);
        }

        /// <summary>
        /// Deletes one entry, and deletes the owner's map as well when that leaves it empty.
        /// </summary>
        private void RemoveRoutine(object obj, IEnumerator ienumerator)
        {
            Dictionary<IEnumerator, Coroutine> reg = null;
            if (!(routines.TryGetValue(obj, out reg))) { return; }

            reg.Remove(ienumerator);
            if (reg.Count == 0) { routines.Remove(obj); }
        }

        #endregion
    }
}
