/*
 * The game's own kind of PSY controller, base of every window, panel and item. On top of
 * PSYController it picks the Steam or non-Steam set-up after Init, asks for its sound when tapped,
 * completes the tutorial step whose element it is when tapped, and carries what gamepad navigation
 * needs: whether it can be focused or is a target, the keys that press it, and the events raised
 * when it is focused, enabled or disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RENRELOR
{
    public class ARController : PSYController, ISelectHandler, IDeselectHandler
    {
        /// <summary>The UI sound asked for when this is tapped; -1 for none.</summary>
        public int sound = -1;
        public int soundDeselect = -1;
        /// <summary>The tutorial element this is (see WndTutorial.currentID); -1 for none.</summary>
        public int tutorialID = -1;

        public bool GamepadSelectable;
        public bool GamepadTarget;
        public bool monopolist;
        public List<ButtonKey> gamePadHotKeys = new List<ButtonKey>();

        public event Action<ARController> OnJoySelect;
        public event Action<ARController> OnEnabled;
        public event Action<ARController> OnDisabled;

        public bool GamePadHotKey
        {
            get { return gamePadHotKeys.Count > 0; }
        }

        public Selectable selectable
        {
            get { return GetComponent<Selectable>(); }
        }

        internal override void AfterInit()
        {
            if (StaticContainer.UI.IsSteam)
            {
                InitSteam();
            }
            else
            {
                InitNonSteam();
            }
        }

        protected virtual void InitSteam()
        {
        }

        protected virtual void InitNonSteam()
        {
        }

        internal override void ViewEvent(PSYViewEvent e, PSYViewEventArgs args, bool notify)
        {
            switch (e)
            {
                case PSYViewEvent.Enable:
                    OnEnabled?.Invoke(this);
                    break;
                case PSYViewEvent.Disable:
                    OnDisabled?.Invoke(this);
                    break;
                case PSYViewEvent.Click:
                    if (sound != -1)
                    {
                        PSYGUI.Event(PSYEvent.SoundRequestUI, PSYParams.New(sound));
                    }
                    if (tutorialID != -1 && tutorialID == WndTutorial.currentID)
                    {
                        PSYGUI.Event(PSYEvent.TutorialStepComplete, PSYParams.New(tutorialID));
                    }
                    break;
            }
            base.ViewEvent(e, args, notify);
        }

        /// <summary>Gives this the gamepad focus.</summary>
        public void JoyFocus()
        {
            if (selectable != null)
            {
                selectable.Select();
            }
            else
            {
                OnSelect(null);
            }
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            OnJoySelect?.Invoke(this);
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }
}
