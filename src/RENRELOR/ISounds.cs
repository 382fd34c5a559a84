/*
 * Sound service in which the overload that plays by integer id returns an AudioSource, and the
 * AudioClip overload returns nothing.
 */
using UnityEngine;

namespace RENRELOR
{
	public interface ISounds : IStatic, ISender, ISubscriber
	{
		Resource[] Resources { get; }

		GameObject GameObject { get; }

		AudioSource Play (int id, params object[] parameters);

		void Play (AudioClip id, params object[] parameters);
	}
}
