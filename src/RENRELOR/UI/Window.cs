/*
 * Base window. In Start it hides itself and subscribes to each sender listed in staticSenders, and
 * on destroy it unsubscribes from them; subclasses override Reaction to handle their messages.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR.UI
{
    public class Window : ItemUI, ISubscriber
    {
        [SerializeField]
        protected List<StaticType> staticSenders;
        [SerializeField]
        Vector2 anchoredPosition = new Vector2();

        /// <summary>
        /// Description "[Window]" 
        /// </summary>
        public string Description { get { return "[Window]" + name; } set { name = value; } }

        public virtual void Reaction(Message type, params object[] parameters)
        {

        }

        /// <summary>
        /// Start runs only after the object has been active, so a window that is disabled in the
        /// scene subscribes to nothing until something shows it.
        /// </summary>
        protected virtual void Start()
        {
            Show(false);
            Subscribe();
        }

        protected virtual void Subscribe()
        {
            for (int i = 0; i < staticSenders.Count; i++)
            {
                staticSenders[i].AddSubscriber(this);
            }

        }

        protected virtual void OnDestroy()
        {
            for (int i = 0; i < staticSenders.Count; i++)
            {
                staticSenders[i].RemoveSubscriber(this);
            }
        }

        public virtual void Show(bool show)
        {
            if (rectTransform == null)
            {
                // An object that was never active has not run Awake, so the transform may not be
                // cached yet.
                Init();
            }

            // Every call, hiding included, resets the position to the serialized one.
            rectTransform.anchoredPosition = anchoredPosition;
            gameObject.SetActive(show);
        }
    }
}
