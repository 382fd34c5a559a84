/*
 * Registers with the game manager on start and subscribes to the weapon of each unit announced by
 * a UnitBattleCreated message. Each later WeaponUsed message starts a coroutine that waits the
 * configured time. On destroy it unsubscribes from the manager and from every weapon it joined.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
	public class CameraEffects : MonoBehaviour, ISubscriber
	{
		private ICamera camera;
		[SerializeField]
		private float effectPoint = 2.5f;
		[SerializeField]
		private float effectFOV = 1;
		[SerializeField]
		private float time = 0.3f;
		/// <summary>
		/// Keeps each unit whose weapon was subscribed to, so OnDestroy can detach from each one; a
		/// unit announced twice is added twice.
		/// </summary>
		private readonly List<IUnitBehaviour> subscribedUnits = new List<IUnitBehaviour>();

		#region ISubscriber implementation
		public string Description {
			get {
				return "[CameraEffects] " + name;
			}
			set {
				name = value;
			}
		}

		public void Reaction(Message message, params object[] parameters) {
			switch (message) {
				case Message.UnitBattleCreated: {
						// The unit is taken from the first message parameter.
						IUnitBehaviour unit = parameters.Get<IUnitBehaviour>(0);
						unit.Weapon.AddSubscriber(this);
						subscribedUnits.Add(unit);
						break;
					}

				case Message.WeaponUsed: {
						StartCoroutine(ShotEffect(time));
						break;
					}

			}
		}
		#endregion

		private IEnumerator ShotEffect(float t) {
			yield return new WaitForSeconds(t);
		}

		private void Start() {
			StaticType.GameManager.AddSubscriber(this);
			camera = GetComponentInChildren<ICamera>();
		}

		private void OnDestroy() {
			StaticType.GameManager.RemoveSubscriber(this);
			// Units or weapons that are null by now are skipped rather than dereferenced.
			foreach (IUnitBehaviour unit in subscribedUnits) {
				if (unit != null && unit.Weapon != null) {
					unit.Weapon.RemoveSubscriber(this);
				}
			}
			subscribedUnits.Clear();
		}
	}
}
