/*
 * Sound resource whose clip is loaded on demand from the Sounds asset bundle, using this class's
 * own path field, and then cached. It also carries a SoundMixer set in the inspector.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class SFXEffect : Resource
    {
        #region Fields

        [SerializeField]
        private string path = string.Empty;
        [SerializeField]
        private SoundMixer mixer;
        private AudioClip clip;

        #endregion

        #region Constructors

        public SFXEffect()
        {
        }

        #endregion

        #region Properties

        public AudioClip Clip
        {
            get
            {
                // A null result is not cached, so a failed load is retried on every access.
                if (clip == null)
                {
                    clip = ExtensionMethods.Instance<IAssetBundlesLoader>(StaticType.AssetBundlesLoader)
                        .Get<AudioClip>(AssetBundleType.Sounds, path);
                }
                return clip;
            }
        }

        public SoundMixer Mixer
        {
            get { return mixer; }
        }

        public string FullPath
        {
            get { return path; }
        }
        
        /// <summary>
        /// Reading returns the inherited resource string, while writing stores into this class's
        /// path field, which FullPath and Clip use.
        /// </summary>
        public override string Path
        {
            get
            {
                return base.Path;
            }
            
            set
            {
                path = value;
            }
        }

        #endregion
    }
}
