/*
 * Lays out a horizontal row of option buttons from a list of strings and sends clicks to the
 * parent, which must be a SettingsLine. A child is created only the first time its position is
 * needed. Label text and the leading '~' disable marker are applied only then, while later setups
 * only reapply selection and disable empty entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
	public class SettingsPicker : ARController
	{
		public ARController prefab;

		[SerializeField]
		private int spacing = 10;

		private List<ARController> items = new List<ARController>();

		protected override void OnSetup(PSYParams param)
		{
			PSYDebug.Log(PSYDebug.Source.Temp, this.view, "SettingsPicker SETUP {0}", new object[]
			{
				param.Int
			});
			List<string> list = param.Get<List<string>>(0, null, true);
			for (int i = 0; i < param.Int; i++)
			{
				ARController aRController = null;
				if (this.items.Count <= i)
				{
					aRController = (ARController)this.AddChild(this.prefab, null, string.Empty);
					this.items.Add(aRController);
					// Indices run opposite to placement: with 3 options, i = 0 gets index 2 at x =
					// 0 and i = 2 gets index 0 at x = -2 × (prefab width + spacing).
					aRController.view.index = param.Int - i - 1;
					aRController.transform.localPosition = new Vector3(-(this.prefab.Rect.sizeDelta.x + (float)this.spacing) * (float)i, 0f, 0f);
					aRController.view.SetWidget("Text", list[i].Replace("~", string.Empty), false);
					if (list[i].Length > 0 && list[i][0] == '~')
					{
						aRController.view.Disable(false);
					}
				}
				else
				{
					aRController = this.items[i];
				}
				if (param.Get<int>(1, null, true) == i)
				{
					if (!base.setup)
					{
						aRController.view.isSelectedOnStart = true;
					}
					else
					{
						aRController.view.Select(false);
					}
				}
				if (string.IsNullOrEmpty(list[i]))
				{
					aRController.view.Disable(false);
				}
			}
		}

		protected override void OnChildClick(PSYViewEventArgs e)
		{
			PSYDebug.Log(PSYDebug.Source.Temp, "OnChildClick {0}", new object[]
			{
				e.param
			});
			((SettingsLine)this.parent).PickerClick(this.view.index, e.index);
		}
	}
}
