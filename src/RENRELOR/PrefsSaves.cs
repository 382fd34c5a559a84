/*
 * Persists parameters by calling each one's own SaveToSystem or LoadFromSystem, in list order.
 */
using UnityEngine;

namespace RENRELOR
{
	public class PrefsSaves : Saves
	{
		public override void Save ()
		{
			for (int i = 0; i < parameters.Count; i++) {
				parameters [i].SaveToSystem ();
			}
		}

		public override void Load ()
		{
			for (int i = 0; i < parameters.Count; i++) {
				parameters [i].LoadFromSystem ();
			}
		}
	}
}
