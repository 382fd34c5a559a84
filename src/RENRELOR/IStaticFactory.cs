/*
 * Creates an IStatic by StaticType, either returning it or, with no return value, placing it under
 * a parent with a sync flag and extra parameters.
 */
using UnityEngine;

namespace RENRELOR
{
	public interface IStaticFactory : IMonoFactory
	{
		IStatic Create (StaticType type);

		void Create (StaticType type, Transform parent, bool sync, params object[] parameters);
	}
}
