/*
 * Turns player 0's turret axes, whose action names are set in the inspector, into UI Axis messages
 * for axisX and axisY. Each axis gets an active handler that subscribes a one-shot inactive
 * handler, and the latest value of each axis is stored in axis so that both are sent on every
 * change. While enabled, the window subscribes to the options service. A CameraVerticalControl
 * change swaps the background sprite, its size and the joystick's axes.
 */
using UnityEngine;
using RENRELOR;
using Rewired;
using Rewired.ComponentControls;
using Player = Rewired.Player;

public class WndBattleJoystickTurret : ARController, ISubscriber
{
	#region INFO ASSIGND
	[SerializeField] Rewired.ComponentControls.TouchController im;
	[SerializeField] UnityEngine.UI.Image back;
	[SerializeField] Sprite horizontalBack;
	[SerializeField] Sprite verticalBack;
	[SerializeField] TouchJoystick joystick;

	Rewired.Player player;

	bool activeAxisX;
	bool activeAxisY;
	/// <summary>
	/// Holds the last value per axis. SendAxis reports both, so an X update also resends the stored
	/// Y.
	/// </summary>
	Vector2 axis;
	#endregion

	#region EXTERNAL INSPECTOR ASSIGNED
	[SerializeField] Axis axisX = Axis.Mouse_X;
	[SerializeField] Axis axisY = Axis.None;

	[SerializeField] string axisXName = "Turret Rotation X";
	[SerializeField] string axisYName = "Turret Rotation Y";

	[SerializeField] Vector2 horisontalBackSize = Vector2.zero;
	[SerializeField] Vector2 fullBackSize = Vector2.zero;
	#endregion

	#region MONOBEHAVIOUR
	protected override void Init ()
	{
		PSYGUI.SetWindowSiblingIndex (PSYWindow.BattleJoystickTurret, 0);
	}

	protected void OnEnable ()
	{
		im.rewiredInputManager = FindObjectOfType<Rewired.InputManager> ();
		if (im.rewiredInputManager == null) {
			Debug.LogError ("im.rewiredInputManager == NULL");
		}
		if (!ReInput.isReady) {
			Debug.LogError ("ReInput.isReady");
			return;
		}
		player = ReInput.players.GetPlayer (0);
		if (player == null) {
			Debug.LogError ("player == null");
			return;
		}

		// The background is set before subscribing, so the layout matches the current option as
		// soon as the window shows.
		SetJoystickBackground ();

		player.AddInputEventDelegate (OnMoveReceivedX, UpdateLoopType.Update, InputActionEventType.AxisActive, axisXName);
		player.AddInputEventDelegate (OnMoveReceivedY, UpdateLoopType.Update, InputActionEventType.AxisActive, axisYName);
		// The subscription lets Reaction hear settings changes while the window is enabled, and
		// OnDisable removes it.
		ExtensionMethods.Instance (StaticType.Options).AddSubscriber (this);
	}

	private void OnDisable ()
	{
		if (!ReInput.isReady) {
			return;
		}
		Player player = ReInput.players.GetPlayer (0);
		if (player == null) {
			return;
		}

		player.RemoveInputEventDelegate (OnMoveReceivedX);
		player.RemoveInputEventDelegate (OnMoveReceivedY);
		ExtensionMethods.Instance (StaticType.Options).RemoveSubscriber (this);
	}

	#endregion

	#region PRIVATE METHODS

	private void SetJoystickBackground ()
	{
		// When on, this uses the vertical sprite, fullBackSize and both joystick axes. When off,
		// it uses the horizontal sprite, horisontalBackSize and the horizontal axis only.
		bool verticalAxes = ExtensionMethods.Instance<RENRELOR.IOptions> (StaticType.Options).CameraVerticalControl;
		back.sprite = verticalAxes ? verticalBack : horizontalBack;
		back.rectTransform.sizeDelta = verticalAxes ? fullBackSize : horisontalBackSize;
		// The joystick reference is optional, and only the background changes without it.
		if (joystick != null) {
			if (verticalAxes) {
				joystick.axesToUse = TouchJoystick.AxisDirection.Both;
			} else {
				joystick.axesToUse = TouchJoystick.AxisDirection.Horizontal;
			}
		}
	}

	#endregion

	#region MY METHODS - INPUT/OUTPUT

	private void OnMoveReceivedX (Rewired.InputActionEventData data)
	{
		if (!activeAxisX) {
			// The flag keeps the inactive handler from being subscribed on every active update.
			player.AddInputEventDelegate (OnMoveReceivedXInactive, UpdateLoopType.Update, InputActionEventType.AxisInactive, axisXName);
			activeAxisX = true;
		}
		axis.x = data.GetAxis ();
		SendAxis ();
	}

	private void OnMoveReceivedY (Rewired.InputActionEventData data)
	{
		if (!activeAxisY) {
			player.AddInputEventDelegate (OnMoveReceivedYInactive, UpdateLoopType.Update, InputActionEventType.AxisInactive, axisYName);
			activeAxisY = true;
		}
		axis.y = data.GetAxis ();
		SendAxis ();
	}

	private void OnMoveReceivedXInactive (Rewired.InputActionEventData data)
	{
		if (activeAxisX) {
			player.RemoveInputEventDelegate (OnMoveReceivedXInactive, UpdateLoopType.Update, InputActionEventType.AxisInactive, axisXName);
			// Cleared so that the next active event subscribes the inactive handler again.
			activeAxisX = false;
		}
		// The inactive event's value is stored and sent like any other.
		axis.x = data.GetAxis ();
		SendAxis ();
	}

	private void OnMoveReceivedYInactive (Rewired.InputActionEventData data)
	{
		if (activeAxisY) {
			player.RemoveInputEventDelegate (OnMoveReceivedYInactive, UpdateLoopType.Update, InputActionEventType.AxisInactive, axisYName);
			activeAxisY = false;
		}
		axis.y = data.GetAxis ();
		SendAxis ();
	}

	private void SendAxis ()
	{
		ExtensionMethods.Instance (StaticType.UI).Event (Message.Axis, axisX, axis.x);
		ExtensionMethods.Instance (StaticType.UI).Event (Message.Axis, axisY, axis.y);
	}
	#endregion

	#region ISubscriber implementation
	public string Description { get; set; }

	public void Reaction (Message message, params object[] parameters)
	{
		switch (message) {
		case Message.SettingsChanged:
			switch (parameters.Get<GameSettingsParameter> (0)) {
			// Only the camera vertical control setting affects this window, and other settings are
			// ignored.
			case GameSettingsParameter.CameraVerticalControl:
				SetJoystickBackground ();
				break;
			}
			break;
		}
	}
	#endregion
}
