/*
 * Plays MusicDispatcher's tracks through a single AudioSource. The Fade coroutine only moves level
 * between 0 and 1 over the track's FadeIn or FadeOut seconds. Update multiplies level by the
 * master and music volumes from options on every frame, so a change in options is heard at once.
 * Play and Stop pass the source on to the track entity.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

namespace RENRELOR
{
    public class MusicDispatcherUnity : MusicDispatcher
    {
        [SerializeField]
        private AudioSource source;
        [SerializeField]
        private AudioMixerGroup outputAudioMixerGroup;

        // The fade's level; the source plays it at the saved master and music volumes.
        private float level = 1;

        private void Update()
        {
            source.volume = level * StaticContainer.Options.GetSoundVolume(GameSettingsParameter.MasterVolume) * StaticContainer.Options.GetSoundVolume(GameSettingsParameter.MusicVolume);
        }

        /// <summary>
        /// Awake calls this after Load, so the source is routed before any track plays.
        /// </summary>
        protected override void Init()
        {
            source.outputAudioMixerGroup = outputAudioMixerGroup;
        }

        protected override void LevelLoaded(IMapEntity map)
        {
            // Arriving in the hangar restores full level, which a fade-out would otherwise have
            // left at 0.
            if (map != null && map.MapType == MapType.Hangar)
            {
                level = 1;
            }
        }

        protected override void Play(ISoundTrackEntity soundTrack)
        {
            // Battle-result tracks play once; tracks of every other placement loop.
            source.loop = soundTrack.MusicPlacement != MusicPlacement.BattleResult;
            soundTrack.Play(source, debug);
        }

        protected override void Stop(ISoundTrackEntity soundTrack)
        {
            soundTrack.Stop(source);
        }

        protected override IEnumerator Fade(ISoundTrackEntity soundTrack, float volume, bool sendFadeComplete)
        {
            if (soundTrack == null)
            {
                yield break;
            }

            // Only a target above 0.9 counts as a fade-in, so 1 fades in and 0 fades out.
            int direction = volume > 0.9f ? 1 : -1;

            float fade = direction > 0 ? soundTrack.FadeIn : soundTrack.FadeOut;

            float time = fade;

            OnFadeStarted(soundTrack, direction);

            if (debug)
            {
                Debug.LogErrorFormat(this, "[{0}][{1}] {2} fade to {3}; duration: {4}  started!", soundTrack.MusicPlacement, soundTrack.MapID.Count <= 0 ? -1 : soundTrack.MapID[0], soundTrack.Name, volume, time);
            }

            // With a zero fade time the loop is skipped, level jumps to the target, and there is
            // no division by zero. Example: fade 2 s; after 0.5 s time is 1.5 and delta is 0.75,
            // giving level 0.25 on a fade-in and 0.75 on a fade-out.
            while (time > 0)
            {
                time -= Time.deltaTime;

                if (time < 0)
                {
                    time = 0;
                }

                float delta = time / fade;

                if (direction > 0)
                {
                    delta = 1 - delta;
                }

                level = Mathf.Clamp01(delta);

                // Takes one step per frame, after rendering.
                yield return new WaitForEndOfFrame();
            }

            // Snaps to the exact target, because the last step can stop short of 0 or 1.
            level = Mathf.Clamp01(volume);

            if (sendFadeComplete)
            {
                OnFadeCompleted(soundTrack, direction);
            }
        }
    }
}
