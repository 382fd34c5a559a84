/*
 * Loading screen that shows a press-any-key prompt once three signals have arrived: preload
 * finished, version matched and data initialised. Each signal calls CheckLoaded, and the third
 * call runs EnableInput. After that, a mouse down or an Input event is accepted once. It closes
 * the prompt and plays Custom1 on the window, and AnyKeyPressed is raised when that animation
 * completes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
	public class WndLoader : ARController
	{
		public ARController child;

		/// <summary>
		/// done makes Input act only once; ready is set only by EnableInput.
		/// </summary>
		private bool done;

		private bool ready;

		/// <summary>
		/// Counts signals received. preloaded and versionMatches stop those two signals from
		/// counting twice.
		/// </summary>
		private int loaded;

		private bool preloaded;

		private bool versionMatches;

		private bool loaderShown;

		//--------------------------------------

		protected override void Init()
		{

		}

		private void CheckLoaded()
		{
			// Prefix increment: the third call reaches exactly 3, so EnableInput runs once and
			// later calls go past 3.
			if (++loaded == 3) EnableInput();
		}

		protected override void OnSetup(PSYParams param)
		{
			// Setup parameters 0 and 1 can report that preload and version are already done, so
			// they count at once.
			if (param.Get<bool>(0))
			{
				preloaded = true;
				CheckLoaded();
			}

			if (param.Get<bool>(1))
			{
				versionMatches = true;
				CheckLoaded();
			}
		}

		protected override void OnViewMouseDown(PSYViewEventArgs e)
		{
			Input();
		}

		//--------------------------------------

		public override void PSYEventHandler(PSYEvent e, PSYParams param)
		{
			switch (e)
			{
				case PSYEvent.DataInited:
					CheckLoaded();
					break;
				case PSYEvent.Input:
					Input();
					break;
				case PSYEvent.WindowOpened:
					transform.SetAsLastSibling();
					break;
				case PSYEvent.PreLoading:
					view.SetWidget("Loader", param.Float);
					// The cast truncates: 0.457 gives 45.7 and shows "45%".
					view.SetWidget("Value", (int)(param.Float * 100) + "%");
					view.SetWidget("Type", !param.Contains<string>() ? string.Empty : "[" + param.String + "]");

					// Reaching exactly 1 counts preload once. If the other two signals are already
					// in (loaded is 2), Loaded plays; otherwise Invite plays. The first value
					// below 1 reveals the loader with Custom2, once.
					if (param.Float == 1f && !preloaded)
					{
						view.PlayAnimation(loaded == 2 ? PSYAnimationEvent.Loaded : PSYAnimationEvent.Invite);				
						preloaded = true;
						CheckLoaded();
					}
					else if (param.Float != 1f && !loaderShown)
					{
						loaderShown = true;
						view.PlayAnimation(PSYAnimationEvent.Custom2);
					}

					break;
				case PSYEvent.VersionMatches:
					// Only a true result counts, and only the first time.
					if (param.Bool && !versionMatches)
					{
						versionMatches = true;
						CheckLoaded();
					}
					break;
			}
		}

		private void EnableInput()
		{
			PSYDebug.Log(PSYDebug.Source.Temp, "EnableInput");

			ready = true;
			// The localization key gets a "_Mobile" suffix when input is mobile.
			child.view.SetWidget("Text", "UI_PressAnyKey" + (!StaticType.Input.Instance<IInput>().IsMobile ? string.Empty : "_Mobile"));
			child.view.PlayAnimation(PSYAnimationEvent.Custom1);
			PSYGUI.Event(PSYEvent.AnyKeyReady);
		}

		private void Input()
		{
			if (!ready) return;
			if (done) return;

			done = true;

			child.view.StopCyclicAnimations();
			child.view.Close(false);
			view.PlayAnimation(PSYAnimationEvent.Custom1);
		}

		protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
		{
			// The child's Custom1 restarts itself when it completes, so the prompt loops until
			// Input stops its cyclic animations.
			if (cont.view == view && e == PSYAnimationEvent.Custom1) PSYGUI.Event(PSYEvent.AnyKeyPressed);
			else if (cont.view == child.view && e == PSYAnimationEvent.Custom1) child.view.PlayAnimation(PSYAnimationEvent.Custom1);
		}
	}
}
