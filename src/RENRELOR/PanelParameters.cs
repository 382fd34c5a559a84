/*
 * Shows a list of parameter rows, each with a value, a change, fill bars and a thumb, reusing
 * pooled rows by index. OnSetup takes the list and the parent window, which controls the change
 * colours. Shop events refresh from ARGUEStatic.CTCParameters unless the TanksTree window exists.
 * Preview events stop or resume delayed animations. The first fill animates rows with globalDelay
 * plus 0.1 per item; later fills use no delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
	public class PanelParameters : ARController 
	{
		public float globalDelay = 1;
		public float floatDigitals = 2;
		public ARController itemsParent;
		public ARController button;
		public ARController buttonClose;
		public bool percent;
		public int startPos = -70;

		private List<ARController> items = new List<ARController>();
		private bool firstSet = true;
		
		private Color tanksTreeColor = new Color(1, 1, 0, 1);
		private Color negColor = new Color(0.479f, 0.588f, 0.608f, 1);
		
		private PSYWindow parentWindow = PSYWindow.Background;
		
		public PanelParameters() {}
		
		protected override void OnSetup(PSYParams param)
		{
			var list = param.Get<List<IUIParameter>>();
			
			// Without a list, setup returns before recording the parent window.
			if(list == null)
				return;
			
			parentWindow = param.Get<PSYWindow>();
			UpdateUI(param.Get<List<IUIParameter>>());
		}

		public override void PSYEventHandler(PSYEvent e, PSYParams param)
		{
			switch(e)
			{
			case PSYEvent.ConsumableBought:
			case PSYEvent.BottomItemForced:
			case PSYEvent.BottomItemClicked:
				if(!PSYGUI.WindowExists(PSYWindow.TanksTree))
					UpdateUI(ARGUEStatic.CTCParameters);
				break;
			case PSYEvent.BackNavigation:
				EnableEvents(false);
				break;
			case PSYEvent.Preview:
				view.PlayAnimation(param.Bool ? PSYAnimationEvent.GlobalDelayStop : PSYAnimationEvent.GlobalDelayResume);
				break;
			case PSYEvent.TankTreePreview:
				// TankTreePreview also pauses or resumes each row, not just the panel.
				for(int i = 0; i < items.Count; i++)
				{
					items[i].view.PlayAnimation(param.Bool ? PSYAnimationEvent.GlobalDelayStop : PSYAnimationEvent.GlobalDelayResume);
				}
				view.PlayAnimation(param.Bool ? PSYAnimationEvent.GlobalDelayStop : PSYAnimationEvent.GlobalDelayResume);
				break;
			}
		}
		
		private void UpdateUI(List<IUIParameter> list)
		{
			if(list == null)
			{
				PSYDebug.Log(PSYDebug.Source.Temp, "LIST IS NULL");
				view.SetWidget("Debug", "LIST IS NULL");
				return;
			}
			
			if(list.Count == 0)
			{
				view.SetWidget("Debug", "RECEIVED EMPTY LIST");
			}
			
			ARController item = null;
			for(int i = 0; i < list.Count; i++)
			{
				//Get an item out of the pool or create a new one
				if(items.Count > i)
				{
					item = items[i];
				}
				else 
				{
					item = (ARController)itemsParent.AddChild(PSYItem.Parameter);
					item.view.index = i;
					// New rows start 40 below their target of startPos - 70*i; with startPos -70,
					// rows sit at -70, -140 and so on.
					item.SetPosition(new Vector3(0, -40 + startPos - 70 * i, 0));
					item.view.SetAnimationValue(PSYAnimationEvent.Open, PSYAnimation.Type.Move, new Vector4(0, startPos - 70 * i, 0, 0));
					items.Add(item);
				}

				item.view.SetAnimationValue(PSYAnimationEvent.Open, PSYAnimation.Type.Move, new Vector4(0, startPos - 70 * i, 0, 0));
				item.view.SetAnimationGlobalDelay(PSYAnimationEvent.Open, !firstSet ? 0 : globalDelay);
				item.view.SetAnimationIBDDelay(PSYAnimationEvent.Open, !firstSet ? 0 : 0.1f);
				
				string labelName = PSYGUI.Localize("UI_Parameter_" + list[i].ParameterName);

				var labelText = item.view.GetWidget("Text").Text;
				var generationSettings = labelText.GetGenerationSettings(labelText.rectTransform.sizeDelta);
				int labelWidth = (int)labelText.cachedTextGenerator.GetPreferredWidth(labelName, generationSettings);

				if (labelWidth > labelText.rectTransform.sizeDelta.x)
				{
					// Overflowing labels lose (overflow cast to int)/12 characters plus 2 more,
					// then get "...". For example, an overflow of 65.5 drops 65/12 = 5 + 2 = 7
					// characters.
					labelName = labelName.Substring(0, labelName.Length - (int)(labelWidth - labelText.rectTransform.sizeDelta.x) / 12 - 2) + "...";
				}
				
				item.view.SetWidget("Text", labelName);
				// With percent, 0.125 and two digits becomes "12.50%"; otherwise the value shows
				// as is with one or two decimals.
				item.view.SetWidget("Value", "" + (list[i].Value.Current * (percent ? 100 : 1)).ToString("#0.0" + (floatDigitals == 2 ? "0" : "")) + (percent ? "%" : ""));
				item.view.SetWidget("Change", list[i].DeltaValue == 0 ? string.Empty : ((list[i].DeltaValue > 0) ? "+" : "") + (list[i].DeltaValue * (percent ? 100 : 1)).ToString("#0.0" + (floatDigitals == 2 ? "0" : "")));
				item.view.SetWidget("Change", (list[i].DeltaValue < 0) ? negColor : (parentWindow == PSYWindow.TanksTree ? tanksTreeColor : new Color(0.3568628f, 0.8392157f, 0, 1)));
				item.view.SetWidget("Bar", list[i].Value.Percent);
				// A gain fills to at least 0.04 past the current fraction so small gains stay
				// visible. For example, current 50, max 100 and delta 1 gives max(0.54, 0.51) =
				// 0.54.
				item.view.SetWidget("BarDeltaPositive", (list[i].DeltaValue > 0) ? Mathf.Max(list[i].Value.Current/list[i].Value.Max + 0.04f, (list[i].Value.Current + list[i].DeltaValue) / list[i].Value.Max): 0);
				item.view.SetWidget("BarDeltaPositive", parentWindow == PSYWindow.TanksTree ? tanksTreeColor : new Color(0.3568628f, 0.8392157f, 0, 1));
				if(list[i].DeltaValue < 0)
					item.view.GetWidget("BarDeltaNegative").Transform.GetComponent<RectTransform>().anchorMax = new Vector2(list[i].Value.Percent, 0.5f);
				// A loss is drawn as a fraction of the current value, anchored at the current
				// percent. For example, current 80 with delta -20 gives 0.25.
				item.view.SetWidget("BarDeltaNegative", (list[i].DeltaValue < 0) ? -list[i].DeltaValue / list[i].Value.Current : 0);
				
				
				bool foundIcon = false;
				Sprite sprite = ARGUETools.LoadSprite("Parameters", "Param_" + list[i].ParameterName, out foundIcon);
				item.view.SetWidget("Icon", sprite, foundIcon);
				RectTransform t = item.view.GetWidget("Thumb").Transform.GetComponent<RectTransform>();
				// The thumb is pinned to the current percent, clamped to 0..1.
				t.anchorMin = new Vector2(Mathf.Clamp01(list[i].Value.Percent), t.anchorMin.y);
				t.anchorMax = new Vector2(Mathf.Clamp01(list[i].Value.Percent), t.anchorMax.y);
			}
			// The container height fits the rows: 3 rows with startPos -70 give 210 + 70 - 20 =
			// 260.
			itemsParent.GetComponent<RectTransform>().sizeDelta = new Vector2(itemsParent.GetComponent<RectTransform>().sizeDelta.x, 70*list.Count-startPos-20);
			
			//Disable unwanted items
			for(int i = items.Count-1; i >= list.Count; i--)
			{
				items[i].view.Kill();
				
				items.RemoveAt(i);
			}
			
			firstSet = false;
		}
	}
}
