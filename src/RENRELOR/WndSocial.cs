/*
 * Lists the social platforms a player can link, one row each, and shows for each row whether it is
 * linked and which action button it offers. Init fills the platform list from the SocialPlatform
 * enum. It fills the linked list from the current social service and from the profile's confirmed
 * email. UpdateUI then rebuilds the rows from the platform, linked and ignore lists. Row and
 * button indices point back into the platform list so a click maps to a platform, and login or
 * logout events refresh both lists and rebuild the rows.
 */
using UnityEngine;
using System.Collections.Generic;
using ServiceStack;
using Server;

namespace RENRELOR
{
	public class WndSocial : ARController
	{
		[SerializeField]
		private ARController linePrefab;
		[SerializeField]
		private Sprite redButton;
		[SerializeField]
		private Sprite blueButton;
		/// <summary>
		/// Every SocialPlatform value in enum order; row and button indices are positions in this
		/// list.
		/// </summary>
		private List<SocialPlatform> list = new List<SocialPlatform>();
		/// <summary>
		/// Platforms that get no row when UpdateUI builds the rows.
		/// </summary>
		private List<SocialPlatform> listIgnore = new List<SocialPlatform>();
		/// <summary>
		/// Holds the active social network, if any, plus Mail once the profile's email is
		/// confirmed.
		/// </summary>
		private List<SocialPlatform> linked = new List<SocialPlatform>();
		private List<ARController> items = new List<ARController>();
		
		protected override void Init()
		{
			list = PSYTools.EnumToObjectList<SocialPlatform>(typeof(SocialPlatform));
			listIgnore = new List<SocialPlatform>(){SocialPlatform.Undefined};

			UpdateLinked();
			// On Steam the rows are built in InitSteam instead, after the extra platforms are
			// added to the ignore list.
			if (!StaticType.UI.Instance<IUI>().IsSteam)
				UpdateUI();
		}
		
		private void UpdateLinked()
		{
			linked.Clear();
			if (StaticType.SocialSettings.Instance<ISocialSettings>().GetSocialService() != null && StaticType.SocialSettings.Instance<ISocialSettings>().GetSocialService().SocialNetworkInfo != null)
				linked.Add(StaticType.SocialSettings.Instance<ISocialSettings>().GetSocialService().SocialNetworkInfo.Platform);
			PSYGUI.Debug("PlayerEmailConfirmed", StaticType.Profile.Instance<IProfile>().PlayerEmailConfirmed);
			PSYDebug.Log(PSYDebug.Source.Temp, "---PlayerEmailConfirmed {0}", StaticType.Profile.Instance<IProfile>().PlayerEmailConfirmed);
			if (StaticType.Profile.Instance<IProfile>().PlayerEmailConfirmed)
				linked.Add(SocialPlatform.Mail);
		}
		
		protected override void InitSteam()
		{
			// These networks get no row on Steam.
			listIgnore.Add(SocialPlatform.Facebook);
			listIgnore.Add(SocialPlatform.Odnoklassniki);
			listIgnore.Add(SocialPlatform.Vkontakte);
			UpdateUI();
		}
		
		private void UpdateUI()
		{
			int offsetY = 0;
			ARController item = null;
			// Old rows are destroyed first so that rebuilding after a login event doesn't stack
			// duplicate rows.
			for (int i = 0; i < items.Count; i++)
			{
				items[i].view.Kill();
			}
			items.Clear();
			
			for (int i = 0; i < list.Count; i++)
			{
				bool isLinked = linked.Contains(list[i]);
				bool isMail = list[i] == SocialPlatform.Mail;
				if (listIgnore.Contains(list[i]))
					continue;
					
				item = (ARController)AddChild(linePrefab);
				// Rows step down 130 units from 320 for each shown row, so the third visible row
				// sits at 320 - 130*2 = 60.
				item.Rect.anchoredPosition = new Vector2(0, 320 - 130*offsetY);
				item.view.SetWidget("Text", list[i]);
				item.view.SetWidget("Icon", ARGUETools.LoadSprite("Icon_Social_" + list[i]));
				// The index is the position in list, not the row count, so ignored platforms leave
				// gaps that OnChildClick still resolves to the right platform.
				item.view.index = i;
				items.Add(item);
				
				ARController btn = ((ARController)item.GetChild(0));
				btn.view.index = i;
				offsetY++;
				PSYGUI.Debug(list[i].ToString(), (isLinked ? "Linked" : "Isn't linked"));
				PSYDebug.Log(PSYDebug.Source.Temp, "--- {0} {1}", list[i], (isLinked ? "Linked" : "Isn't linked"));
				
				// With nothing linked, every row opens its button.
				if (linked.Count == 0)
				{
					btn.view.Open();
					continue;
				}
				if (isLinked && !isMail)
				{
					btn.view.SetWidget("Background", redButton);
					btn.view.SetWidget("Text", "UI_UnlinkSocial");
					btn.view.Open();
					continue;
				}
				if (isLinked && isMail != false)
				{
					btn.view.isEnabledOnStart = false;
					btn.SetAlpha(0.2f);
					btn.view.SetWidget("Text", "UI_MailLinked");
					item.view.SetWidget("Value", (StaticType.Profile.Instance<IProfile>().PlayerEmailConfirmed ? StaticType.Profile.Instance<IProfile>().PlayerEmail : "UI_RequiresConfirmation"));
					continue;
				}
				// When Mail is the only link, the other platforms still open their buttons so they
				// can be linked.
				if (!isLinked && linked.Contains(SocialPlatform.Mail) && linked.Count == 1)
				{
					btn.view.Open();
					continue;
				}
				// Any case not matched above leaves the button closed, such as the other networks
				// while one network is linked.
				if (!isLinked && !linked.Contains(SocialPlatform.Mail) && list[i] == SocialPlatform.Mail)
					btn.view.Open();
			}
		}
		
		protected override void OnWindowOpened(PSYWindow wnd)
		{
			if (wnd != PSYWindow.Mail)
				return;
			
			view.Disable();
		}
		
		protected override void OnWindowClosed(PSYWindow wnd)
		{
			if (wnd != PSYWindow.Mail)
				return;
			
			view.Enable();
		}
		
		protected override void OnChildClick(PSYViewEventArgs e)
		{
			if (e.item != PSYItem.Button)
				return;
			
			switch (e.index)
			{
				// 100 is the back button; every other index is a position in list.
				case 100:
					ARGUEManager.NavigateBack();
					break;
				default:
					// The flag is true when the platform isn't linked yet, so the event carries a
					// link request, and false when the platform should be unlinked.
					bool isLinked = !linked.Contains(list[e.index]);
					PSYGUI.Event(PSYEvent.Button, PSYTools.ToParam(ButtonKey.SocialLogin).Add(list[e.index], isLinked));
					break;
			}
		}
		
		public override void PSYEventHandler (PSYEvent e, PSYParams param)
		{
			// The linked state only changes on login or logout, so other events are ignored.
			if (e != PSYEvent.PlatformUserLogout && e != PSYEvent.PlatformUserLoginned)
				return;
			UpdateLinked();
			UpdateUI();
		}
	}
}
