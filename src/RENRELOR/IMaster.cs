/*
 * Battle rules holder that is itself an ITeam and an IStatic participant, exposing timer, team
 * damage, respawn, stage and team member lookup.
 */
using UnityEngine;

namespace RENRELOR
{
	public interface IMaster : ITeam, IStatic, ISender, ISubscriber
	{
		int TimeToClose { get; }

		Clamper Timer { get; set; }

		bool TeamDamage { get; set; }

		bool Respawn { get; set; } 

		Stage Stage  { get; set; }

		int[] GetTeamMembers (TankData newPlayer);

		void SetStage (Stage stage);

        void Choose(int id);
    }
}
