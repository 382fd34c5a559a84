/*
 * Central sound service registered in StaticContainer that survives scene loads. It plays sounds
 * by ID or by clip through the AudioMixerSource matching each sound's mixer. Clip plays use pooled
 * AudioSources: GetSource reuses or creates one, InitSource copies the mixer source's settings
 * onto it, and DisableSource returns it to the pool when it stops. Start loads saved volumes, and
 * later SettingsChanged messages update them through SetVolumes.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

namespace RENRELOR
{
	public class Sounds : ResourcesContainer, ISounds
	{
		[SerializeField]
		AudioMixerSource[] sources = null;

		[SerializeField]
		SFXEffect[] sounds = null;

		[SerializeField]
		MixerSetting[] settings = null;

		/// <summary>
		/// When true, every play is logged through Debug.LogError with the sound's path.
		/// </summary>
		[SerializeField]
		bool debug = true;

		/// <summary>
		/// Pool of inactive AudioSources; GetSource takes from the front and DisableSource appends
		/// finished ones.
		/// </summary>
		[SerializeField]
		List<AudioSource> dynamicSources = null;

		Dictionary<int, SFXEffect> soundsByID = null;
		Dictionary<SoundMixer, AudioMixerSource> sourcesByMixer = null;

		protected Dictionary<SoundMixer, AudioMixerSource> SourcesByMixer
		{
			get
			{
				// Built once; if two sources share a mixer the first wins, and only kept sources
				// get Init.
				if (sourcesByMixer == null)
				{
					sourcesByMixer = new Dictionary<SoundMixer, AudioMixerSource>();

					for (int i = 0; i < sources.Length; i++)
					{
						if (sourcesByMixer.ContainsKey(sources[i].Mixer)) continue;

						sources[i].Init();

						sourcesByMixer.Add(sources[i].Mixer, sources[i]);
					}
				}

				return sourcesByMixer;
			}
		}

		protected Dictionary<int, SFXEffect> SoundsByID
		{
			get
			{
				// Built once; the first sound with a given ID wins and later duplicates are
				// ignored.
				if (soundsByID == null)
				{
					soundsByID = new Dictionary<int, SFXEffect>();

					for (int i = 0; i < sounds.Length; i++)
					{
						if (soundsByID.ContainsKey(sounds[i].ID)) continue;

						soundsByID.Add(sounds[i].ID, sounds[i]);
					}
				}

				return soundsByID;
			}
		}

		public GameObject GameObject { get { return gameObject; } }

		public override Resource[] GetResources()
		{
			return sounds;
		}

		#region Interfaces
		public string Description
		{
			get { return "[Sounds] " + name; }
			set { name = value; }
		}

		List<ISubscriber> subscribers = null;
		public List<ISubscriber> Subscribers { get { if (subscribers == null) { subscribers = new List<ISubscriber>(); } return subscribers; } }
		public void AddSubscriber(ISubscriber subscriber) { if (Subscribers.Contains(subscriber)) return; Subscribers.Add(subscriber); }
		public void RemoveSubscriber(ISubscriber subscriber) { Subscribers.Remove(subscriber); }
		public void Event(Message message, params object[] parameters)
		{
			for (int i = 0; i < Subscribers.Count; i++)
			{
				Subscribers[i].Reaction(message, parameters);
			}
		}

		/// <summary>
		/// Returns an active source, reusing the front of the pool or creating a new GameObject;
		/// the name is only used when creating.
		/// </summary>
		AudioSource GetSource(string name)
		{
			if (dynamicSources == null) dynamicSources = new List<AudioSource>();

			AudioSource source = null;

			if (dynamicSources.Count == 0)
			{
				source = CreateSource(name);
			}
			else
			{
				source = dynamicSources[0];

				// Entries whose GameObject was destroyed compare equal to null; they are dropped
				// and the lookup retries on the rest of the pool.
				if (source == null)
				{
					dynamicSources.RemoveAt(0);
					return GetSource(name);
				}

				source.gameObject.SetActive(true);

				dynamicSources.Remove(source);
			}

			// Clears a volume left over from earlier use; InitSource then overwrites it with the
			// mixer source's clamped volume.
			source.volume = 1;

			return source;
		}

		IEnumerator DisableSource(AudioSource source)
		{
			// Polls once per scaled second, so a finished source rejoins the pool up to a second
			// after it stops; a destroyed source is not returned.
			while (source != null && source.isPlaying)
			{
				yield return new WaitForSeconds(1);
			}

			if (source != null)
			{
				source.gameObject.SetActive(false);

				dynamicSources.Add(source);
			}
		}

		AudioSource CreateSource(string name)
		{
			AudioSource source = new GameObject(name).AddComponent<AudioSource>();
			return source;
		}

		public virtual void Reaction(Message message, params object[] parameters)
		{
			switch (message)
			{
				case Message.SoundRequestUI:
				case Message.SoundRequest:
					{
						// The first int parameter is the sound ID; -1 means no sound.
						int id = parameters.Get<int>(0);

						if (id == -1)
						{
							return;
						}

						SFXEffect sound = null;

						if (!SoundsByID.TryGetValue(id, out sound))
						{
							Debug.LogError("Sound: " + id + " - not found", this);
							return;
						}

						if (debug)
						{
							Debug.LogError("Play Sound: " + sound.Path, this);
						}

						AudioMixerSource source = null;

						if (!SourcesByMixer.TryGetValue(sound.Mixer, out source))
						{
							Debug.LogError("Source with mixer '" + sound.Mixer + "' - not found", this);
							return;
						}

						// A false bool plays the clip on the mixer's shared source with looping
						// off, since loop receives that same false value; true stops the shared
						// source instead.
						if (parameters.Get<bool>(0) == false)
						{
							source.Source.loop = parameters.Get<bool>(0);
							source.Play(sound.Clip);
						}
						else
						{
							source.Source.Stop();
						}
					}
					break;
				case Message.SettingsChanged:
					{
						// Every MixerSetting whose key matches takes the new percent, then all
						// mixer volumes are recomputed.
						GameSettingsParameter key = parameters.Get<GameSettingsParameter>(0);
						float percent = parameters.Get<float>(0);

						for (int i = 0; i < settings.Length; i++)
						{
							MixerSetting setting = settings[i];

							if (setting.Parameter == key)
							{
								setting.Set(percent);
							}
						}
						SetVolumes();
					}
					break;
			}
		}
		#endregion

		#region IStatic
		public bool IsEmpty
		{
			get { return false; }
		}

		public StaticType StaticType
		{
			get
			{
				return StaticType.Sounds;
			}
		}

		public void SaveInstance()
		{
			StaticContainer.Set(StaticType, this);
		}

		public void DeleteInstance()
		{
			StaticContainer.Set(StaticType, null);
		}
		#endregion

		public Transform Container
		{
			get
			{
				if (container == null) container = transform;
				return container;
			}
		}

		public void Play(HitType hit, RaycastHit raycastHit) { }
		public void Play(HitType hit, PhysicMaterial material, Vector3 point) { }

		public virtual void Play(AudioClip clip, params object[] parameters)
		{
			// Clip plays always take a pooled source and return it to the pool once playback ends.
			AudioSource source = InitSource(clip, parameters.Get<SoundMixer>(0));
			if (source == null) return;

			Play(clip, source, parameters.Get<Vector3>(0), true);
		}

		/// <summary>
		/// Callers may pass their own AudioSource, which is used as is without mixer settings, and
		/// a bool that, when true, keeps the source out of DisableSource so the caller keeps it.
		/// Returns the source used, or null if the ID is unknown or no mixer source fits.
		/// </summary>
		public virtual AudioSource Play(int id, params object[] parameters)
		{
			SFXEffect sound = null;

			if (!SoundsByID.TryGetValue(id, out sound))
			{
				Debug.LogError("Sound: " + id + " - not found", this);
				return null;
			}

			if (debug)
			{
				Debug.LogError("Play Sound: " + sound.Path, this);
			}

			AudioSource source = parameters.Get<AudioSource>(0);
			bool sourceCollect = parameters.Get<bool>(0);

			if (source == null)
			{
				source = InitSource(sound);
			}

			Play(sound.Clip, source, parameters.Get<Vector3>(0), !sourceCollect);

			return source;
		}

		void Play(AudioClip clip, AudioSource source, Vector3 position, bool disableSource)
		{
			if (source == null) return;

			source.clip = clip;
			source.transform.position = position;
			source.Play();

			source.gameObject.SetActive(true);

			// When disableSource is set, the source is watched until it stops and is then pooled.
			if (disableSource)
			{
				StartCoroutine(DisableSource(source));
			}
		}

		AudioSource InitSource(AudioSource source, SoundMixer soundMixer)
		{
			AudioMixerSource mixerSource = null;

			// An unknown mixer falls back to the source registered for SoundMixer.None; if neither
			// exists, the null return tells callers to give up.
			if (!SourcesByMixer.TryGetValue(soundMixer, out mixerSource))
			{
				if (debug)
				{
					Debug.LogError("Source with mixer '" + soundMixer + "' - not found", this);
				}

				if (!SourcesByMixer.TryGetValue(SoundMixer.None, out mixerSource))
				{
					Debug.LogError("Source with mixer 'None' - not found!!!", this);

					return null;
				}
			}

			// Copies volume (clamped to 0..1), output group, 3D distance settings and custom
			// curves from the mixer's template source, so a pooled source sounds like its mixer.
			source.volume = Mathf.Clamp(mixerSource.Source.volume, 0, 1);
			source.outputAudioMixerGroup = mixerSource.Source.outputAudioMixerGroup;
			source.dopplerLevel = mixerSource.Source.dopplerLevel;
			source.spread = mixerSource.Source.spread;
			source.maxDistance = mixerSource.Source.maxDistance;
			source.rolloffMode = mixerSource.Source.rolloffMode;
			source.SetCustomCurve(AudioSourceCurveType.CustomRolloff, mixerSource.Source.GetCustomCurve(AudioSourceCurveType.CustomRolloff));
			source.SetCustomCurve(AudioSourceCurveType.ReverbZoneMix, mixerSource.Source.GetCustomCurve(AudioSourceCurveType.ReverbZoneMix));
			source.SetCustomCurve(AudioSourceCurveType.SpatialBlend, mixerSource.Source.GetCustomCurve(AudioSourceCurveType.SpatialBlend));
			source.SetCustomCurve(AudioSourceCurveType.Spread, mixerSource.Source.GetCustomCurve(AudioSourceCurveType.Spread));
			source.spatialBlend = mixerSource.Source.spatialBlend;

			return source;
		}

		AudioSource InitSource(AudioClip clip, SoundMixer soundMixer)
		{
			// A missing clip returns null before any source is taken from the pool.
			if (clip == null)
			{
				Debug.LogError("AudioClip == NULL, " + soundMixer, gameObject);
				return null;
			}

			AudioSource source = GetSource(clip.name);

			// If no mixer source is found, the taken source is deactivated and put back into the
			// pool.
			if (InitSource(source, soundMixer) == null)
			{
				source.gameObject.SetActive(false);
				dynamicSources.Add(source);
				return null;
			}

			return source;
		}

		AudioSource InitSource(SFXEffect sound)
		{
			return InitSource(sound.Clip, sound.Mixer);
		}

		void Awake()
		{
			SaveInstance();

			DontDestroyOnLoad(gameObject);
		}

		void Start()
		{
			// Listens to the UI and Options objects and, in return, adds the UI as a subscriber of
			// this object's events.
			ExtensionMethods.AddSubscriber(RENRELOR.StaticType.UI, this);
			ExtensionMethods.AddSubscriber(RENRELOR.StaticType.Options, this);

			AddSubscriber(ExtensionMethods.Instance(RENRELOR.StaticType.UI));
			// Adds directly, without AddSubscriber's duplicate check.
			Subscribers.Add(StaticContainer.UI);

			for (int i = 0; i < settings.Length; i++)
			{
				MixerSetting setting = settings[i];

				// Initial volumes come from the options' saved sound volumes, one per setting.
				setting.Set(ExtensionMethods.Instance<IOptions>(RENRELOR.StaticType.Options).GetSoundVolume(setting.Parameter));
			}
			SetVolumes();
		}

		// The mixers' volumes: each source plays at the master volume times its own (speech, or effects for the rest).
		void SetVolumes()
		{
			foreach (AudioMixerSource source in SourcesByMixer.Values)
			{
				// For example, master 0.5 and effects 0.8 give an effects source volume of 0.4;
				// pooled sources pick up the change only on their next InitSource.
				source.Source.volume = Volume(GameSettingsParameter.MasterVolume) * Volume(source.Mixer == SoundMixer.Speech ? GameSettingsParameter.SpeechVolume : GameSettingsParameter.EffectsVolume);
			}
		}

		/// <summary>
		/// Returns the first matching setting's volume, or 1 when none exists, so an unconfigured
		/// parameter leaves the product unchanged.
		/// </summary>
		float Volume(GameSettingsParameter parameter)
		{
			for (int i = 0; i < settings.Length; i++)
			{
				if (settings[i].Parameter == parameter) return settings[i].Volume;
			}
			return 1;
		}

		void OnDestroy()
		{
			ExtensionMethods.RemoveSubscriber(RENRELOR.StaticType.UI, this);
			ExtensionMethods.RemoveSubscriber(RENRELOR.StaticType.Options, this);

			DeleteInstance();
		}
	}
}
