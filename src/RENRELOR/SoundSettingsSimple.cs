/*
 * Plays configured sounds for effect requests. On EffectRequest it reads an EffectTarget from the
 * parameters and plays every SoundPositioner set up for that target at this object's position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace RENRELOR
{
	public class SoundSettingsSimple : MonoBehaviour, ISoundSettings
	{
		[SerializeField]
		SoundPositioner[] selectors = null;
		Dictionary<int, List<SoundPositioner>> dictionary = null;

		public string Description
		{
			get { return "[SoundSettingsSimple] " + name; }
			set { name = value; }
		}

		public void Reaction(Message message, params object[] parameters)
		{
			switch (message)
			{
				case Message.EffectRequest:
					{
						List<SoundPositioner> list = null;
						EffectTarget target = parameters.Get<EffectTarget>(0);

						// Targets with no positioners end the reaction silently.
						if (!Dictionary.TryGetValue((int)target, out list)) return;

						for (int j = 0; j < list.Count; j++)
						{
							list[j].Play(transform.position);
						}
					}
					break;
			}
		}

		Dictionary<int, List<SoundPositioner>> Dictionary
		{
			get
			{
				// Built once on first use, grouping selectors by their target cast to int;
				// selectors changed afterwards are not regrouped.
				if (dictionary == null)
				{
					dictionary = new Dictionary<int, List<SoundPositioner>>();

					for (int i = 0; i < selectors.Length; i++)
					{
						SoundPositioner selector = selectors[i];

						List<SoundPositioner> list = null;

						if (!dictionary.TryGetValue((int)selector.Target, out list))
						{
							list = new List<SoundPositioner>();
							dictionary[(int)selector.Target] = list;
						}

						list.Add(selector);
					}
				}

				return dictionary;
			}
		}
	}
}
