/*
 * Shows a 0–1 setting on a Unity Slider scaled to 0–100, reports real changes to the parent
 * SettingsLine and plays the UI sound when one is set. Selecting the line hands focus to the
 * slider and deselecting makes the slider non-interactive again, so it only reacts while the line
 * is focused.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RENRELOR
{
	public class SettingsSlider : ARController
	{
		public Slider slider;

		public ARController sliderCont;

		private float val;

		protected override void Init()
		{
			if (!ARGUEManager.IsGamepad)
			{
				// Without a gamepad the gamepad frame is hidden by scaling it to zero.
				this.sliderCont.view.GetWidget("JoyFrame").SetScale(Vector2.zero, false);
			}
		}

		protected override void OnSetup(PSYParams param)
		{
			this.val = param.Float;
			this.slider.value = this.val * 100f;
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			this.slider.interactable = true;
			this.slider.Select();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			base.OnDeselect(eventData);
			this.selectable.interactable = true;
			this.slider.interactable = false;
		}

		public void SliderChanged()
		{
			float value = this.slider.value;
			// An unchanged value returns before anything is reported; after OnSetup with 0.5 the
			// slider holds 50, and 50 / 100 equals val.
			if (value / 100f == this.val)
			{
				return;
			}
			this.val = value / 100f;
			((SettingsLine)this.parent).SliderChanged(this.view.index, this.val);
			if (this.sound != -1)
			{
				PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(this.sound));
			}
		}

		protected override void OnViewMouseDown(PSYViewEventArgs e)
		{
			if (this.sound != -1)
			{
				PSYGUI.Event(PSYEvent.SoundRequestUI, PSYTools.ToParam(this.sound));
			}
		}

		protected override void OnChildMouseDown(PSYViewEventArgs e)
		{
			switch (e.index)
			{
			case 0:
				// Children 0 and 1 move one slider unit, 0.01 of val, clamped to 0–100; holding
				// repeats the same step.
				this.slider.value = Mathf.Max(0f, this.val * 100f - 1f);
				break;
			case 1:
				this.slider.value = Mathf.Min(100f, this.val * 100f + 1f);
				break;
			}
		}

		protected override void OnChildMouseHold(PSYViewEventArgs e)
		{
			switch (e.index)
			{
			case 0:
				this.slider.value = Mathf.Max(0f, this.val * 100f - 1f);
				break;
			case 1:
				this.slider.value = Mathf.Min(100f, this.val * 100f + 1f);
				break;
			}
		}
	}
}
