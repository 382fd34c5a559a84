using System.Collections.Generic;

namespace RENRELOR
{
	/// <summary>
	/// Manage players in combat by storing and refreshing their statisitics.
	/// </summary>
	public interface IPlayerListController : IStatic, ISender, ISubscriber
	{
		List<IUIPlayer> Players { get; }

		int MyTeam {get;}

		int MyKiller { get; }

		int Pedestal   { get; }

		void RefreshPlayersStats ();

		bool TryGetPlayer (int id, out IUIPlayer player);

		IUIPlayer GetPlayer (int id);

		int GetPlayerPlace (int playerID);

		List<IUIPlayer> GetPlayersByTeam (int team);
	}
}
