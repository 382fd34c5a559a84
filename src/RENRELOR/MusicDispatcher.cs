/*
 * Chooses background music in response to game messages and cross-fades it. Awake registers the
 * instance in StaticContainer and groups every SoundTrackEntity under Resources/Entities/Music by
 * placement. Start subscribes to the scene manager, UI and game controller, whose messages arrive
 * in Reaction. Reaction either asks for a placement (loading, battle result) or fades the current
 * track out. The Play overloads filter that placement's tracks by map id or battle result and pass
 * a random one to PlayCurrentTrack, which fades the old track out and the new one in. Playback and
 * fade timing are left to subclasses through the virtual Play, Stop and Fade; after a fade-out
 * completes, OnFadeCompleted switches to the current map's Map music.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class MusicDispatcher : MonoBehaviour, IMusicDispatcher, IStatic, ISender, ISubscriber
    {
        [SerializeField]
        protected bool debug;

        [System.NonSerialized]
        private ISoundTrackEntity[] soundTrackEntities;
        private List<ISubscriber> subscribers;
        /// <summary>
        /// A placement with no tracks has no key, so GetSoundtracksByPlacement logs and returns
        /// null for it.
        /// </summary>
        private Dictionary<MusicPlacement, List<ISoundTrackEntity>> soundTrackByPlacement;
        /// <summary>
        /// The track last given to PlayCurrentTrack; cleared on UnitBattleGot and after a completed
        /// fade-out.
        /// </summary>
        private ISoundTrackEntity currentTrack;
        /// <summary>
        /// Only one fade runs at a time; FadeVolume stops this routine before starting the next.
        /// </summary>
        private Coroutine fadeRoutine;

        /// <summary>
        /// The map whose Map music OnFadeCompleted plays; set by LoadMapProcess, by LoadMusic, and
        /// by LoadMapComplete when leaving a battle.
        /// </summary>
        private IMapEntity currentMap;

        public bool IsEmpty {
            get {
                return false;
            }
        }
        public StaticType StaticType {
            get {
                return StaticType.MusicDispatcher;
            }
        }
        /// <summary>
        /// Registers under StaticType.MusicDispatcher so other code can reach this instance through
        /// StaticContainer.
        /// </summary>
        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }
        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        public string Description { get { return "[MusicDispatcher] " + base.name; } set { base.name = value; } }

        /// <summary>
        /// Created lazily, so AddSubscriber and Event work before anything else touches the list.
        /// </summary>
        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }

                return subscribers;
            }
        }

        /// <summary>
        /// A subscriber already in the list is ignored, so it is never called twice per Event.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
            {
                return;
            }

            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        public void Reaction(Message message, params object[] parameters)
        {
            IMapEntity map = null;
            switch (message)
            {
                // Remembers the map. Loading music starts only for battle or tutorial maps, and
                // only while the float read by Get<float>(0) is below 0.1: a value of 0.05 plays
                // it, 0.5 does not.
                case Message.LoadMapProcess:
                    map = parameters.Get<IMapEntity>(0);
                    if (map != null)
                    {
                        currentMap = map;
                        if (parameters.Get<float>(0) < 0.1f && map.IsBattle)
                        {
                            Play(map, MusicPlacement.Loading);
                        }
                    }
                    break;

                // LevelLoaded runs for every completed load, even with a null map, before any
                // check below. After that, the track fades out only when a battle map gives way to
                // the hangar.
                case Message.LoadMapComplete:
                    map =  parameters.Get<IMapEntity>(0);
                    LevelLoaded(map);
                    if(map == null)
                        return;

                    if (CurrentTrack == null)
                        return;

                    if (currentMap == null)
                        return;

                    if(map.MapType != MapType.Hangar)
                        return;

                    if (!currentMap.IsBattle)
                        return;
                    
                    if (debug)
                    {
                        Debug.LogError("Level Loaded - '" + map.Name + "' - stop current track '" + currentTrack.Name + "'", this);
                    }

                    // Must be set before the fade. The fade's completion calls OnFadeCompleted,
                    // which plays Map music for currentMap, and by then currentMap must already be
                    // the hangar.
                    currentMap = map;

                    FadeVolume(CurrentTrack, 0);
                    break;

                // Plays a track from the BattleResult placement whose Result matches the reported
                // outcome.
                case Message.PrepareToEndBattle:
                    {
                        if (debug)
                        {
                            Debug.LogErrorFormat("Prepare To End Battle - {0}", parameters.Get<BattleResult>(0));
                        }

                        Play(parameters.Get<BattleResult>(0));
                    }
                    break;

                // The fade-out sends completion, so OnFadeCompleted then switches to currentMap's
                // Map music.
                case Message.AnyKeyPressed:
                    {
                        if (CurrentTrack != null)
                        {
                            FadeVolume(CurrentTrack, 0);
                        }
                    } break;

                case Message.PreLoading:
                    {
                        // Only a true flag starts the hangar's loading music.
                        if (parameters.Get<bool>(0))
						{
                            Debug.LogError("Preloading!");
                            LoadMusic();
                        }
                    } break;

                case Message.UnitBattleGot:
                    {
                        // Clears currentTrack at once. The fade coroutine still holds the track
                        // and stops it when it finishes.
                        if (currentTrack != null)
                        {
                            FadeVolume(CurrentTrack, 0);
                            currentTrack = null;
                        }
                    } break;
            }
        }

        /// <summary>
        /// Virtual accessors let subclasses redirect where the current track and the placement
        /// table are kept.
        /// </summary>
        protected virtual ISoundTrackEntity CurrentTrack { get { return currentTrack; } set { currentTrack = value; } }

        protected virtual Dictionary<MusicPlacement, List<ISoundTrackEntity>> SoundTrackByPlacement { get { return soundTrackByPlacement; } set { soundTrackByPlacement = value; } }

        /// <summary>
        /// DontDestroyOnLoad keeps the music alive across scene loads. Load must run before any
        /// Play, because every lookup reads the placement table it builds.
        /// </summary>
        private void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
            Load();
            Init();
        }

        protected virtual void LevelLoaded(IMapEntity map)
        {
        }

        /// <summary>
        /// Example: tracks a(Map), b(Map), c(Loading) become {Map: [a, b], Loading: [c]}, each list
        /// in load order.
        /// </summary>
        protected virtual void Load()
        {
            soundTrackEntities = Resources.LoadAll<SoundTrackEntity>("Entities/Music");

            soundTrackByPlacement = new Dictionary<MusicPlacement, List<ISoundTrackEntity>>();

            for (int i = 0; i < soundTrackEntities.Length; i++)
            {
                ISoundTrackEntity track = soundTrackEntities[i];
                MusicPlacement placement = track.MusicPlacement;
                if (!soundTrackByPlacement.ContainsKey(placement))
                {
                    soundTrackByPlacement.Add(placement, new List<ISoundTrackEntity>());
                }

                soundTrackByPlacement[placement].Add(track);
            }
        }

        /// <summary>
        /// Uses the scene manager's hangar map as the current map, so later Map music is the
        /// hangar's.
        /// </summary>
        private void LoadMusic()
        {
            currentMap = StaticContainer.SceneManager.HangarMap;
            Play(currentMap, MusicPlacement.Loading);
        }

        private void Start()
        {
            StaticContainer.SceneManager.AddSubscriber(this);
            StaticContainer.UI.AddSubscriber(this);
            StaticContainer.GameController.AddSubscriber(this);
        }

        private void OnDestroy()
        {
            // Mirrors Start, removing the subscriptions to the same three senders.
            StaticContainer.SceneManager.RemoveSubscriber(this);
            StaticContainer.UI.RemoveSubscriber(this);
            StaticContainer.GameController.RemoveSubscriber(this);
        }

        protected virtual void Init()
        {
        }

        protected virtual void Play(BattleResult result)
        {
			// Battle-result tracks are matched only by Result; their MapID is not consulted.
			List<ISoundTrackEntity> entities = GetSoundtracksByPlacement(MusicPlacement.BattleResult);

            if (entities == null)
            {
                return;
            }

            List<ISoundTrackEntity> entitiesByMap = new List<ISoundTrackEntity>();

            for (int i = 0; i < entities.Count; i++)
            {
                if (entities[i].Result == result)
                {
                    entitiesByMap.Add(entities[i]);
                }
            }

            PlayCurrentTrack(entitiesByMap.GetAtRandom());
        }

		protected virtual List<ISoundTrackEntity> GetSoundtracksByPlacement(MusicPlacement placement)
		{
			List<ISoundTrackEntity> result = null;

            // A missing placement is logged and gives null; callers check for null before
            // filtering.
            if (!SoundTrackByPlacement.TryGetValue(placement, out result))
            {
                Debug.LogError(name + " soundtracks of " + placement + " not found!", this);
                return null;
            }
            if(debug) Debug.LogErrorFormat("Count soundtracks by placement '{0}' is {1}", placement, result.Count);
			return result;
		}

        protected virtual void Play(IMapEntity map, MusicPlacement placement)
        {
			List<ISoundTrackEntity> entities = GetSoundtracksByPlacement(placement);

            if (entities == null)
            {
                Debug.LogErrorFormat("{0}::Play - entities was not found!", name);
                return;
            }

            if (map == null)
            {
                Debug.LogErrorFormat("{0}::Play - Map is null!", name);
                return;
            }

            List<ISoundTrackEntity> entitiesByMap = new List<ISoundTrackEntity>();

            for (int i = 0; i < entities.Count; i++)
            {
                // An empty MapID fits every map; otherwise the map's ID must be listed. For MapID
                // [3, 7], map 7 qualifies and map 5 does not.
                if (entities[i].MapID.Count == 0 || entities[i].MapID.Contains(map.ID))
                {
                    entitiesByMap.Add(entities[i]);
                }
            }
            PlayCurrentTrack(entitiesByMap.GetAtRandom());
        }

        protected virtual void PlayCurrentTrack(ISoundTrackEntity soundTrack)
        {
            if (CurrentTrack != null)
            {
                // The old track fades without a completion notice, so its end does not queue Map
                // music over the newly chosen track.
                FadeVolume(CurrentTrack, 0, false);
            }

            CurrentTrack = soundTrack;
            FadeVolume(CurrentTrack, 1);
        }

        protected virtual void Play(ISoundTrackEntity soundTrack)
        {
        }

        protected virtual void Stop(ISoundTrackEntity soundTrack)
        {
        }

        protected virtual void FadeVolume(ISoundTrackEntity soundTrack, float volume, bool sendFadeComplete = true)
        {
            if (debug)
            {
                Debug.LogErrorFormat(this, "[{0}] {1} fade to {2}", soundTrack != null? soundTrack.MusicPlacement: 0, soundTrack != null? soundTrack.Name : "Null soundtrack", volume);
            }

			// Stopping the running routine means fades never overlap on shared state.
			if (fadeRoutine != null)
            {
                StopCoroutine(fadeRoutine);
            }

			fadeRoutine = StartCoroutine(Fade(soundTrack, volume, sendFadeComplete));
        }

        /// <summary>
        /// The base fade does nothing; a subclass supplies the timed volume change.
        /// </summary>
        protected virtual IEnumerator Fade(ISoundTrackEntity soundTrack, float volume, bool sendFadeComplete)
        {
            yield break;
        }

        protected virtual void OnFadeStarted(ISoundTrackEntity soundTrack, int direction)
        {
            // Playback starts at the beginning of a fade-in (positive direction); a fade-out start
            // does nothing.
            if (direction > 0)
            {
                Play(soundTrack);
            }
        }

        protected virtual void OnFadeCompleted(ISoundTrackEntity soundTrack, int direction)
        {
            // After a fade-out, the track stops and Map-placement music for currentMap begins. If
            // currentMap is null, Play logs and returns.
            if (direction < 0)
            {
                Stop(soundTrack);
                currentTrack = null;
                Play(currentMap, MusicPlacement.Map);
            }
        }
    }
}
