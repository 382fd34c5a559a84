/*
 * Holds the player's control preferences, restores them from PlayerPrefs, saves them back and
 * changes single settings on request. Apply picks a setting by the integer id in its first
 * argument and routes it to a private setter. Each setter stores the new value first and then
 * raises SettingsChanged on StaticContainer.Options with the setting id and value, so listeners
 * that read the getters see the new state. Until LoadSettings runs, the getters return the field
 * initializers; SaveSettings writes under the same keys that LoadSettings reads.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
	public class ControllsSettingsApplier : IGameSettingsApplier
	{
		[Header("Controls")] 
		private float joystickSens = 0.5f;
		private bool leftHanded;
		private bool secondShootButton;
		private bool doubleTapShot;
		private bool backingReverse;
		private bool cameraLock;
		private bool cameraVerticalControl;
	    private bool alternativeCamera;

	    public float JoystickSens
	    {
	        get { return joystickSens; }
	    }

	    public bool AlternativeCamera
	    {
	        get { return alternativeCamera; }
	    }

	    public bool CameraLock
	    {
	        get { return cameraLock; }
	    }

	    public bool LeftHanded
	    {
	        get { return leftHanded; }
	    }

	    public bool SecondShootButton
	    {
	        get { return secondShootButton; }
	    }

	    public bool DoubleTapShot
	    {
	        get { return doubleTapShot; }
	    }

	    public bool BackingReverse
	    {
	        get { return backingReverse; }
	    }

	    public bool CameraVerticalControl
	    {
	        get { return cameraVerticalControl; }
	    }

	    public void Init()
	    {
	    }

	    /// <summary>
	    /// Dispatches on the GameSettingsParameter id found at index 0 of parameters; ids with no
	    /// case here, such as LeftHanded and SecondShootButton, fall through the switch and change
	    /// nothing.
	    /// </summary>
	    public void Apply(params object[] parameters)
	    {
	        switch (parameters.Get<int>(0))
	        {
	            case (int) GameSettingsParameter.JoystickSens:
	                SetJoystickSens(parameters.Get<float>(0));
	                break;
	            case (int) GameSettingsParameter.DoubleTapShot:
	                SetDoubleTapShot(parameters.Get<bool>(0));
	                break;
	            case (int) GameSettingsParameter.BackingReverse:
	                SetBackingReverse(parameters.Get<bool>(0));
	                break;
	            case (int) GameSettingsParameter.CameraLock:
	                SetTurretLock(parameters.Get<bool>(0));
	                break;
	            case (int) GameSettingsParameter.CameraVerticalControl:
	                SetVerticalControl(parameters.Get<bool>(0));
	                break;
	            case (int) GameSettingsParameter.AlternativeCamera:
	                SetAlternativeCamera(parameters.Get<bool>(0));
	                break;
	        }
	    }

	    private void SetJoystickSens(float val)
	    {
	        joystickSens = val;
	        // Raises the change only after the field is updated, so a subscriber that reads
	        // JoystickSens during the event gets the new value.
	        StaticContainer.Options.Event(Message.SettingsChanged, GameSettingsParameter.JoystickSens, joystickSens);
	    }

	    private void SetVerticalControl(bool val)
	    {
	        cameraVerticalControl = val;
	        StaticContainer.Options.Event(Message.SettingsChanged, GameSettingsParameter.CameraVerticalControl,
	            CameraVerticalControl);
	    }

	    private void SetAlternativeCamera(bool val)
	    {
	        alternativeCamera = val;
	        StaticContainer.Options.Event(Message.SettingsChanged, GameSettingsParameter.AlternativeCamera,
	            AlternativeCamera);
	    }

	    private void SetLeftHanded(bool val)
	    {
	        leftHanded = val;
	        StaticContainer.Options.Event(Message.SettingsChanged, GameSettingsParameter.LeftHanded, LeftHanded);
	    }

	    private void SetShootSecondButton(bool val)
	    {
	        secondShootButton = val;
	        StaticContainer.Options.Event(Message.SettingsChanged, GameSettingsParameter.SecondShootButton, SecondShootButton);
	    }

	    private void SetDoubleTapShot(bool val)
	    {
	        doubleTapShot = val;
	        StaticContainer.Options.Event(Message.SettingsChanged, GameSettingsParameter.DoubleTapShot, DoubleTapShot);
	    }

	    private void SetBackingReverse(bool val)
	    {
	        backingReverse = val;
	        StaticContainer.Options.Event(Message.SettingsChanged, GameSettingsParameter.BackingReverse, BackingReverse);
	    }

	    /// <summary>
	    /// Stores the value in cameraLock and reports it as GameSettingsParameter.CameraLock, which
	    /// is the id Apply maps to this setter.
	    /// </summary>
	    private void SetTurretLock(bool val)
	    {
	        cameraLock = val;
	        StaticContainer.Options.Event(Message.SettingsChanged, GameSettingsParameter.CameraLock, CameraLock);
	    }

	    /// <summary>
	    /// Booleans are stored as 1 or 0 because PlayerPrefs has no bool type; LoadSettings treats
	    /// only 1 as true.
	    /// </summary>
	    public void SaveSettings()
	    {
	        PlayerPrefs.SetFloat("ControlsSettings_JoystickSens", JoystickSens);
            PlayerPrefs.SetInt("ControlsSettings_LeftHanded", LeftHanded ? 1 : 0);
            PlayerPrefs.SetInt("ControlsSettings_CameraLock", CameraLock ? 1 : 0);
            PlayerPrefs.SetInt("ControlsSettings_ShootSecondButton", SecondShootButton ? 1 : 0);
            PlayerPrefs.SetInt("ControlsSettings_DoubleTapShot", DoubleTapShot ? 1 : 0);
            PlayerPrefs.SetInt("ControlsSettings_BackingReverse", BackingReverse ? 1 : 0);
	        PlayerPrefs.SetInt("ControlsSettings_VerticalControl", CameraVerticalControl ? 1 : 0);
	        PlayerPrefs.SetInt("ControlsSettings_AlternativeCamera", AlternativeCamera ? 1 : 0);
        }

	    public void LoadSettings()
	    {
	        // Each read falls back to the same default as the field initializer, so a first launch
	        // and an unloaded applier agree.
	        joystickSens = PlayerPrefs.GetFloat("ControlsSettings_JoystickSens", 0.5f);
            leftHanded = PlayerPrefs.GetInt("ControlsSettings_LeftHanded", 0) == 1;
            secondShootButton = PlayerPrefs.GetInt("ControlsSettings_ShootSecondButton", 0) == 1;
            doubleTapShot = PlayerPrefs.GetInt("ControlsSettings_DoubleTapShot", 0) == 1;
	        // The camera lock default depends on the platform: with no saved value it is on (1) on
	        // mobile input and off (0) elsewhere.
	        cameraLock = PlayerPrefs.GetInt("ControlsSettings_CameraLock", StaticType.Input.Instance<IInput>().IsMobile ? 1 : 0) == 1;
            backingReverse = PlayerPrefs.GetInt("ControlsSettings_BackingReverse", 0) == 1;
            cameraVerticalControl = PlayerPrefs.GetInt("ControlsSettings_VerticalControl", 0) == 1;
            alternativeCamera = PlayerPrefs.GetInt("ControlsSettings_AlternativeCamera", 0) == 1;

            // One-time migration for non-mobile input: the first load with the flag still at 0
            // turns vertical camera control on, even over a saved off value, and later loads keep
            // whatever the player chooses.
            if (!StaticType.Input.Instance<IInput>().IsMobile &&
                PlayerPrefs.GetInt("First_ControlsSettings_VerticalControl_PC", 0) == 0)
            {
                // Goes through the setter instead of the field so SettingsChanged is raised for
                // listeners.
                SetVerticalControl(true);
                PlayerPrefs.SetInt("First_ControlsSettings_VerticalControl_PC", 1);
                // Writes the forced value at once, so the next LoadSettings reads true without
                // waiting for SaveSettings.
                PlayerPrefs.SetInt("ControlsSettings_VerticalControl", cameraVerticalControl ? 1 : 0);
            }
        }
    }
}
