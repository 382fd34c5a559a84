/*
 * A music track asset holding a clip name, placement, battle result, map ids and fade durations;
 * MusicDispatcher reads these to choose and fade tracks. Play loads the clip from the Sounds asset
 * bundle under Sounds/Music and starts it on the AudioSource passed in. Stop stops that source.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    [CreateAssetMenu(menuName = "RENRELOR/Music")]
	public class SoundTrackEntity : ScriptableObject, ISoundTrackEntity
	{
		[SerializeField]
		private int id;
		[SerializeField]
        private string clipName = string.Empty;
		[SerializeField]
		private MusicPlacement placement;
		[SerializeField]
		private BattleResult battleResult;
		[SerializeField, MapSelector]
		private List<int> mapID;

		[SerializeField]
		private float fadeIn;
		[SerializeField]
		private float fadeOut;

        public int ID { get { return id; } }

        /// <summary>
        /// Returns the asset's name, not clipName.
        /// </summary>
        public string Name { get { return name; } }

        public BattleResult Result { get { return battleResult; } }
        public MusicPlacement MusicPlacement { get { return placement; } }

        public float FadeIn { get { return fadeIn; } }
        public float FadeOut { get { return fadeOut; } }

        public List<int> MapID { get { return mapID; } }

		public virtual void Play(params object[] parameters)
		{
			// Without a clip name the method returns before touching the source.
			if (clipName.IsNullOrEmpty())
			{
                return;
			}

			AudioSource source = parameters.Get<AudioSource>(0);

            string clipPath = "Sounds/Music/" + clipName;

            // The bool argument switches on logging; MusicDispatcherUnity passes its debug flag
            // here.
            if (parameters.Get<bool>(0))
            {
                Debug.LogErrorFormat(this, "Try to play clip '{0}'", clipPath);
            }

            AudioClip clip = StaticContainer.AssetBundlesLoader.Get<AudioClip>(AssetBundleType.Sounds, clipPath);

            if (clip == null)
            {
                Debug.LogErrorFormat(this, "Jordan Miller! Clip '{0}' with path '{1}' was not found! Check settings of soundtrack!!!", Name, clipPath);
            }

			source.clip = clip;
			source.Play();
		}

		public virtual void Stop(params object[] parameters)
		{
			AudioSource source = parameters.Get<AudioSource>(0);

			source.Stop();
		}
	}
}
