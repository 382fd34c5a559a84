/*
 * Read-only map description with a local ID and a separate ServerID, display text, asset path,
 * sprites, map type, FX location, and battle and active flags.
 */
using UnityEngine;

namespace RENRELOR
{
	public interface IMapEntity
	{
		int ID { get; }

		int ServerID { get; }

		string Name { get ; }

		string Description { get; }

		string Path { get; }

		string Icon { get; }

		bool IsBattle { get; }

		bool IsActive { get; }

		Sprite Minimap { get; }

		Sprite Sprite { get; }

		MapType MapType { get; }

		FXLocation Location { get; }

        Sprite LoadingScreen { get; }
	}
}
