/*
 * Builds an IItem of a given ItemType under a parent Transform, and inherits a settable Path from
 * IMonoFactory.
 */
using UnityEngine;

namespace RENRELOR
{
	public interface IItemsFactory : IMonoFactory
	{
		IItem Create (ItemType type, Transform parent, params object[] parameters);

	}
}
