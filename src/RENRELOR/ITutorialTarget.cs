/*
 * An IIndicator that also has an id, a root Transform, activation and completion.
 */
using UnityEngine;
using RENRELOR;

namespace RENRELOR
{
	public interface ITutorialTarget : IIndicator
	{	
		int ID  { get; }

		Transform Root { get; }

		void SetActive(bool value);

		void Complete();
	}
}
