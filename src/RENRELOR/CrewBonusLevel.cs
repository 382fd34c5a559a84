/*
 * Inspector entry that pairs a required crew level with the setting it grants.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
	public class CrewBonusLevel
	{
		[Header("Необходимый уровень")] 
		public int needLevel = 10;
		[Space()]
        public Setting newParameter = Setting.None;
    }
}
