/*
 * Standalone version of the login window's mail mode. It has email and password fields, with tab 1
 * for register and any other tab for remind. Index 55 asks for quit confirmation, 99 requests
 * password recovery and 100 registers or reminds. ChangeValueMail enables buttonB only when the
 * email has "@" and at least 4 characters and the password has at least 4.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR
{
	public class WndMail : ARController
	{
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
		private ARController mailInput1C;
		[SerializeField]
		private ARController mailInput2C;

		//---------------
		private int mailTab = 1;

		//--------------------------------------

		protected override void Init()
		{
			// Preselects the title's second child to agree with ChangeTab(1).
			title.GetChild(1).view.isSelectedOnStart = true;
			ChangeTab(1);

			view.SetWidget("Text", PSYGUI.Localize("UI_YourRegion") + " " + StaticType.Profile.Instance<IProfile>().Region);

			// Without a gamepad the fields become interactable, and their target graphics are
			// hidden and unlinked.
			if (!ARGUEManager.IsGamepad)
			{
				mailInput1.interactable = true;
				mailInput1.targetGraphic.gameObject.SetActive(false);
				mailInput1.targetGraphic = null;

				mailInput2.interactable = true;
				mailInput2.targetGraphic.gameObject.SetActive(false);
				mailInput2.targetGraphic = null;
			}
		}

		//--------------------------------------

		protected override void OnChildClick(PSYViewEventArgs e)
		{
			switch (e.item)
			{
				case PSYItem.Tab:
					ChangeTab(e.index);
					break;
				default:
					switch (e.index)
					{
						case 55:
							PSYGUI.Event(PSYEvent.MessageBox, PSYParams.New(MessageBoxType.Quit, "UI_MB_QuitConfirmation_Title", "UI_MB_QuitConfirmation_Text", "UI_OK", "UI_Cancel"));
							break;
						case 99:
							PSYGUI.Event(PSYEvent.RequestPassRecoveryFromEmail, PSYParams.New(TypeExternalPlatform.Mail, mailInput1.text));
							break;
						case 100:
							// Tab 1 raises PlatformRegister and any other tab PlatformRemind, each
							// with email and password.
							PSYGUI.Event(mailTab == 1 ? PSYEvent.PlatformRegister : PSYEvent.PlatformRemind, PSYParams.New(TypeExternalPlatform.Mail, mailInput1.text, mailInput2.text));
							break;
					}
					break;
			}
		}

		private void ChangeTab(int index)
		{
			// buttonT, the recovery button, is enabled only on tab 1.
			mailTab = index;
			if (mailTab == 1) buttonT.view.Enable(false);
			else buttonT.view.Disable(false);
		}

		public void ChangeValueMail()
		{
			if (!mailInput1.text.Contains("@") || mailInput1.text.Length < 4 || mailInput2.text.Length < 4) buttonB.view.Disable(false);
			else buttonB.view.Enable(false);
		}

		//--------------------------------------

	}
}
