/*
 * Shows a unit's slot and parameter panel with one action button whose caption, price and money
 * icon follow the unit's status. Set stores the unit and must run before any click. A click on any
 * child raises BuyUnit with the unit's ID, and UnitBought for the same ID refreshes the button.
 */
namespace RENRELOR
{
	public class PanelCompare : ARController
	{
		public ARController button;
		public ItemBottom slot;
		public PanelParameters parameters;

		private IUIUnit unit;

		public PanelCompare() {}


		public override void Set(PSYParams param)
		{
			unit = param.Get<IUIUnit>();
			slot.Setup(unit.ToParam());
			parameters.Setup(unit.UIParameters(true, false).ToParam());
			UpdateButton();
		}


		protected override void OnChildMouseDown(PSYViewEventArgs e)
		{
			PSYGUI.Event(PSYEvent.BuyUnit, unit.ID.ToParam());
		}

		public override void PSYEventHandler(PSYEvent e, PSYParams param)
		{
			switch(e)
			{
			case PSYEvent.UnitBought:
				if(param.Get<IUIUnit>().ID == unit.ID)
					UpdateButton();
				break;
			}
		}

		private void UpdateButton()
		{
			string text = "No_Text";
			CurrencyValue currency = new CurrencyValue();
			currency = unit.CurrentPrice;

			// Bought shows the sell price instead of the current price. Locked dims the button to
			// alpha 0.2. Any other status keeps the "No_Text" caption.
			switch(unit.Status)
			{
			case Status.Unlocked:
				text = "UI_Research";
				break;
			case Status.Examined:
				text = "UI_Buy";
				break;
			case Status.Bought:
				text = "UI_Sell";
				currency = unit.SellPrice;
				break;
			case Status.Locked:
				text = "UI_Locked";
				button.view.SetAnimationValue(PSYAnimationEvent.Open, PSYAnimation.Type.Alpha, new UnityEngine.Vector4(0.2f,0,0,0));
				break;
			}
			
			button.view.SetWidget("Text", text);
			button.view.SetWidget("Value", currency.Amount);
			button.view.SetWidget("Icon", ARGUETools.LoadSprite("Money", "Money_" + currency.Type));
		}
	}
}
