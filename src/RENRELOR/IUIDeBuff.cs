/*
 * Debuff display data with id, description, icon name, time, notification flag, linked unit
 * indicator and Setting type.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
	public interface IUIDeBuff
	{
		int ID { get; }

		string Description { get; }

		string NameIcon { get; }

		float Time { get; }

		bool Notification { get; }

		IUnitIndicator Indicator { get; }

		Setting Type { get; }

		
	}
}
