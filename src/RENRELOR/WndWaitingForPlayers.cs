/*
 * Shows a message and, when the given timer is zero or more, a countdown that drops by one each
 * second.
 */
using System;
using UnityEngine.UI;

namespace RENRELOR
{
	public class WndWaitingForPlayers : ARController
	{
		#region Variables - Private
		private int timer = -1;
		#endregion
		
		#region { Methods
		protected override void OnSetup(PSYParams param)
		{
			view.SetWidget("Text", param.String);
			timer = param.Int;
			if(timer >= 0)
			{
				view.SetWidget("Value", PSYTools.GetDigitTimeString(timer, 2));
				EnableUpdate(true, false);
			}
		}
		#endregion
		
		#region { Views
		#endregion
		
		#region { Animations
		#endregion
		
		#region { Events
		protected override void UpdateEventHandler(PSYUpdateType type)
		{
			switch(type)
			{
			case PSYUpdateType.Sec1:
				// The timer is decremented before display. For example, a timer of 3 shows 2, 1
				// and 0, and once it falls below zero the value stops updating.
				timer--;
				if(timer < 0)
				{
					break;
				}
					
				view.SetWidget("Value", PSYTools.GetDigitTimeString(timer, 2));
				break;
			}
		}
		#endregion
		
		#region { Properties
		#endregion
	}
}
