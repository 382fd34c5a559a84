/*
 * Read-only notification carrying its type, state and progress, plus a payload in float, int or
 * Clamper form.
 */
using System;
using RENRELOR;

namespace RENRELOR
{
	public interface INotification 
	{
		NotificationType Type { get; }

		float FloatValue { get; }

		int IntValue { get; }

		Clamper ClamperValue { get; }

		float Progress { get; }

		NotificationState State { get; }
	}
}
