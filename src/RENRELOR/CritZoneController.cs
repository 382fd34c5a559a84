/*
 * Looks up a per-collider coefficient from the serialized crit zones and returns 1 when no zone
 * matches. The dictionary is built on first query, not on load.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
	public class CritZoneController : MonoBehaviour, ICritZoneController
	{
		private Dictionary<Collider, float> koefficients;
		[SerializeField]
		private CritZone[] critZones;
		private Dictionary<Collider, float> Koefficients {
			get {
				if (koefficients == null) {
					koefficients = new Dictionary<Collider, float>();
					for (int i = 0; i < critZones.Length; ++i) {
						// When two zones share a collider, the first zone's coefficient wins.
						if (koefficients.ContainsKey(critZones[i].Collider)) {
							continue;
						}
						koefficients.Add(critZones[i].Collider, critZones[i].Koefficient);
					}
				}
				return koefficients;
			}
		}
		public float GetCoefficient(Collider collider) {
			float value = 1;
			// A null collider returns 1 before the dictionary is used, since a null key would make
			// the lookup throw.
			if (collider == null) {
				return 1;
			}

			if (Koefficients.TryGetValue(collider, out value) == false) {
				return 1;
			}
			return value;
		}

	}
}
