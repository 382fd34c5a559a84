/*
 * Starts and stops Unity coroutines for an arbitrary owner object.
 */
using System.Collections;
using UnityEngine;

namespace RENRELOR
{
	/// <summary>
	/// Static routine manager.
	/// </summary>
	public interface IRoutineManager : IStatic, ISender, ISubscriber
	{
		/// <summary>
		/// Routines are keyed by an owner object, so StopAllStaticRoutines can target one owner; a
		/// single routine can be stopped by owner and enumerator or by its Coroutine handle.
		/// </summary>
		Coroutine StartStaticRoutine (object obj, IEnumerator ienumerator);

		void StopStaticRoutine(object obj, IEnumerator ienumerator);

		void StopStaticRoutine (Coroutine ienumerator);

		void StopAllStaticRoutines (object obj);
	}
}
