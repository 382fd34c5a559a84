/*
 * Fills a battle statistics panel with currency rows in six blocks: awarded, spent and resulting
 * amounts, with ordinary currency at the top and premium currency below. Init creates one
 * itemPrefab child per value, and SetItem writes its icon, label key and separated amount.
 */
using UnityEngine;

namespace RENRELOR
{
	public class PanelResultStat : ARController
	{
		private IUIBattleResult stat;

		// In items:
		[SerializeField]
		private ARController btnAction;
		[SerializeField]
		private ARController itemPrefab;
		[SerializeField]
		private Color red = Color.white, green = Color.white;

		protected override void OnSetup(PSYParams param)
		{
			stat = param.Get<IUIBattleResult>(0);
		}

		/// <summary>
		/// For VIP profiles, hides the "BgrSD" background, moves Text1 up and removes the action
		/// button.
		/// </summary>
		protected override void Init()
		{
			if(StaticContainer.Get<IProfile>(StaticType.Profile).IsVip)
			{
				view.EnableWidget("BgrSD", false);
				view.GetWidget("Text1").SetYPos(-286, false);
				btnAction.view.Kill();
			}

			if(stat != null)
			{
				ARController item = null;
				// Columns sit at x 40, 530 and 1020. Rows step down by 70 from y 80 for ordinary
				// currency and from -250 for premium currency, so the third award row lands at
				// (40, -60).
				for(int i = 0; i < stat.AwardValues.Count; i++)
				{
					item = (ARController)AddChild(itemPrefab);
					item.Rect.anchoredPosition = new Vector3(40, 80 - 70 * i);
					SetItem(item, stat.AwardValues[i]);
				}

				for(int i = 0; i < stat.SpendValues.Count; i++)
				{
					item = (ARController)AddChild(itemPrefab);
					item.Rect.anchoredPosition = new Vector3(530, 80 - 70 * i);
					SetItem(item, stat.SpendValues[i], true);
				}

				for(int i = 0; i < stat.ResultValues.Count; i++)
				{
					item = (ARController)AddChild(itemPrefab);
					item.Rect.anchoredPosition = new Vector3(1020, 80 - 70 * i);
					SetItem(item, stat.ResultValues[i], true);
				}

				for(int i = 0; i < stat.AwardPremiumValues.Count; i++)
				{
					item = (ARController)AddChild(itemPrefab);
					item.Rect.anchoredPosition = new Vector3(40, -250 - 70 * i);
					SetItem(item, stat.AwardPremiumValues[i]);
				}

				for(int i = 0; i < stat.SpendPremiumValues.Count; i++)
				{
					item = (ARController)AddChild(itemPrefab);
					item.Rect.anchoredPosition = new Vector3(530, -250 - 70 * i);
					SetItem(item, stat.SpendPremiumValues[i], true);
				}

				for(int i = 0; i < stat.ResultPremiumValues.Count; i++)
				{
					item = (ARController)AddChild(itemPrefab);
					item.Rect.anchoredPosition = new Vector3(1020, -250 - 70 * i);
					SetItem(item, stat.ResultPremiumValues[i], true);
				}
			}
		}

		/// <summary>
		/// Only spent and result rows pass color: positive amounts turn green, negative ones red,
		/// and zero keeps the prefab's color.
		/// </summary>
		private void SetItem(ARController item, CurrencyValue value, bool color = false)
		{
			item.view.SetWidget("Icon", ARGUETools.LoadSprite("Money", "Money_" + value.Type), false);
			item.view.SetWidget("Text", "UI_" + value.Type, false);
			item.view.SetWidget("Value", PSYTools.InsertSeparator(value.Amount.ToString(), " "), false);
			if(color && value.Amount != 0) item.view.SetWidget("Value", value.Amount > 0 ? green : red, false);
		}
	}
}
