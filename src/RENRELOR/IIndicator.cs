/*
 * Read-only view of a map indicator: its type, hidden flag, world position and whether it is mine.
 */
using UnityEngine;

namespace RENRELOR
{
	public interface IIndicator 
	{
		TypeMapIndicator CurrentTypeMapIndicator { get; }

		bool IsHidden { get; }

		Vector3 Position { get; }

		bool IsMine { get; }
	}
}
