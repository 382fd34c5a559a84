/*
 * Integer save parameter that reads and writes PlayerPrefs under its KeyString.
 */
using UnityEngine;

namespace RENRELOR
{
	public class SaveInt : SaveParameter
	{
		private int value;

		public SaveInt (SaveKey key, int value)
		{
			this.key = key;
			this.value = value;
		}

		/// <summary>
		/// At least one key is required. The first becomes this parameter's key, and each further
		/// key becomes a zero-valued SaveInt passed to SetDepth.
		/// </summary>
		public SaveInt (int value, params SaveKey[] keys)
		{
			this.key = keys [0];
			this.value = value;
			for (int i = 1; i < keys.Length; i++) {
				var key = new SaveInt (keys [i], 0);
				this.SetDepth (key);
			}
		}

		public override object Get ()
		{
			return value;
		}

		public override void Set (object value)
		{
			this.value = (int)value;
		}

		public override void SaveToSystem ()
		{
			PlayerPrefs.SetInt (KeyString, (int)Value);
		}

		public override void LoadFromSystem ()
		{
			// The current value is the fallback, so a missing key leaves it unchanged.
			Value = PlayerPrefs.GetInt (KeyString, (int)Value);
		}
	}
}
