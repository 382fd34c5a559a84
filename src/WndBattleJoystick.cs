/*
 * Forwards player 0's Horizontal and Vertical axis values from Rewired to the UI service as Axis
 * messages. OnEnable binds the touch controller to the scene's input manager and subscribes
 * AxisActive handlers. The first active event on an axis also subscribes an AxisInactive handler,
 * which sends the closing value once and unsubscribes itself. currentUnit follows
 * ARGUEStatic.CurrentUnit on init, on enable and on UnitBattleGot.
 */
using UnityEngine;
using RENRELOR;
using CodeStage.AntiCheat.ObscuredTypes;
using Rewired;
using Player = Rewired.Player;

public class WndBattleJoystick : RENRELOR.ARController
{
	#region INTERNAL ASSIGNED
	public IUIUnit currentUnit;
	#endregion

	#region INFO ASSIGNED
	[SerializeField] Rewired.ComponentControls.TouchController im;
	Player player;

	bool activeAxisX;
	bool activeAxisY;
	#endregion

	#region MONOBEHAVIOUR
	protected override void Init ()
	{
		currentUnit = ARGUEStatic.CurrentUnit;
	}

	protected void OnEnable ()
	{
		currentUnit = ARGUEStatic.CurrentUnit;


		im.rewiredInputManager = FindObjectOfType<Rewired.InputManager> ();
		if (im.rewiredInputManager == null)
		{
			// A missing input manager is only logged, and enabling carries on.
			Debug.LogError ("im.rewiredInputManager == NULL");
		}
		// If Rewired is not ready, no handlers are added, and OnDisable's own check skips removal
		// too.
		if (!ReInput.isReady)
		{
			Debug.LogError ("ReInput.isReady");
			return;
		}
		player = ReInput.players.GetPlayer (0);
		if (player == null)
		{
			Debug.LogError ("player == null");
			return;
		}

		player.AddInputEventDelegate (OnMoveReceivedX, UpdateLoopType.Update, InputActionEventType.AxisActive, "Horizontal");
		player.AddInputEventDelegate (OnMoveReceivedY, UpdateLoopType.Update, InputActionEventType.AxisActive, "Vertical");
	}

	private void OnDisable ()
	{
		if (!ReInput.isReady)
		{
			return;
		}
		// Fetches player 0 again instead of using the field.
		Player player = ReInput.players.GetPlayer (0);
		if (player == null)
		{
			return;
		}

		player.RemoveInputEventDelegate (OnMoveReceivedX);
		player.RemoveInputEventDelegate (OnMoveReceivedY);
	}

	#endregion

	#region MY METHODS - INPUT/OUTPUT
	private void OnMoveReceivedX (InputActionEventData data)
	{
		// Skipped while the view is disabled, so no inactive handler is added then.
		if (!view.isEnabled)
			return;

		// AxisActive can fire on many updates in a row, and the flag keeps the inactive handler
		// subscribed only once.
		if (!activeAxisX) {
			player.AddInputEventDelegate (OnMoveReceivedXInactive, UpdateLoopType.Update, InputActionEventType.AxisInactive, "Horizontal");
			activeAxisX = true;
		}

		ExtensionMethods.Instance (StaticType.UI).Event (Message.Axis, Axis.Horizontal, data.GetAxis ());
	}

	private void OnMoveReceivedY (InputActionEventData data)
	{
		if (!view.isEnabled)
			return;

		if (!activeAxisY) {
			player.AddInputEventDelegate (OnMoveReceivedYInactive, UpdateLoopType.Update, InputActionEventType.AxisInactive, "Vertical");
			activeAxisY = true;
		}

		ExtensionMethods.Instance (StaticType.UI).Event (Message.Axis, Axis.Vertical, data.GetAxis ());
	}

	private void OnMoveReceivedXInactive (InputActionEventData data)
	{
		// Clearing the flag lets the next active event subscribe the handler again.
		if (activeAxisX) {
			player.RemoveInputEventDelegate (OnMoveReceivedXInactive, UpdateLoopType.Update, InputActionEventType.AxisInactive, "Horizontal");
			activeAxisX = false;
		}
		ExtensionMethods.Instance (StaticType.UI).Event (Message.Axis, Axis.Horizontal, data.GetAxis ());
	}

	private void OnMoveReceivedYInactive (InputActionEventData data)
	{
		if (activeAxisY) {
			player.RemoveInputEventDelegate (OnMoveReceivedYInactive, UpdateLoopType.Update, InputActionEventType.AxisInactive, "Vertical");
			activeAxisY = false;
		}
		ExtensionMethods.Instance (StaticType.UI).Event (Message.Axis, Axis.Vertical, data.GetAxis ());
	}
	#endregion

	#region OVERRIDE

	public override void PSYEventHandler (PSYEvent e, PSYParams param)
	{
		switch (e) {
		case PSYEvent.UnitBattleGot:
			currentUnit = ARGUEStatic.CurrentUnit;
			break;
		case PSYEvent.UnitBattleDestroyed:
			break;
		}
	}

	#endregion
}
