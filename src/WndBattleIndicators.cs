/*
 * Draws a floating tank indicator for each AnyUnit indicator in the BattleIndicators list of
 * ARGUEStatic.IndicatorsDict, plus a damage value and an arrow toward the last attacker of the
 * player's own unit. dicItemIndicator and unitIndicators track the same units: AddUnitIndicator
 * adds to both, and RemoveUnitIndicatorItem kills the view and removes the unit from both. Events
 * drive the set: AddIndicator rescans, RemoveUnitIndicator removes or prunes, and OnSpectate hides
 * the watched unit's indicator. Hit moves attackerPosition to the attacker, and Update keeps the
 * arrow aimed at it every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using RENRELOR;
using CONSOLE = RENRELOR.CONSOLE;
using CodeStage.AntiCheat.ObscuredTypes;

public class WndBattleIndicators : RENRELOR.ARController
{
	#region EXTERNAL INSPECTOR ASSIGNED
	[SerializeField] ARController panelTankIndicators;
	#endregion

	#region MONOBEHAVIOUR
	protected override void Init ()
	{
		if (canvas == null) {
			canvas = FindObjectOfType<UnityEngine.UI.CanvasScaler> ();
		}
		base.Init ();

		// Cached before AddIndicator because every item's Setup receives this transform.
		mCameraTransform = StaticContainer.MainCamera.Camera.transform;

		AddIndicator ();

		// Detached so that the world position set in OnHit is not moved by any parent.
		attackerPosition.SetParent (null);
		damageValueRect = view.GetWidget ("DamageHP").Rect;
	}
	#endregion

	#region OVERRIDE
	public override void PSYEventHandler (PSYEvent e, PSYParams param)
	{
		IUnitIndicator tank = null;

		switch (e) {

		case PSYEvent.UnitBattleGot:
			break;
			
		case PSYEvent.Hit:
			OnHit (param);
			break;

		case PSYEvent.RemoveUnitIndicator:
			if (param.Get<List<PSYWindow>> (0).Contains (PSYWindow.BattleIndicators)) {
				// A null indicator here makes RemoveIndicator prune every tracked unit that is no
				// longer in the BattleIndicators list.
				RemoveIndicator (param.Get<IUnitIndicator> (0));
			}
			break;

		case PSYEvent.ChatMessage: 
			ChatMessage chatMessage = param.Get<ChatMessage> (0);
			// Only minimap and text messages from the local team reach an indicator.
			if (chatMessage != ChatMessage.MiniMap && chatMessage != ChatMessage.TextMessage)
				return;
			if (StaticContainer.GameManager.Team != param.Get<int> (0))
				return;
			AddMessageToItem (param);
			break;

		case PSYEvent.AddIndicator:
			AddIndicator ();
			break;

		case PSYEvent.WindowClosed:
			if (param.Get<PSYWindow> (0) == PSYWindow.Settings) {
				foreach (KeyValuePair<IUnitIndicator, ItemBattleTankIndicator> pair in dicItemIndicator) {
					pair.Value.ApplyOptions ();
				}
			}
			break;
		case PSYEvent.OnSpectate: 
			ItemBattleTankIndicator item = null;
			var target = (IUnitIndicator)param.Get<IUnitBehaviour> (0);

			// Enemies are dropped only on the first spectate, since ClearEnemyIndicators returns
			// once an item is hidden.
			ClearEnemyIndicators ();

			if (target == null) {
				break;
			}
			if (!dicItemIndicator.TryGetValue (target, out item)) {
				break;
			}

			// Only one indicator is hidden at a time: the previous one is re-enabled before the
			// new target's is disabled.
			if (hiddenItem != null && hiddenItem != item) {
				hiddenItem.view.PlayAnimation (PSYAnimationEvent.Enable);
			}
			item.view.PlayAnimation (PSYAnimationEvent.Disable);

			hiddenItem = item;
			foreach (KeyValuePair<IUnitIndicator, ItemBattleTankIndicator> pair in dicItemIndicator) {
				pair.Value.Refresh (false);
			}

			break;
		case PSYEvent.Cheat: 
			CONSOLE.Cheat cheat = param.Get<CONSOLE.Cheat> (0);
			switch (cheat) {
			case CONSOLE.Cheat.DIstances:
				showDistances = !showDistances;
				// Re-running setup on all indicators passes them the toggled showDistances value.
				RefreshIndicators ();
				break;
			}
			break;
		}
	}

	protected override void OnViewActivate ()
	{
		foreach (KeyValuePair<IUnitIndicator, ItemBattleTankIndicator> pair in dicItemIndicator) {
			pair.Value.Refresh (false);
		}
	}

	private void ClearEnemyIndicators ()
	{
		if (hiddenItem != null)
			return;

		List<IUnitIndicator> items = new List<IUnitIndicator> ();
		// Copied because RemoveIndicator removes from unitIndicators during the loop.
		items.AddRange (unitIndicators);
		for (int i = 0; i < items.Count; i++) {
			if (!items [i].IsAlly) {
				RemoveIndicator (items [i]);
			}
		}
	}

	public void AddMessageToItem (PSYParams param)
	{
		ItemBattleChatMessage item = null;
		string message = param.Get<string> (2);
		IUnitIndicator target = param.Get<IUnitIndicator> (0);

		if (target != null && dicItemIndicator.ContainsKey (target)) {
			dicItemIndicator [target].SetDataMessageChat (message);
		}
	}

	void OnHit (PSYParams param)
	{
		IUnitIndicator target = param.Get<IUnitIndicator> (0);
		if (!target.IsMine || !target.IsAvailable)
			return;

		// Zero damage is logged as an error but still displayed.
		if (param.Get<int> (0) == 0) {
			Debug.LogError ("WndBattleIndicator -> Hit; DamageHP: " + param.Get<int> (0));
		}

		view.SetWidget ("DamageHP", param.Get<int> (0).ToString ());
		view.PlayAnimation (PSYAnimationEvent.Custom1);

		Clamper clamper = param.Get<Clamper> (0);
		// Custom2 plays when Percent is above 0.2 or at most 0, and Custom3 plays in between: 0.5
		// or 0 gives Custom2, and 0.15 gives Custom3.
		if (clamper.Percent > 0.2f || clamper.Percent <= 0) {
			view.PlayAnimation (PSYAnimationEvent.Custom2);
		} else {
			view.PlayAnimation (PSYAnimationEvent.Custom3);
		}

		int attackerId = param.Get<int> (1);
		// An unknown attacker id leaves attackerPosition at the last attacker, so the arrow keeps
		// its old target.
		if (StaticContainer.BattleController.Units.ContainsKey (attackerId)) {
			IUnitBehaviour attacker = StaticContainer.BattleController.Units [attackerId];
			attackerPosition.position = attacker.Transform.position;
		}
		UpdatePositionAttackDirection ();
	}
	#endregion

	#region MONOBEHAVIOUR
	virtual protected void Update ()
	{
		if (!StaticContainer.BattleController.CurrentUnit)
			return;
		UpdatePositionAttackDirection ();
	}
	#endregion

	#region PRIVATE METHODS
	private void UpdatePositionAttackDirection ()
	{

		Transform camTransform = StaticContainer.MainCamera.Camera.transform;
		// Takes the signed angle around the up axis between the camera's forward and the direction
		// to the attacker, negated for the UI's z rotation and wrapped so that 270 becomes -90.
		float angle = -camTransform.forward.AngleSigned (attackerPosition.position - camTransform.position, Vector3.up);
		if (angle >= 180) {
			angle -= 360;
		}

		euler.z = angle;
		rectTransformAttackDirection.localEulerAngles = euler;

		// Resets the damage value's world rotation so it stays unrotated whatever its parents do.
		damageValueRect.eulerAngles = Vector3.zero;
	}
	#endregion

	#region EXTERNAL METHODS
	public void AddIndicator ()
	{
		// Creating an empty list on first use keeps the lookup below from throwing.
		if (!ARGUEStatic.IndicatorsDict.ContainsKey (PSYWindow.BattleIndicators)) {
			ARGUEStatic.IndicatorsDict.Add (PSYWindow.BattleIndicators, new List<IIndicator> ());
		}
		List<IIndicator> indicators = ARGUEStatic.IndicatorsDict [PSYWindow.BattleIndicators];

		IIndicator indicator = null;
		for (int i = 0; i < indicators.Count; i++) {
			indicator = indicators [i];
			if (indicator.CurrentTypeMapIndicator == TypeMapIndicator.AnyUnit) {
				AddUnitIndicator ((IUnitIndicator)indicator);
			}
		}
	}

	void RemoveIndicator (IUnitIndicator ind)
	{
		if (ARGUEStatic.IndicatorsDict == null || !ARGUEStatic.IndicatorsDict.ContainsKey (PSYWindow.BattleIndicators)) {
			return;
		}

		if (ind != null) {
			RemoveUnitIndicatorItem (ind);
		} else {
			List<IIndicator> inds = ARGUEStatic.IndicatorsDict [PSYWindow.BattleIndicators];
			// Runs backwards because RemoveUnitIndicatorItem removes from unitIndicators.
			for (int i = unitIndicators.Count - 1; i >= 0; i--) {
				ind = unitIndicators [i];
				if (inds != null && !inds.Contains (ind)) {
					RemoveUnitIndicatorItem (ind);
				}
			}
		}
	}
	#endregion

	#region INTERNAL METHODS

	private void RemoveUnitIndicatorItem (IUnitIndicator unitIndicator)
	{
		ItemBattleTankIndicator item = null;
		if (!dicItemIndicator.TryGetValue (unitIndicator, out item)) {
			return;
		}

		item = dicItemIndicator [unitIndicator];
		if (item != null && item.view != null) {
			item.view.Kill ();
		}

		dicItemIndicator.Remove (unitIndicator);
			
		unitIndicators.Remove (unitIndicator);
	}

	private void AddUnitIndicator (IUnitIndicator unitIndicator)
	{
		ItemBattleTankIndicator item = null;
		// A tracked unit reuses its item, so only its Setup and Refresh run again.
		if (unitIndicators.Contains (unitIndicator)) {
			dicItemIndicator.TryGetValue (unitIndicator, out item);
		}
		// In spectator mode, enemy units get no new indicator and existing ones are not set up
		// again.
		if (ExtensionMethods.Instance<IMainCamera> (StaticType.MainCamera).SpectatorMode && !unitIndicator.IsAlly) {
			return;
		}


		if (item == null) {
			if (!dicItemIndicator.TryGetValue (unitIndicator, out item)) {
				item = (ItemBattleTankIndicator)panelTankIndicators.AddChild (
					PSYItem.BattleTankIndicator, null, string.Empty);
				dicItemIndicator.Add (unitIndicator, item);
				unitIndicators.Add (unitIndicator);
			}
		}

		PSYParams param = new PSYParams (false);
		param.Add (true);
		param.Add (showDistances);
		param.Add (unitIndicator.ToParam ());
		param.Add (mCameraTransform);
		item.Setup (param);
		item.Refresh (false);
	}

	private void RefreshIndicators ()
	{
		// Every unit here is already tracked, so this only re-runs setup and never adds items.
		for (int i = 0; i < unitIndicators.Count; i++) {
			AddUnitIndicator (unitIndicators [i]);
		}
	}
	#endregion

	#region INTERNAL FIELDS
	Transform mCameraTransform;

	[SerializeField] RectTransform rectTransformAttackDirection;
	[SerializeField] Transform attackerPosition;

	UnityEngine.UI.CanvasScaler canvas;

	bool showDistances = false;
	RectTransform damageValueRect;
	/// <summary>
	/// Holds the item whose view was disabled for the spectated unit. A non-null value also stops
	/// ClearEnemyIndicators.
	/// </summary>
	ItemBattleTankIndicator hiddenItem;
	#endregion

	#region INSPECTOR VISIBLE FIELDS
	[SerializeField] Dictionary<IUnitIndicator,ItemBattleTankIndicator> dicItemIndicator = new Dictionary<IUnitIndicator, ItemBattleTankIndicator> ();
	[SerializeField] List<IUnitIndicator> unitIndicators = new List<IUnitIndicator> ();
	#endregion

	#region INTERNAL ASSIGNED
	/// <summary>
	/// Only z is ever written, so the arrow turns in the screen plane.
	/// </summary>
	Vector3 euler = new Vector3 ();
	#endregion

}
