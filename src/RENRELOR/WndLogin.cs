/*
 * Login window with two modes. Name mode shows a nickname field and social login buttons. Mail
 * mode shows email and password fields, where tab 1 registers and any other tab reminds.
 * ChangeMode swaps which controls are enabled and plays Cease on the back button; when Cease
 * completes, the icon is swapped and Actuate plays. Buttons 99, 100 and 66 act by mode, and
 * ChangeValue and ChangeValueMail enable buttonB only for valid input.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
	public class WndLogin : ARController
	{
		[SerializeField]
		private InputField input;
		[SerializeField]
		private InputField mailInput1;
		[SerializeField]
		private InputField mailInput2;
		//---------------
		[SerializeField]
		private ARController buttonB;
		[SerializeField]
		private ARController buttonT;

		[SerializeField]
		private ARController title;

		[SerializeField]
		private ARController inputC;
		[SerializeField]
		private ARController mailInput1C;
		[SerializeField]
		private ARController mailInput2C;

		[SerializeField]
		private ARController buttonBack;

		[SerializeField]
		private ARController btnSocial1;
		[SerializeField]
		private ARController btnSocial2;
		[SerializeField]
		private ARController btnSocial3;
		[SerializeField]
		private ARController btnSocial4;
		[SerializeField]
		private ARController btnSocialSteam;

		//---------------
		[SerializeField]
		private Sprite iconBack;
		[SerializeField]
		private Sprite iconExit;

		//---------------
		private bool mailMode;
		/// <summary>
		/// Comes from the setup string. It prefills the name field and is sent when the nickname is
		/// skipped.
		/// </summary>
		private string guestName = string.Empty;
		/// <summary>
		/// Tab 1 means register; any other value means remind. buttonT is enabled only on tab 1.
		/// </summary>
		private int mailTab = 1;

		//--------------------------------------

		protected override void OnSetup(PSYParams param)
		{
			guestName = param.String;
		}

		protected override void Init()
		{

			// Preselects the title's second child so the starting selection agrees with
			// ChangeTab(1).
			title.GetChild(1).view.isSelectedOnStart = true;
			ChangeTab(1);

			view.SetWidget("Text", PSYGUI.Localize("UI_YourRegion") + " " + StaticType.Profile.Instance<IProfile>().Region);
			input.text = guestName;

			// buttonT starts enabled only when a guest name exists.
			if (!string.IsNullOrEmpty(guestName)) buttonT.view.enableOnStart = true;

			// Without a gamepad each field is made interactable, and its target graphic is hidden
			// and unlinked, so the field no longer drives that graphic's transitions.
			if (!ARGUEManager.IsGamepad)
			{
				input.interactable = true;
				input.targetGraphic.gameObject.SetActive(false);
				input.targetGraphic = null;

				mailInput1.interactable = true;
				mailInput1.targetGraphic.gameObject.SetActive(false);
				mailInput1.targetGraphic = null;

				mailInput2.interactable = true;
				mailInput2.targetGraphic.gameObject.SetActive(false);
				mailInput2.targetGraphic = null;
			}
		}

		//--------------------------------------

		protected override void InitSteam()
		{

		}

		protected override void InitNonSteam()
		{
			// Only the non-Steam path opens these four social buttons; btnSocialSteam is not
			// opened here.
			btnSocial1.view.Open(false);
			btnSocial2.view.Open(false);
			btnSocial3.view.Open(false);
			btnSocial4.view.Open(false);
		}

		//--------------------------------------

		protected override void OnChildClick(PSYViewEventArgs e)
		{
			// Tab clicks switch the mail tab. Indexes 0, 1 and 3 raise platform logins, 2 enters
			// mail mode, and 99, 100 and 66 depend on mailMode.
			switch (e.item)
			{
				case PSYItem.Tab:
					ChangeTab(e.index);
					break;
				default:
					switch (e.index)
					{
						case 0:
							PSYGUI.Event(PSYEvent.PlatformLogin, PSYParams.New(TypeExternalPlatform.Facebook));
							break;
						case 1:
							PSYGUI.Event(PSYEvent.PlatformLogin, PSYParams.New(TypeExternalPlatform.Vkontakte));
							break;
						case 2:
							ChangeMode(true);
							break;
						case 3:
							PSYGUI.Event(PSYEvent.PlatformLogin, PSYParams.New(TypeExternalPlatform.Odnoklassniki));
							break;
						case 99:
							// In mail mode this requests password recovery for the email in
							// mailInput1. In name mode it skips naming and keeps guestName.
							if (mailMode) PSYGUI.Event(PSYEvent.RequestPassRecoveryFromEmail, PSYParams.New(TypeExternalPlatform.Mail, mailInput1.text));
							else ARGUETools.DataRequest(DataKey.SkipNickName, DataType.UI, guestName);
							break;
						case 100:
							// In mail mode this registers on tab 1 and reminds otherwise, using
							// email and password. In name mode it changes the nickname to the
							// typed text.
							if (mailMode) PSYGUI.Event(mailTab == 1 ? PSYEvent.PlatformRegister : PSYEvent.PlatformRemind, PSYParams.New(TypeExternalPlatform.Mail, mailInput1.text, mailInput2.text));
							else ARGUETools.DataRequest(DataKey.ChangeNickName, DataType.UI, input.text);
							break;
						case 66:
							// Leaves mail mode; in name mode it asks for quit confirmation
							// instead.
							if (mailMode) ChangeMode(false);
							else PSYGUI.Event(PSYEvent.MessageBox, PSYParams.New(MessageBoxType.Quit, "UI_MB_QuitConfirmation_Title", "UI_MB_QuitConfirmation_Text", "UI_OK", "UI_Cancel"));
							break;
					}
					break;
			}
		}

		private void ChangeMode(bool mail)
		{
			PSYDebug.Log(PSYDebug.Source.Temp, "mail {0}", mail);

			mailMode = mail;

			buttonT.view.SetWidget("Text", !mail ? "UI_Later" : "UI_PasswordRecovery");
			view.SetWidget("Title", !mail ? "UI_Enter_Your_Name" : "UI_Enter_Your_Mail");

			if (mail)
			{
				// Re-evaluates the mail fields first so buttonB matches their current content.
				ChangeValueMail();

				inputC.view.Disable(false);
				btnSocial1.view.Disable(false);
				btnSocial2.view.Disable(false);
				btnSocial3.view.Disable(false);
				btnSocial4.view.Disable(false);
				btnSocialSteam.view.Disable(false);
				mailInput1C.view.Enable(false);
				mailInput2C.view.Enable(false);
				// Cease starts the icon swap; OnViewAnimationCompleted reads mailMode, which is
				// already updated by then.
				buttonBack.view.PlayAnimation(PSYAnimationEvent.Cease);
				title.view.Enable(false);
				
				// Reapplies the stored tab so buttonT matches it again.
				ChangeTab(mailTab);
			}
			else
			{
				ChangeValue();

				mailInput1C.view.Disable(false);
				mailInput2C.view.Disable(false);
				buttonBack.view.PlayAnimation(PSYAnimationEvent.Cease);
				title.view.Disable(false);

				inputC.view.Enable(false);
				btnSocial1.view.Enable(false);
				btnSocial2.view.Enable(false);
				btnSocial3.view.Enable(false);
				btnSocial4.view.Enable(false);
				btnSocialSteam.view.Enable(false);
				// buttonT is re-enabled whatever the tab; in name mode it is the "Later" button.
				buttonT.view.Enable(false);
			}
		}

		protected override void OnViewAnimationCompleted(PSYController cont, PSYAnimationEvent e)
		{
			if (cont.view == buttonBack.view && e == PSYAnimationEvent.Cease)
			{
				buttonBack.view.SetWidget("Image", !mailMode ? iconExit : iconBack, true);
				// In name mode the exit icon is rotated 180 degrees; the back icon is not rotated.
				buttonBack.view.GetWidget("Image").SetRot(new Vector3(0f, 0f, !mailMode ? 180f : 0f));
				buttonBack.view.PlayAnimation(PSYAnimationEvent.Actuate);
			}
		}

		private void ChangeTab(int index)
		{
			mailTab = index;
			if (mailTab == 1) buttonT.view.Enable(false);
			else buttonT.view.Disable(false);
		}

		public void ChangeValue()
		{
			// The name must differ from guestName and have at least 4 characters: "Bob" disables
			// buttonB and "Bobby" enables it.
			if (input.text == guestName || input.text.Length < 4) buttonB.view.Disable(false);
			else buttonB.view.Enable(false);
		}

		public void ChangeValueMail()
		{
			// The email needs "@" and at least 4 characters, and the password at least 4: "a@b"
			// disables buttonB, while "a@bc" with "pass" enables it.
			if (!mailInput1.text.Contains("@") || mailInput1.text.Length < 4 || mailInput2.text.Length < 4) buttonB.view.Disable(false);
			else buttonB.view.Enable(false);
		}

		//--------------------------------------

	}
}
