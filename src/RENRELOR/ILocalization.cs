/*
 * Localization as an IStatic, ISender and ISubscriber, exposing the available and current
 * SystemLanguage and key lookup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
	/// <summary>
	/// Localization in game.
	/// </summary>
	public interface ILocalization : IStatic, ISender, ISubscriber
	{
		List<SystemLanguage> AvailableLanguages { get; }

		SystemLanguage CurrentLanguage { get; }

		/// <summary>
		/// Try pattern: the bool reports whether the key was localized, and the text comes back
		/// through the out parameter.
		/// </summary>
		bool TryLocalize (string key, out string value);

    }
}
