/*
 * IStatic participant exposing the current map, the hangar map, all maps, the battle maps and
 * whether a battle is running.
 */
using System.Collections.Generic;

namespace RENRELOR
{
	public interface ISceneManager : IStatic, ISender, ISubscriber
	{
		IMapEntity CurrentMap  { get; }

		bool InBattle { get; }

		IMapEntity HangarMap { get; }

		IMapEntity[] Maps { get; }

		List<IMapEntity> BattleMaps   { get; }
	}
}
