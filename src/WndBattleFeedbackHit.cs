/*
 * Shows hit feedback for the player's own unit: a Hit event whose indicator is marked IsMine
 * writes its damage value into the DamageHP widget and plays the first custom animation, while
 * hits on other units are ignored.
 */
using UnityEngine;
using RENRELOR;
public class WndBattleFeedbackHit : RENRELOR.ARController
{

	#region EXTERNAL INSPECTOR ASSIGNED
	[SerializeField] ARController panelTankIndicators;
	#endregion

	#region OVERRIDE
	public override void PSYEventHandler (PSYEvent e, PSYParams param)
	{
		switch (e) {
		case PSYEvent.Hit:
			IUnitIndicator tank = param.Get<IUnitIndicator> (0);
			if (tank.IsMine)
				OnHit (param);
			break;
		}
	}
	#endregion

	#region MAIN METHODS
	void OnHit (PSYParams param)
	{
		Debug.LogWarning ("WndBattleFeedbackHit -> Hit; DamageHP: " + param.Get<int> (0));
		view.SetWidget ("DamageHP", param.Get<int> (0).ToString ());
		view.PlayAnimation (PSYAnimationEvent.Custom1);
	}
	#endregion
}
