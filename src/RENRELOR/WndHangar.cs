/*
 * Runs the hangar screen's side buttons and notification badges. Init sets up the rating link,
 * crew progress, chat button and button animations. InitNonSteam or InitSteam then stacks the
 * optional buttons in one column, and child clicks are routed by index to page layouts, data
 * requests or events. While a full-screen sale exists, a per-second update refreshes its countdown
 * and btnActions alternates Custom1 and Custom2. PSYEventHandler keeps crew progress, the social
 * button, the sale state and three badges current after Init.
 */
using UnityEngine;

namespace RENRELOR
{
	public class WndHangar : ARController
	{
		[SerializeField]
		private ARController noteActions;

		[SerializeField]
		private ARController btnActions;

		[SerializeField]
		private ARController btnGames;

		[SerializeField]
		private ARController btnFacebook;

		[SerializeField]
		private ARController chatButton;

		[SerializeField]
		private ARController questsLink;

		[SerializeField]
		private ARController crewLink;

		[SerializeField]
		private ARController ratingLink;

		[SerializeField]
		private ARController noteCrew;

		[SerializeField]
		private ARController noteTasks;

		[SerializeField]
		private ARController btnSupport;

		[SerializeField]
		private ARController btnMap;

		[SerializeField]
		private ARController btnRating;

		//--------------------------------------

		protected override void Init()
		{
			// ratingLink's view is made a puppet only when ratings are available; otherwise its
			// default is left alone.
			if (StaticContainer.Statistics.RatingsAvailable)
				ratingLink.view.puppet = true;

			// Progress is a fraction shown as a rounded percent: 0.456 becomes 45.6, which rounds
			// to 46 and shows "46%".
			if (ARGUEStatic.CurrentUnitCrew != null)
				crewLink.view.SetWidget("Text2", Mathf.RoundToInt(ARGUEStatic.CurrentUnitCrew.Progress * 100) + "%");

			// The chat button opens only when the chat controller has at least one tab.
			if (StaticType.ChatController.Instance<IChatController>().Tabs.Length > 0)
				chatButton.view.Open(false);

			btnGames.view.PlayAnimation(PSYAnimationEvent.Custom1);
			btnMap.view.PlayAnimation(PSYAnimationEvent.Custom1);
			btnRating.view.PlayAnimation(PSYAnimationEvent.Custom1);

			// EnableUpdate turns on the Sec1 ticks that refresh "Time". Custom1 starts the
			// Custom1/Custom2 loop in OnViewAnimationCompleted, which runs while the sale is
			// non-null.
			if (StaticContainer.UI.FullScreenSale != null)
			{
				btnActions.view.SetWidget("Time", PSYTools.GetDigitTimeString(StaticContainer.UI.FullScreenSaleMinTime, 4, true, true));
				btnActions.view.PlayAnimation(PSYAnimationEvent.Custom1);

				EnableUpdate(true);
			}
			// Unity UI draws later siblings on top, so moving first keeps this window beneath its
			// siblings.
			transform.SetAsFirstSibling();
		}

		protected override void InitNonSteam()
		{
			// num counts buttons already placed, and each following button goes 120 units lower.
			// With actions and social both shown, social sits at y -260 and support at -380; with
			// neither, support sits at -140.
			var num = 0;

			if (StaticContainer.Get<IBank>(StaticType.Bank).TypeExists(DonationType.Actions))
			{
				btnActions.view.Open(false);
				num++;
			}

			var isFriendsConnected = false;

			if (!isFriendsConnected)
			{
				var socialService = StaticType.SocialSettings.Instance<ISocialSettings>().GetSocialService();

				// The social button appears only when there is no social service or it has no
				// network info yet.
				if (socialService == null || socialService.SocialNetworkInfo == null)
				{
					var bonus = StaticType.MainData.Instance<IMainData>().RewardConnectSocialNet;

					// An Amount of -1 means no reward: Text1 is recentred to y 0 and the reward
					// text and icon are blanked.
					if (bonus != null && bonus.Amount != -1)
					{
						btnFacebook.view.SetWidget("Text2", PSYGUI.Localize("UI_Facebook2") + " " + bonus.Amount);
						btnFacebook.view.SetWidget("Icon1", bonus.Type.GetPriceIcon());
					}
					else
					{
						btnFacebook.view.GetWidget("Text1").SetYPos(0);
						btnFacebook.view.SetWidget("Text2", string.Empty);
						btnFacebook.view.SetWidget("Icon1", ARGUETools.EmptySprite);
					}

					// The post-increment places the button at the current slot and then reserves
					// the next one for support.
					btnFacebook.Rect.anchoredPosition = new Vector2(440, -140 - 120 * num++);
					btnFacebook.view.SetWidget("Icon", ARGUETools.LoadSprite("Icon_Social_" + StaticType.SocialSettings.Instance<ISocialSettings>().CurrentRegionSocial, true), true);

					btnFacebook.view.Open(false);
				}
			}
			btnSupport.Rect.anchoredPosition = new Vector2(440, -140 - 120 * num++);
		}

		protected override void InitSteam()
		{
			// Support takes the top slot, as it does on the other path when no other button is
			// shown.
			btnSupport.Rect.anchoredPosition = new Vector2(440, -140);
		}

		protected override void OnChildClick(PSYViewEventArgs e)
		{
			// Indexes 0 and 1 also close their badge before changing page. Index 2 requests
			// scores, 4 requests Actions bank items and 8 raises a Support button event; any other
			// index does nothing.
			switch (e.index)
			{
				case 0:
					noteTasks.view.Close(false);
					ARGUEManager.Layout(ARPage.Tasks);
					break;
				case 1:
					noteCrew.view.Close(false);
					ARGUEManager.Layout(ARPage.Crew);
					break;
				case 2:
					ARGUETools.DataRequest(DataKey.GetScore, DataType.UI);
					break;
				case 3:
					ARGUEManager.Layout(ARPage.Map);
					break;
				case 4:
					ARGUETools.DataRequest(DataKey.GetBankItems, DataType.UI, DonationType.Actions, true);
					break;
				case 5:
					ARGUEManager.Layout(ARPage.Social);
					break;
				case 6:
					ARGUEManager.Layout(ARPage.OurGames);
					break;
				case 7:
					ARGUEManager.Layout(ARPage.Chat);
					break;
				case 8:
					PSYGUI.Event(PSYEvent.Button, PSYParams.New(ButtonKey.Support));
					break;
			}
		}

		protected override void UpdateEventHandler(PSYUpdateType type)
		{
			// Only one-second ticks refresh the countdown.
			if (type != PSYUpdateType.Sec1) return;

			btnActions.view.SetWidget("Time", PSYTools.GetDigitTimeString(StaticContainer.UI.FullScreenSaleMinTime, 4, true, true));
		}

		//--------------------------------------

		public override void PSYEventHandler(PSYEvent e, PSYParams param)
		{
			switch (e)
			{
				case PSYEvent.PlatformUserLoginned:
					var socialService = StaticType.SocialSettings.Instance<ISocialSettings>().GetSocialService();
					// Same test as InitNonSteam, reversed: the button closes once a login yields
					// network info.
					if (socialService != null && socialService.SocialNetworkInfo != null)
					{
						btnFacebook.view.Close(false);
					}
					break;
				case PSYEvent.UnitHangarSelected:
				case PSYEvent.CrewUpdated:
					if (ARGUEStatic.CurrentUnitCrew != null)
						crewLink.view.SetWidget("Text2", Mathf.RoundToInt(ARGUEStatic.CurrentUnitCrew.Progress * 100) + "%");
					break;
				case PSYEvent.FullScreenSale:
					if (StaticContainer.UI.FullScreenSale != null)
					{
						btnActions.view.SetWidget("Time", PSYTools.GetDigitTimeString(StaticContainer.UI.FullScreenSaleMinTime, 4, true, true));
						btnActions.view.PlayAnimation(PSYAnimationEvent.Custom1);

						EnableUpdate(true);
					}
					else
					{
						// With the sale gone, ticks stop and the time is blanked. The animation
						// loop ends at its next completion because OnViewAnimationCompleted
						// returns early.
						EnableUpdate(false);
						btnActions.view.SetWidget("Time", string.Empty);
					}
					break;
				case PSYEvent.NotificationUpdate:
					// State None closes the matching badge and Warning opens it showing IntValue.
					// Other states leave the badge unchanged, and other notification types are
					// ignored.
					var note = param.Get<INotification>(0);
					switch (note.Type)
					{
						case NotificationType.Actions:
							if (note.State == NotificationState.None) noteActions.view.Close(false);
							else if (note.State == NotificationState.Warning)
							{
								noteActions.view.SetWidget("Value", note.IntValue);
								noteActions.view.Open(false);
							}
							break;
						case NotificationType.Crew:
							if (note.State == NotificationState.None) noteCrew.view.Close(false);
							else if (note.State == NotificationState.Warning)
							{
								noteCrew.view.SetWidget("Value", note.IntValue);
								noteCrew.view.Open(false);
							}
							break;
						case NotificationType.Tasks:
							if (note.State == NotificationState.None) noteTasks.view.Close(false);
							else if (note.State == NotificationState.Warning)
							{
								noteTasks.view.SetWidget("Value", note.IntValue);
								noteTasks.view.Open(false);
							}
							break;
					}
					break;
			}
		}

		protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
		{
			if (StaticContainer.UI.FullScreenSale == null) return;

			// Only btnActions takes part in the loop; completions from other views are ignored.
			if (cont.view != btnActions.view) return;

			switch (e)
			{
				case PSYAnimationEvent.Custom1:
					cont.view.PlayAnimation(PSYAnimationEvent.Custom2);
					break;
				case PSYAnimationEvent.Custom2:
					cont.view.PlayAnimation(PSYAnimationEvent.Custom1);
					break;
			}
		}

		protected override void OnViewClose()
		{
			chatButton.view.Close(false);
			btnFacebook.view.Close(false);
			btnActions.view.Close(false);
			btnGames.view.Close(false);
		}
	}
}
