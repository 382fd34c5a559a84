/*
 * Routes gamepad and keyboard button presses to UI controllers that windows register as they open
 * and close. Reaction filters each pressed-down button and hands it to the hangar or battle
 * handler, which either clicks a controller with a matching hotkey or acts on the focused
 * controller. Window events fill two lists: one of controllers that have hotkeys, and one of
 * controllers that gamepad navigation can select. When a "monopolist" controller is present,
 * priority mode makes only monopolists interactable. The static Add and Remove methods act on the
 * instance stored in Start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RENRELOR
{
	public class ARGUEInput : MonoBehaviour, IPSYEventHandler, ISubscriber
	{
		/// <summary>
		/// Assigned in Start; the static wrappers test it with Unity's object truthiness, so they
		/// do nothing before Start or after this component is destroyed.
		/// </summary>
		private static ARGUEInput instance;

		[SerializeField]
		private List<ARController> actionable = new List<ARController>();

		[SerializeField]
		private List<ARController> selectable = new List<ARController>();

		[SerializeField]
		private List<ARController> lastWindowControllers = new List<ARController>();

		private bool isPriorityMode;

		private ARController current;

		//joystick mode 
		public static bool UIComponentSelected;

		enum Direction
		{
			Up,
			Down,
			Right,
			Left,
		}


		/// <summary>
		/// Current controller for joystick navigations
		/// </summary>
		ARController Current
		{
			get
			{
				return current;
			}
			// Reads value.view, so only non-null controllers are assigned here; SelectNew clears
			// focus through the field instead.
			set
			{
				PSYDebug.Log(PSYDebug.Source.ARGUEInput, "JOY: {0}", value.view.fullName);
				current = value;
			}
		}

		void Start()
		{
			instance = this;

			// Subscribes to window events and to input messages; OnDestroy undoes both.
			PSYManager.AddSubscriber(this);
			StaticType.Input.AddSubscriber(this);
		}

		void OnDestroy()
		{
			PSYManager.RemoveSubscriber(this);
			StaticType.Input.RemoveSubscriber(this);
		}

		public void Reaction(Message message, params object[] param)
		{
			switch (message)
			{
				case Message.InputAction:
					{
						var mode = param.Get<ButtonMode>(0);
						// A press goes on only if it is a key-down outside the tutorial, the
						// battle UI is ready when in battle, and no blocking animation plays.
						if (mode != ButtonMode.isDown || ARGUEManager.isTutorial)
						{
							break;
						}

						if (ARGUEManager.IsBattle && !ARGUEManager.battleUIInited)
						{
							break;
						}

						bool blocked = PSYGUI.BlockingAnimationExists;

						PSYDebug.Log(PSYDebug.Source.ARGUEInput, "<color=magenta>INPUT {0}{1} </color>", blocked ? "BLOCKED; " : string.Empty, param.Get<ButtonKey>(0));

						if (blocked)
						{
							break;
						}

						// Input is broadcast to the GUI before this class runs hotkeys or focus
						// actions.
						PSYGUI.Event(PSYEvent.Input, param.Get<ButtonKey>(0).ToParam());

						// Hangar
						if (!ARGUEManager.IsBattle)
                        {
							JoyInputHangar(param.Get<ButtonKey>(0));
						}
                        // Battle
                        else
                        {
							JoyInputBattle(param.Get<ButtonKey>(0));
						}
						
					}
					break;
			}
		}

		public string Description
		{
			get
			{
				return "ARGUEInput";
			}

			set
			{

			}
		}

		/// <summary>
		/// gamepad_TEMP subscriber
		/// </summary>
		/// <param name="e"></param>
		/// <param name="param"></param>
		public void PSYEventHandler(PSYEvent e, PSYParams param)
		{
			switch (e)
			{
				case PSYEvent.WindowClosed:
					{
						var win = param.Get<PSYController>(0);
						List<PSYController> children = win.GetChildren();

						// Filters backwards so that RemoveAt does not shift an unvisited element;
						// for children [A,B,C] with B filtered, C is checked before B is removed.
						for (int i = children.Count - 1; i >= 0; i--)
						{
							if (!(children[i] is ARController) || !((ARController)children[i]).GamepadTarget)
							{
								children.RemoveAt(i);
							}
						}

						RemoveControllers(children.Cast<ARController>().ToList());
					}
					break;

				case PSYEvent.WindowOpened:
					{
						var win = param.Get<PSYController>(0);

						List<PSYController> children = win.GetChildren();

						for (int i = children.Count - 1; i >= 0; i--)
						{
							if (!(children[i] is ARController) || !((ARController)children[i]).GamepadTarget)
							{
								children.RemoveAt(i);
							}
						}

						// Hotkeys register in any mode; the focus step below runs only for a
						// gamepad.
						AddControllers(children.Cast<ARController>().ToList());

						if (!ARGUEManager.IsGamepad)
						{
							break;
						}

						// Narrows the list to selectable controllers and focuses the first one.
						for (int i = children.Count - 1; i >= 0; i--)
						{
							if (!((ARController)children[i]).GamepadSelectable)
							{
								children.RemoveAt(i);
							}
						}
						lastWindowControllers = children.Cast<ARController>().ToList();
						if (lastWindowControllers.Count > 0)
						{
							ActivateControllerManually(lastWindowControllers[0]);
						}
					}
					break;
			}
		}

		private void JoyInputHangar(ButtonKey key)
		{
			switch (key)
			{
			case ButtonKey.Esc:
				// Esc
				CheckForHotkey(ButtonKey.Esc);
				break;
			case ButtonKey.UIFocus:
				// Space
				if (UIComponentSelected)
				{
					break;
				}

				if (Current == null)
                {
					break;
                }

				PSYDebug.Log(PSYDebug.Source.Temp, "CURRENT {0}", Current.view.fullName);
				Current.view.Click();

				if (Current is ARInput)
				{
					((ARInput)Current).ActivateInput();
				}
				break;
			case ButtonKey.Enter:
				// With an ARInput focused, Enter ends its input instead of triggering an Enter
				// hotkey.
				if (Current != null && Current is ARInput)
				{
					((ARInput)Current).DeactivateInput();
				}
                else
                {
					// Enter
					CheckForHotkey(ButtonKey.Enter);
				}
				break;
			}
		}

		private void JoyInputBattle(ButtonKey key)
		{
			// Battle handles only hotkeys; it has no focus click.
			switch (key)
			{
				case ButtonKey.Esc:
					// Esc
					CheckForHotkey(ButtonKey.Esc);
					break;
				case ButtonKey.Enter:
					// Enter
					CheckForHotkey(ButtonKey.Enter);
					break;
			}
		}

		private void CheckForHotkey(ButtonKey key) 
		{
			for (int i = actionable.Count - 1; i >= 0; i--)
			{
				for (int k = 0; k < actionable[i].gamePadHotKeys.Count; k++) 
				{
					// Clicks only controllers whose view is opened and enabled, and the return
					// makes one press click at most one view.
					if (actionable[i].gamePadHotKeys[k] == key && actionable[i].view.isOpened && actionable[i].view.isEnabled)
					{
						PSYDebug.Log(PSYDebug.Source.Temp, "HOT KEY FOUND: {0} {1}", actionable[i].name, actionable[i].transform.parent.name);
						actionable[i].view.Click();
						return;
					}
				}
			}
		}

		public static void AddController(ARController cont)
		{
			if (instance)
			{
				instance._AddController(cont);
			}
		}

		public static void AddControllers(List<ARController> list)
		{
			if (instance)
			{
				for (int i = 0; i < list.Count; i++)
				{
					instance._AddController(list[i]);
				}
			}
		}

		void _AddController(ARController cont)
		{
			var key = cont.GamePadHotKey;

			// Any controller whose GamePadHotKey is true joins actionable once, whether or not a
			// gamepad is used.
			if (key)
			{
				if (!actionable.Contains(cont))
				{
					actionable.Add(cont);
					PSYDebug.Log(PSYDebug.Source.ARGUEInput, "new HOTKEY controller: {0} {1}; TOTAL: {2}", 
						cont.transform.parent.name + cont.view.fullName, 
						cont.gamePadHotKeys.ToStringF(),
						actionable.Count);
				}
			}

			if (!ARGUEManager.IsGamepad || !cont.GamepadSelectable)
			{
				return;
			}

			if (selectable.Contains(cont))
			{
				PSYDebug.Log(PSYDebug.Source.ARGUEInput, "GAMEPAD controller already added: {0}", 
					cont.transform.parent.name + cont.view.fullName);
				return;
			}

			selectable.Add(cont);
			cont.OnJoySelect += OnJoySelect;
			cont.OnEnabled += OnContEnabled;
			cont.OnDisabled += OnContDisabled;

			PSYDebug.Log(PSYDebug.Source.ARGUEInput, "new GAMEPAD controller: {0}; TOTAL: {1}", 
				cont.transform.parent.name + cont.view.fullName, 
				selectable.Count);

			// An active monopolist takes focus and starts priority mode; otherwise, during
			// priority mode, a new ordinary controller starts non-interactable.
			if (cont.monopolist && cont.gameObject.activeInHierarchy)
			{
				ActivateControllerManually(cont);
				SetPriorityMode(true);
			}
			else if (isPriorityMode)
			{
				cont.selectable.interactable = false;
			}
		}

		public static void RemoveController(ARController cont)
		{
			if (instance)
			{
				instance._RemoveController(cont);
			}
		}

		public static void RemoveControllers(List<ARController> list)
        {
			if (instance)
			{
				for (int i = 0; i < list.Count; i++)
				{
					instance._RemoveController(list[i]);
				}
			}
		}

		void _RemoveController(ARController cont)
		{
			if (actionable.Contains(cont))
			{
				actionable.Remove(cont);
				PSYDebug.Log(PSYDebug.Source.ARGUEInput, "Removed HOTKEY controller: {0} {1}; TOTAL: {2}", 
					cont.transform.parent.name + cont.view.fullName,
					cont.gamePadHotKeys.ToStringF(),
					actionable.Count);
			}

			// Outside gamepad mode, selectable gets no entries, so there is nothing more to undo.
			if (!ARGUEManager.IsGamepad)
				return;

			// Handlers are removed before the membership check, so they are dropped even if
			// OnContDisabled already took the controller out of selectable.
			cont.OnJoySelect -= OnJoySelect;
			cont.OnEnabled -= OnContEnabled;
			cont.OnDisabled -= OnContDisabled;

			if (!selectable.Contains(cont))
			{
				PSYDebug.Log(PSYDebug.Source.ARGUEInput, "GAMEPAD controller is absent: {0}", 
					cont.transform.parent.name + cont.view.fullName);
				return;
			}

			selectable.Remove(cont);
			if (lastWindowControllers.Contains(cont))
			{
				lastWindowControllers.Remove(cont);
			}
			// Losing the focused controller triggers a replacement.
			if (cont == Current)
			{
				PSYDebug.Log(PSYDebug.Source.ARGUEInput, "current GAMEPAD controller was killed");
				SelectNew();
			}

			PSYDebug.Log(PSYDebug.Source.ARGUEInput, "Removed GAMEPAD controller: {0}; TOTAL {1}", 
				cont.transform.parent.name + cont.view.fullName, 
				selectable.Count);
		}

		bool PriorityExists()
		{
			for (int i = 0; i < selectable.Count; i++)
			{
				if (selectable[i].monopolist)
				{
					return true;
				}
			}

			return false;
		}

		void SetPriorityMode(bool on)
		{
			// The early return skips the loop when the mode is unchanged. Otherwise, turning it on
			// leaves only monopolists interactable, and turning it off makes every selectable
			// controller interactable.
			if (isPriorityMode == on)
			{
				return;
			}

			isPriorityMode = on;

			PSYDebug.Log(PSYDebug.Source.ARGUEInput, "SetPriorityMode {0}", on);

			for (int i = 0; i < selectable.Count; i++)
			{
				PSYDebug.Log(PSYDebug.Source.ARGUEInput, "SetPriorityMode {0} {1} {2}", i, selectable[i].view.fullName, !on || selectable[i].monopolist);
				selectable[i].selectable.interactable = !on || selectable[i].monopolist;
			}
		}

		/// <summary>
		/// Re-derives priority mode, then focuses the first eligible controller, looking in the
		/// last window's list first and then in selectable. For example, with priority on and
		/// lastWindowControllers [A, B(monopolist)], B is focused. If nothing qualifies, focus is
		/// cleared.
		/// </summary>
		void SelectNew()
		{
			bool priorityPresented = PriorityExists();
			SetPriorityMode(priorityPresented);
			PSYDebug.Log(PSYDebug.Source.ARGUEInput, "SelectNew; monopolists presented: {0}", priorityPresented);

			for (int i = 0; i < lastWindowControllers.Count; i++)
			{
				if (!priorityPresented || lastWindowControllers[i].monopolist)
				{
					ActivateControllerManually(lastWindowControllers[i]);
					return;
				}
			}

			for (int i = 0; i < selectable.Count; i++)
			{
				if (!priorityPresented || selectable[i].monopolist)
				{
					ActivateControllerManually(selectable[i]);
					return;
				}
			}

			current = null;
		}

		void OnJoySelect(ARController item)
		{
			// Current changes only here, when a controller reports that it was joy-selected.
			Current = item;
		}

		void OnContEnabled(ARController item)
		{
			PSYDebug.Log(PSYDebug.Source.Temp, "OnContEnabled {0}", item.view.fullName);
			if (!selectable.Contains(item))
			{
				selectable.Add(item);
			}

			// When priority mode is off, SelectNew runs and sees this controller, which is now in
			// selectable, so it turns priority on and focuses a monopolist.
			if (item.monopolist)
			{
				if (!isPriorityMode)
				{
					SelectNew();
				}

				SetPriorityMode(true);
			}
		}

		void OnContDisabled(ARController item)
		{
			// Handlers stay subscribed, so enabling the controller again puts it back in
			// selectable through OnContEnabled.
			if (selectable.Contains(item))
			{
				selectable.Remove(item);
			}

			if (lastWindowControllers.Contains(item))
			{
				lastWindowControllers.Remove(item);
			}

			if (item == Current)
			{
				PSYDebug.Log(PSYDebug.Source.ARGUEInput, "current GAMEPAD cont was disabled");
				SelectNew();
			}
		}

		void ActivateControllerManually(ARController cont)
		{
			// Focus is requested from the controller; Current follows only if that controller
			// raises OnJoySelect.
			cont.JoyFocus();
		}
	}
}
