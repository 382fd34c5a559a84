/*
 * Item that can be moved by index, reparented, retitled and destroyed; Initialize takes untyped
 * variadic arguments whose meaning each implementation sets.
 */
using UnityEngine;

namespace RENRELOR
{
	public interface IItem
	{
		 void Move(int index);

		 void Initialize (params object[] parameters);

		 void DesrtoySelf ();

		 void SetParent (Transform parent, bool worldPositionStays);

		 void UpdateText(string text);

    }
}
