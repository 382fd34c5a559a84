using UnityEngine;
using RENRELOR;

namespace RENRELOR
{
	/// <summary>
	/// Screen after end battle
	/// </summary>
	public interface IUIEndBattle
	{
		/// <summary>
		/// Result of battle : win, draw or lose
		/// </summary>
		/// <value>The battle result.</value>
		BattleResult BattleResult { get; }
		/// <summary>
		/// Place of my player in battle
		/// </summary>
		/// <value>The place.</value>
		int Place  { get; }
		/// <summary>
		/// Count of experience earned in combat.
		/// </summary>
		/// <value>The exp.</value>
		int Exp  { get; }
		/// <summary>
		/// Count of kills earned in combat.
		/// </summary>
		/// <value>The kills.</value>
		int Kills  { get; }
	}
}
