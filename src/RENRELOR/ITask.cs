/*
 * Task with id, name, descriptions, type, difficulty, icon, Clamper progress, and gold, silver and
 * experience rewards. Init takes no arguments, and SetStatus takes a Status.
 */
using System;
using RENRELOR;

namespace RENRELOR
{
	public interface ITask  
	{
		string Name { get; }

		string[] Descriptions { get; }

		int ID { get; }

		TaskType Type { get; }

		Difficulty Difficulty { get; }

		string Icon { get; }

		Clamper Progress { get; }
		
		CurrencyValue GoldReward { get; }

		CurrencyValue SilverReward { get; }

		CurrencyValue ExpaReward { get; }

		void Init ();

		void SetStatus (Status val);
	}
}
