/*
 * Single statistic entry with type, parameter, unit id, float value, time, postfix and extra text.
 * Init sets the parameter and takes untyped extra parameters.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
	public interface IStatisticItem
	{
		StatisticItemType Type { get; }

		string Postfix { get; }

		int UnitID { get; }

		StatisticParameter Parameter { get; }

		float Value { get; }

		string AdditionalInfo  { get; }

		float Time { get; }
	
		void Init (StatisticParameter parameter,params object[] parameters);
	}
}
