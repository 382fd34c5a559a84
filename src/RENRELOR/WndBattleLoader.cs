/*
 * Plays the window's first custom animation once, when the controller initializes.
 */
using UnityEngine;
using RENRELOR;
using CodeStage.AntiCheat.ObscuredTypes;

namespace RENRELOR
{
	public class WndBattleLoader : ARController
	{
		protected override void Init ()
		{
			view.PlayAnimation (PSYAnimationEvent.Custom1);
		}
	}
}
