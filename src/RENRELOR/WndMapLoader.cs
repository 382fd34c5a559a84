/*
 * Map loading screen: it shows the map entity's loading screen as the background, stays above
 * newly opened windows, animates its first child, and hides itself on any LayoutRequest.
 */
using UnityEngine;

namespace RENRELOR
{
	public class WndMapLoader : ARController
	{
		protected override void Init()
		{
			transform.SetAsLastSibling();

			GetChild(0).view.PlayAnimation(PSYAnimationEvent.Custom1);
		}

		protected override void OnSetup(PSYParams param)
		{
			view.SetWidget("Background", param.Get<IMapEntity>(0).LoadingScreen);
		}

		public override void PSYEventHandler(PSYEvent e, PSYParams param)
		{
			switch (e)
			{
				case PSYEvent.WindowOpened:
					transform.SetAsLastSibling();
					break;
				case PSYEvent.LayoutRequest:
					PSYGUI.Hide(PSYWindow.MapLoader);
					break;
			}
		}
	}
}
