/*
 * Steps an index down or up with two child buttons and shows Key, '_' and the list entry at that
 * index, or the bare index when no list is given. Each new index is reported to the parent
 * SettingsLine.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
	public class SettingsPickerCycled : ARController
	{
		public ARController button1;

		public ARController button2;

		private int current;

		private string Key = string.Empty;

		private List<string> list = new List<string>();

		protected override void OnSetup(PSYParams param)
		{
			this.current = param.Int;
			this.Key = param.Get<string>(0, null, true);
			this.list = param.Get<List<string>>(0, null, true);
			this.view.SetWidget("Text", this.Key + "_" + ((this.list == null) ? this.current.ToString() : this.list[this.current]), false);
			this.CheckButtons();
		}

		protected override void OnChildClick(PSYViewEventArgs e)
		{
			switch (e.index)
			{
			case 0:
				this.current--;
				break;
			case 1:
				this.current++;
				break;
			}
			this.CheckButtons();
			this.view.SetWidget("Text", this.Key + "_" + ((this.list == null) ? this.current.ToString() : this.list[this.current]), false);
			((SettingsLine)this.parent).PickerCycled(this.current);
		}

		/// <summary>
		/// Disables button1 at index 0 and button2 at the last language index, so with 4 available
		/// languages button2 is off at 3; the upper bound comes from the language count, not from
		/// list.
		/// </summary>
		private void CheckButtons()
		{
			if (this.current == 0)
			{
				this.button1.view.Disable(false);
			}
			else
			{
				this.button1.view.Enable(false);
			}
			if (this.current == StaticContainer.Localization.AvailableLanguages.Count - 1)
			{
				this.button2.view.Disable(false);
			}
			else
			{
				this.button2.view.Enable(false);
			}
		}
	}
}
