using System;
using UnityEngine;
using RENRELOR;

namespace RENRELOR
{
	/// <summary>
	/// Script for saving and loading game settings
	/// </summary>
	public interface IOptions : IStatic, ISender, ISubscriber
	{
		/// <summary>
		/// Name of player in clan
		/// </summary>
		/// <value>The player name.</value>
		string PlayerName { get; }

		string PlayerID { get; }

		int Notifications { get; }

		CurrencyValue ChangeNickPrice { get; }

		/// <summary>
		/// Odnoklassniki account flag.
		/// </summary>
		/// <value><c>true</c> if OK_account; otherwise, <c>false</c>.</value>
		bool OKAccount   { get; }
		/// <summary>
		/// Fb account flag.
		/// </summary>
		/// <value><c>true</c> if FB_account; otherwise, <c>false</c>.</value>
		bool FBAccount   { get; }
		/// <summary>
		/// Mail account flag.
		/// </summary>
		/// <value><c>true</c> if mail account; otherwise, <c>false</c>.</value>
		bool MailAccount { get; }
		/// <summary>
		/// Vk account flag.
		/// </summary>
		/// <value><c>true</c> if VK__account; otherwise, <c>false</c>.</value>
		bool VKAccount   { get; }
		/// <summary>
		/// Language of game.
		/// </summary>
		/// <value>The language.</value>
		int Language { get; }
		/// <summary>
		/// Graphics quality of game.
		/// </summary>
		/// <value>The graphics quality.</value>
		int GraphicsQuality { get; }

		GraphicSettings CurrentGraphicsDefaults { get; }

		QualitySettingLevel GraphicsQualityLevel { get; }

		int RenderDistance { get; }

		int RenderDistanceQuality { get; }

		int TextureQuality { get; }

		bool Shadows { get; }

		bool Effects { get; }

		/// <summary>
		/// Value of joystick sensitivity.
		/// </summary>
		/// <value>The joystick sens.</value>
		float JoystickSens { get; }

		bool LeftHanded { get; }

		bool ShootSecondButton { get; }

		bool DoubleTapShot { get; }

		bool BackingReverse { get; }

		bool TurretLock { get; }

		bool CameraVerticalControl { get; }

		bool AlternativeControls { get; }

		bool FullScreen { get; }

		bool GetMarker (UnitMarkerType markerType);
		/// <summary>
		/// Volume of sound.
		/// </summary>
		/// <returns>The sound volume.</returns>
		/// <param name="soundsType">Type of sound.</param>
		float GetSoundVolume(GameSettingsParameter soundsType);

		int GetParameter(GameSettingsParameter param);

	}
}
