/*
 * Builds console suggestions by prefixing each configured value with the cheat name and a space,
 * producing one suggestion per value.
 */
using UnityEngine;

namespace RENRELOR.CONSOLE
{
	[System.Serializable]
	public class Hint
	{
		[SerializeField]
		private Cheat cheat;
		[SerializeField]
		private string[] values;

		public string[] list
		{
			get
			{
				var result = new string[ values.Length ];
				for( int i = 0; i < result.Length; i++ )
				{
					result[i] = cheat + " " + values[i];
				}
				return result;
			}
		}
	}
}
