/*
 * Battle team service covering the teams and players in battle, team colours, and score, defeat
 * and victory by team number, plus callbacks for unit creation and aiming.
 */
using UnityEngine;

namespace RENRELOR
{
	public interface ITeamManager : IStatic, ISender, ISubscriber
	{
		ITeam[] TeamsInBattle { get; }

		IPlayer[] Players { get; }

		Color GetColor (int team);

		void AddScore(int team);

		void Defeat(int team);

		void Victory(int team);

		void UnitCreated (IUnitBehaviour unit);

		void UnitAimed (IUnitBehaviour aimed,bool byMe);
	}
}
