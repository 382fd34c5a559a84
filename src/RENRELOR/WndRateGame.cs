/*
 * Shows a rating prompt built from the IUIRateGame passed as the first setup parameter. Init hides
 * the reward widgets, lifts Message1 and plays Custom1 when that content is missing or not Full;
 * otherwise it fills in the reward amount and icon.
 */
using System;

namespace RENRELOR
{
	public class WndRateGame : ARController
	{
		[UnityEngine.SerializeField]
		public ARController main;

		IUIRateGame content;

		protected override void OnSetup (PSYParams param)
		{
			content = param.Get<IUIRateGame>(0);
		}

		protected override void Init ()
		{
			main.view.SetWidget("Image", ARGUETools.LoadResourceSprite(string.Empty,"Rate_Image"));

			if (content == null || !content.Full) {
				main.view.EnableWidget ("Message2", false);
				main.view.EnableWidget ("Value", false);
				main.view.EnableWidget ("Icon", false);
				main.view.GetWidget("Message1").SetYPos(-531);
				main.view.PlayAnimation(PSYAnimationEvent.Custom1);
			} else {
				main.view.SetWidget("Value", ARGUETools.CurrencyFormat(content.Reward.Amount));
				main.view.SetWidget ("Icon", ARGUETools.GetPriceIcon (content.Reward.Type));
			}
		}

		protected override void OnChildClick (PSYViewEventArgs e)
		{
			if (e.item != PSYItem.Button) {
				return;
			}
			// The clicked button's index travels with the RateGame request, then the window hides.
			PSYGUI.Event(PSYEvent.PlayerRequest, PSYParams.New(PlayerActionRequest.RateGame, e.index));
			PSYGUI.Hide (PSYWindow.RateGame);
		}
	}
}
