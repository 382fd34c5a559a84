/*
 * Tutorial overlay that temporarily moves the current step's UI controls under itself and places a
 * highlight rect over each one. UpdateUI records each control's parent, sibling index and anchored
 * position in the parallel lists cont, _parent, _sibling and _pos. Clear puts the controls back
 * and empties all four lists. The static currentID holds the active step, with -1 meaning none.
 * OnSetup sets it, and TutorialComplete, a matching TutorialStepComplete or a LayoutRequest for
 * this window reset it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
	/// <summary>Снимает родительство с UI-контролов в процессе показа туториалов</summary>
	public class WndTutorial : ARController
	{
		#region Variables - Public
		/// <summary>
		/// The four lists stay index-aligned: entry i of each list belongs to the same control.
		/// </summary>
		public List<ARController> cont = new List<ARController>();
		public List<Transform> _parent = new List<Transform>();
		public List<int> _sibling = new List<int>();
		public List<Vector3> _pos = new List<Vector3>();

		/// <summary>
		/// Highlight i follows control i. Highlights beyond the number of controls are collapsed to
		/// zero size.
		/// </summary>
		public List<RectTransform> shine = new List<RectTransform>();
		#endregion

		#region Variables - Private
		private Vector2 instructorPos = Vector2.zero;
		/// <summary>
		/// Static, so every instance shares it. -1 means no active step.
		/// </summary>
		private static int _currentID = -1;
		#endregion

		#region { Properties
		public static int currentID
		{
			get{ return _currentID; }
			set
			{
				_currentID = value;
				PSYDebug.Log(PSYDebug.Source.Temp, "TUTORIAL ID SET TO {0}", value);
			}
		}
		#endregion
		
		#region { Methods
		protected override void Init()
		{
			view.PlayAnimation(PSYAnimationEvent.Custom1);
			view.SetWidget("Background", ARGUETools.LoadResourceSprite(string.Empty, "Coach_" + ARGUEStatic.CurrentUnit.Bloc));
		}
		protected override void OnSetup(PSYParams param)
		{
			// Set before UpdateUI, because UpdateUI reads it to find the step's controls.
			currentID = param.Int;
			UpdateUI();
			view.SetWidget("Text", param.String);
		}
		#endregion
		
		#region { Views
		#endregion
		
		#region { Animations
		#endregion
		
		#region { Events
		public override void PSYEventHandler(PSYEvent e, PSYParams param)
		{
			switch(e)
			{
			case PSYEvent.TutorialComplete:
				Clear();
				break;
			case PSYEvent.TutorialStepComplete:
				if(param.Int == currentID)
				{
					currentID = -1;
				}
				break;
			case PSYEvent.LayoutRequest:
				if(param.Get<PSYWindow>(0) != PSYWindow.Tutorial)
				{
					return;
				}
				Clear();
				break;
			case PSYEvent.WindowOpened:
				// Keeps the overlay drawn last among its siblings whenever another window opens.
				transform.SetAsLastSibling();
				break;
			}
		}
		private void Clear()
		{
			// Walks backwards, so each RemoveAt(i) drops the last entry and sibling indices are
			// restored in reverse of the order they were recorded.
			for(int i = cont.Count - 1; i >= 0; i--)
			{
				cont[i].transform.SetParent(_parent[i]);
				cont[i].transform.SetSiblingIndex(_sibling[i]);
				cont[i].SetPosition(_pos[i]);
				cont.RemoveAt(i);
				_parent.RemoveAt(i);
				_sibling.RemoveAt(i);
				_pos.RemoveAt(i);
			}
			currentID = -1;
		}
		#endregion
		
		#region { Properties
		#endregion

		/// <summary>
		/// Any child click sends a SkipTutor button-down event.
		/// </summary>
		protected override void OnChildClick(PSYViewEventArgs e)
		{
			PSYParams param = new PSYParams();
			param.Add(ButtonKey.SkipTutor);
			param.Add(ButtonMode.Down);
			PSYGUI.Event(PSYEvent.Button, param);
		}

		private void UpdateUI()
		{
			if(currentID == -1)
			{
				Clear();
				return;
			}

			RectTransform furhat = null, rTransform = null;
			ARController item = null;
			// Clear resets currentID to -1, so the value is saved and restored around the call.
			int id = currentID;
			Clear();
			currentID = id;
			cont = ARGUETools.GetTutorialController(currentID);
			for(int i = 0; i < cont.Count; i++)
			{
				item = cont[i];
				_parent.Add(item.transform.parent);
				_sibling.Add(item.transform.GetSiblingIndex());
				_pos.Add(item.GetComponent<RectTransform>().anchoredPosition3D);
				item.transform.SetParent(transform);

				rTransform = item.transform.GetComponent<RectTransform>();
				Vector3 pos = rTransform.anchoredPosition3D;
				// Moves the position from the pivot to the rect's centre. For example, pivot (0,1)
				// with size (200,80) adds (100,-40).
				pos += new Vector3((0.5f - rTransform.pivot.x) * rTransform.sizeDelta.x, (0.5f - rTransform.pivot.y) * rTransform.sizeDelta.y, 0);
				if(shine.Count > i)
				{
					furhat = shine[i];
					furhat.anchorMin = rTransform.anchorMin;
					furhat.anchorMax = rTransform.anchorMax;
					furhat.anchoredPosition3D = pos;
					// The highlight is 100 units larger than the control in both width and height.
					furhat.sizeDelta = rTransform.sizeDelta + new Vector2(100, 100);
				}
			}
			for(int i = cont.Count; i < shine.Count; i++)
			{
				shine[i].sizeDelta = Vector2.zero;
			}
			// rTransform stays null when the step returned no controls, so the instructor is left
			// where it is.
			if(rTransform == null)
			{
				return;
			}
			// Uses the last control's offset from screen centre. For example, anchorMin.y 1 with
			// DeveloperResolution.y 1080 and anchoredPosition.y -100 gives 0.5*1080-100 = 440,
			// which is above zero, so y becomes -780. Otherwise y is -200.
			instructorPos = new Vector2(view.GetWidget("Background").Rect.anchoredPosition.x, (rTransform.anchorMin.y - 0.5f) * PSYCommon.DeveloperResolution.y + rTransform.anchoredPosition.y > 0 ? -780 : -200);
			// The move animation plays only when the instructor's vertical position actually
			// changes.
			if(view.GetWidget("Background").Rect.anchoredPosition.y != instructorPos.y)
			{
				view.PlayAnimation(PSYAnimationEvent.Custom2);
			}
		}

		protected override void OnViewAnimationCompleted (PSYController cont, PSYAnimationEvent e)
		{
			switch(e)
			{
			case PSYAnimationEvent.Custom2:
				// When Custom2 finishes, the background snaps to the target position and Custom3
				// plays.
				view.GetWidget("Background").Rect.anchoredPosition = instructorPos;
				view.PlayAnimation(PSYAnimationEvent.Custom3);
				break;
			}
		}
	}
}
