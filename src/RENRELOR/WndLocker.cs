/*
 * Blocking overlay that stays above sibling windows: it moves last on Init and on every
 * WindowOpened, animates its first child, and delays its close animation by 0.3 s when a
 * BattleLoader page is requested.
 */
using UnityEngine;

namespace RENRELOR
{
	public class WndLocker : ARController
	{
		protected override void Init()
		{
			transform.SetAsLastSibling();

			GetChild(0).view.PlayAnimation(PSYAnimationEvent.Custom1);
		}

		public override void PSYEventHandler(PSYEvent e, PSYParams param)
		{
			switch (e)
			{
				case PSYEvent.WindowOpened:
					transform.SetAsLastSibling();
					break;
				case PSYEvent.Page:
					if (param.Get<ARPage>(0) == ARPage.BattleLoader) view.SetAnimationDelay(PSYAnimationEvent.Close, 0.3f);
					break;
			}
		}
	}
}
