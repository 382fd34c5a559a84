/*
 * Shows a statistics window for one player, either the local player or another one. OnSetup takes
 * the statistics object from the parameters. Init builds a stat panel from it and stores it in the
 * static Content field. It then fills in the other player's portrait, status and friend button, or
 * the post button's platform icon for the local player. Button clicks are passed on as platform
 * events, and the window is disabled while the Ranks window is open.
 */
using UnityEngine;

namespace RENRELOR
{
	public class WndStat : ARController
	{
		private PanelStat stat;
		private IUIStatistics content;
		[SerializeField]
		private ARController button;
		[SerializeField]
		private ARController buttonPost;
		[SerializeField]
		private ARController button1;
		[SerializeField]
		private ARController button2;
		
		protected override void Init()
		{
			// Places the top panel just above this window in sibling order.
			PSYGUI.SetWindowSiblingIndex(PSYWindow.PanelTop, transform.GetSiblingIndex() + 1);
			stat = (PanelStat)AddChild(PSYItem.StatPanel);
			
			stat.Setup(PSYTools.ToParam(content));
			Content = content;
			// Init reads content directly, so OnSetup must already have supplied a non-null
			// object.
			if (!content.Me)
			{
				// Another player's stats are shifted down to make room for the portrait and name
				// widgets.
				stat.Rect.anchoredPosition = new Vector2(0f, -240f);
				view.SetWidget("Portrait", content.Sprite);
				view.SetWidget("Name", content.Name);
				view.SetWidget("Status", content.IsOnline ? "UI_Online" : "UI_Offline");
				view.SetWidget("Chevron", ARGUETools.LoadSprite("Chevron_Small_" + content.Chevron));
				button.view.SetWidget("Text", content.IsFriend ? "UI_RemoveFriend" : "UI_AddFriend");
			}
			else if (StaticType.SocialSettings.Instance<ISocialSettings>().GetSocialService() != null && StaticType.SocialSettings.Instance<ISocialSettings>().GetSocialService().SocialNetworkInfo != null)
				buttonPost.view.SetWidget("Icon", ARGUETools.LoadSprite("Icon_Social_" + StaticType.SocialSettings.Instance<ISocialSettings>().GetSocialService().SocialNetworkInfo.Platform));
		}
		
		protected override void InitNonSteam()
		{
			// The post button is only opened for the local player's own stats.
			if (content.Me)
			{
				buttonPost.view.Open();
				buttonPost.Rect.anchoredPosition = new Vector2(0f, 20f);
			}
		}
		
		protected override void OnSetup(PSYParams param)
		{
			// Takes the first parameter, or null when it is absent.
			content = param.Get<IUIStatistics>(0, null);
		}
		
		protected override void OnChildClick(PSYViewEventArgs e)
		{
			switch (e.index)
			{
				case 0:
					PSYGUI.Event(PSYEvent.PlatformShowMyLeaderboard);
					break;
				case 1:
					PSYGUI.Event(PSYEvent.PlatformShowMyAchievments);
					break;
				case 10:
					// The Stat window is passed along as the source of the screenshot post.
					PSYGUI.Event(PSYEvent.PlatformScreenshotPost, PSYParams.New(PSYWindow.Stat));
					break;
			}
		}
		
		protected override void OnWindowOpened(PSYWindow wnd)
		{
			if (wnd != PSYWindow.Ranks)
				return;
			
			view.Disable();
		}
		
		protected override void OnWindowClosed(PSYWindow wnd)
		{
			if (wnd != PSYWindow.Ranks)
				return;
			
			view.Enable();
		}
		
		/// <summary>
		/// Holds the statistics most recently set up by Init, readable without a reference to the
		/// window.
		/// </summary>
		public static IUIStatistics Content;
	}
}
