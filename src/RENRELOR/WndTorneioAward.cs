/*
 * Displays tournament award cards. OnSetup takes an award array, and Init falls back to a built-in
 * two-entry list when that array is missing or empty. Init then creates one child per award and
 * fills its title, a cup sprite chosen by place, the place text, an area image, the formatted
 * amount and a currency icon.
 */
using UnityEngine;

namespace RENRELOR
{
	public class WndTorneioAward : ARController
	{
		#region Variables - Serialized
		[SerializeField]
		private ARController itemPrefab;
		#endregion

		#region Variables - Private
		private IUITorneioAward[] awards;
		#endregion

		#region { Methods
		protected override void OnSetup(PSYParams param)
		{
			awards = param.Get<IUITorneioAward[]>(0);
		}

		protected override void Init()
		{
			if(awards == null || awards.Length == 0)
			{
				awards = new IUITorneioAward[]
				{
					new UITorneioAward(1, "МИР", new CurrencyValue(CurrencyType.Gold, 12000), RatingArea.World),
					new UITorneioAward(2, "РОССИЯ", new CurrencyValue(CurrencyType.Gold, 7000), RatingArea.Country)
				};
			}

			PSYDebug.Log(PSYDebug.Source.Temp, "Awards: {0}", awards.Length);
			ARController item = null;
			for(int i = 0; i < awards.Length; i++)
			{
				item = (ARController)AddChild(PSYItem.TorneioAward);
				item.view.index = i;
				item.view.SetWidget("Title", awards[i].Name);
				item.view.SetWidget("Image", ARGUETools.LoadSprite("Cup_" + awards[i].Place));
				item.view.SetWidget("Text", string.Format(PSYGUI.Localize("UI_TAward_Text"), awards[i].Place));
				int pos = i;
				if(awards.Length == 3)
				{
					// With three awards the first one takes the centre slot. Index 0 maps to pos
					// 1, index 1 to pos 0 and index 2 to pos 2. Any other count keeps pos equal to
					// i.
					pos = i == 0 ? 1 : (i == 1 ? 0 : 2);
				}
				item.Rect.anchoredPosition = new Vector2(PSYTools.GetCenteredItemsPosition(awards.Length, pos, 600, 0), -30);
				item.view.SetWidget("BigImage", ARGUETools.LoadSprite("TAward_" + awards[i].Area));
				item.view.SetWidget("Value", PSYTools.CurrencyFormat(awards[i].Award.Amount));
				item.view.SetWidget("Icon", ARGUETools.LoadSprite("Money_" + awards[i].Award.Type));

				// Only in the three-award layout, the second and third cards get a 516 by 742
				// background.
				if(awards.Length == 3 && i > 0)
				{
					item.view.SetWidget("Background", new Vector2(516, 742));
				}
			}
		}
		#endregion

		#region { Views
		/// <summary>
		/// A click anywhere on the view hides the window.
		/// </summary>
		protected override void OnViewClick(PSYViewEventArgs e)
		{
			PSYGUI.Hide(PSYWindow.TorneioAward);
		}
		#endregion

		#region { Animations
		#endregion

		#region { Events
		#endregion

		#region { Properties
		#endregion
	}
}
