/*
 * Music track with placement, battle result, the map ids it applies to, and fade-in and fade-out
 * times; Play and Stop take untyped parameters.
 */
using System.Collections.Generic;

namespace RENRELOR
{
	public interface ISoundTrackEntity
	{
		int ID { get; }

		string Name { get; }

		MusicPlacement MusicPlacement { get; }

		BattleResult Result { get; }

		List<int> MapID { get; }

		float FadeIn { get; }

		float FadeOut { get; }

		void Play (params object[] parameters);

		void Stop (params object[] parameters);
	}
}
