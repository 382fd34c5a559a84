/*
 * Persistent scene manager that indexes map assets, answers map load requests and reports loading
 * progress and completion to its subscribers. Awake loads every map entity from Resources and
 * files hangar and loader maps by type at once, while InitRoutine waits for the server map list
 * and adds only enabled maps of other types. A LoadMapRequest picks the map, but loading starts
 * only when the map loader window reports it has appeared. The sceneLoaded callback then updates
 * the current map and, after a return from battle to the hangar, waits for data reinit before
 * announcing the battle result.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;

namespace RENRELOR
{
    public class Scenes : MonoBehaviour, ISceneManager, IStatic, ISender, ISubscriber
    {
        private IMapEntity[] maps;
        [SerializeField]
        private bool async;

        [SerializeField]
        private List<int> availables;

        private Dictionary<string, IMapEntity> mapsByPath;
        private Dictionary<MapType, List<IMapEntity>> mapsByType;
        private IMapEntity currentMap;
        private bool prevIsBattle;
        /// <summary>
        /// Cleared when a DataInited message arrives with a false flag, which releases
        /// WaitForHangarReInit.
        /// </summary>
        private bool waitingForHangarReinit = false;
        /// <summary>
        /// Set by LoadMapRequest and consumed, then cleared, when the map loader window appears.
        /// </summary>
        private IMapEntity mapToLoad = null;
        private List<ISubscriber> subscribers;
        
        public string GetRandomMap(MapType type)
        {
            List<IMapEntity> maps = null;
            // Returns an empty string when no map of that type is registered; Battle and other
            // server-enabled types exist only after InitRoutine has finished.
            if(!mapsByType.TryGetValue(type, out maps))
            {
                Debug.LogError("MapType '" + type + "' was not found!", this);
                return string.Empty;
            }
            return maps.GetAtRandom().Path;
        }

        public string Description
        {
            get
            {
                return "[Scenes] " + base.name;
            }
            set
            {
                base.name = value;
            }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber))
                return;
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] _parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
                Subscribers[i].Reaction(message, _parameters);
        }
        
        public bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        public StaticType StaticType
        {
            get
            {
                return StaticType.SceneManager;
            }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }

        public virtual void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.LoadMapRequest:
                    string mapPath = parameters.Get<string>(0);
                    // An empty path means any map of the requested type, chosen at random.
                    if (mapPath.IsNullOrEmpty())
                        mapPath = GetRandomMap(parameters.Get<MapType>(0));
                    if (!mapsByPath.TryGetValue(mapPath, out mapToLoad))
                    {
                        Debug.LogErrorFormat(this, "{0} mapsByPath does not contain '{1}'", name, mapPath);
                        break;
                    }
                    // Only announces the choice; the scene load waits for the MapLoader window to
                    // appear.
                    Event(Message.LoadMapResponse, mapToLoad);
                    break;
                case Message.WindowAppeared:
                    if (parameters.Get<PSYWindow>(0) == PSYWindow.MapLoader && mapToLoad != null)
                    {
                        // Clearing the map after starting keeps a later appearance of the window
                        // from loading it twice.
                        StartCoroutine(Load(mapToLoad, false));
                        mapToLoad = null;
                    }
                    break;
                case Message.DataInited:
                    if (!parameters.Get<bool>(0))
                        waitingForHangarReinit = false;
                    break;
            }
        }

        public IMapEntity CurrentMap
        {
            get
            {
                return currentMap;
            }
        }

        public IMapEntity[] Maps
        {
            get
            {
                return maps;
            }
        }

        public List<IMapEntity> BattleMaps
        {
            get
            {
                // The dictionary indexer throws KeyNotFoundException until InitRoutine has added
                // at least one enabled battle map.
                return mapsByType[MapType.Battle];
            }
        }

        public virtual IMapEntity HangarMap
        {
            get
            {
                return mapsByType[MapType.Hangar][0];
            }
        }

        public bool InBattle
        {
            get
            {
                return currentMap.IsBattle;
            }
        }

        private void Awake()
        {
            // Init runs before SaveInstance, so maps are indexed before the instance is published
            // to StaticContainer; DontDestroyOnLoad keeps this manager and its sceneLoaded handler
            // alive across scene loads.
            Init();
            SaveInstance();
            DontDestroyOnLoad(this);
            SceneManager.sceneLoaded += LevelLoaded;
        }

        private void Init()
        {
            maps = Resources.LoadAll<MapEntity>("Entities/Maps");
            mapsByPath = new Dictionary<string, IMapEntity>();
            mapsByType = new Dictionary<MapType, List<IMapEntity>>();
            for (int i = 0; i < maps.Length; i++)
            {
                mapsByPath[maps[i].Path] = maps[i];
                if (maps[i].MapType == MapType.Hangar ||
                    maps[i].MapType == MapType.Loader)
                {
                    if (!mapsByType.ContainsKey(maps[i].MapType))
                        mapsByType.Add(maps[i].MapType, new List<IMapEntity>());
                    mapsByType[maps[i].MapType].Add(maps[i]);
                }
            }
            // The active scene must have a map entity with the same path, or the indexer throws
            // and Init stops before InitRoutine starts.
            currentMap = mapsByPath[SceneManager.GetActiveScene().name];
            StartCoroutine(InitRoutine());
        }

        private IEnumerator InitRoutine()
        {
            // Polls once per frame until the server map list has been filled in elsewhere.
            while (GameData.mapsList == null)
            {
                yield return null;
            }
            availables = new List<int>(GameData.mapsList.Count);
            for (int i = 0; i < GameData.mapsList.Count; i++)
            {
                var dict = (Dictionary<string, object>)GameData.mapsList[i];
                // Only entries flagged isEnabled count; for example, entries with mapId 3 enabled
                // and mapId 5 disabled leave availables as [3].
                if (dict.ExtractOrDefault("isEnabled", false))
                    availables.Add(dict.ExtractOrDefault("mapId", 0));
            }
            for (int i = 0; i < maps.Length; i++)
            {
                if (!availables.Contains(maps[i].ServerID))
                {
                    continue;
                }
                // Hangar and loader maps were already added in Init, so they are skipped here to
                // avoid duplicates.
                if (maps[i].MapType == MapType.Hangar ||
                    maps[i].MapType == MapType.Loader)
                    continue;
                if (!mapsByType.ContainsKey(maps[i].MapType))
                    mapsByType.Add(maps[i].MapType, new List<IMapEntity>());
                mapsByType[maps[i].MapType].Add(maps[i]);
            }
        }

        private void Start()
        {
            ExtensionMethods.AddSubscriber(StaticType.Connector, this);
            ExtensionMethods.AddSubscriber(StaticType.UI, this);
            AddSubscriber(ExtensionMethods.Instance(StaticType.UI));
        }

        private IEnumerator Load(IMapEntity map, bool async)
        {
            // The first progress event carries the map itself with 0; later ones send only the
            // fraction.
            Event(Message.LoadMapProcess, new object[] { map, 0.0f });
            if (!async)
            {
                Event(Message.LoadMapProcess, 0.25f);
                yield return null;
                // The non-async path never reports 1 here; LevelLoaded sends 1 once the new scene
                // is active.
                EnterBattle(map.Path);
                yield return null;
                Event(Message.LoadMapProcess, 0.5f);
                yield return null;
            }
            else
            {
                AsyncOperation loader = SceneManager.LoadSceneAsync(map.Path);
                while (!loader.isDone)
                {
                    Event(Message.LoadMapProcess, new object[] { loader.progress });
                    yield return null;
                }
            }
        }

        private void EnterBattle(string map)
        {
            Dispatcher.Send(EventId.MapSelectionAppeared, new EventInfo_B(false));
            // Photon runs in offline mode until the battle tutorial is completed.
            PhotonNetwork.offlineMode = !StaticContainer.Profile.BattleTutorialCompleted;
            Dispatcher.Send(EventId.WentToBattle, null);
            BattleStatisticsManager.ResetBattleStats();
            StaticContainer.GameManager.SetMainVehicle(
                StaticContainer.MainData.GetUnitBattle(StaticContainer.MainData.SelectedHangarUnit.ID));
            CodeStage.AntiCheat.Detectors.SpeedHackDetector.isRunning = false;
            // The scene load is deferred into the callback handed to the ads manager, so it
            // happens only when the pre-battle ad flow invokes it.
            Action createRoom = () =>
            {
                Loading.LoadScene(map);
            };
            ProfileInfo.SaveToServer(null);
            ThirdPartyAdsManager.Show(AdsShowingMode.BeforeBattle, createRoom);
        }

        private void LevelLoaded(Scene scene, LoadSceneMode mode)
        {
            // prevIsBattle is not updated when leaving a Loader scene, so a battle, loader, hangar
            // sequence still counts as coming from battle.
            if(currentMap != null)
                if(currentMap.MapType != MapType.Loader)
                    prevIsBattle = currentMap != null && currentMap.IsBattle;
            // On a miss currentMap becomes null, and the events below carry null.
            if (!mapsByPath.TryGetValue(SceneManager.GetActiveScene().name, out currentMap))
                Debug.LogError("Error! Please, add map entity " + SceneManager.GetActiveScene().name + " to 'Resources/Entities/Maps'", this);
            Event(Message.LoadMapProcess, 1);
            Event(Message.LoadMapComplete, currentMap, prevIsBattle);
            // Only a hangar entered right after a battle waits for hangar data to reinit before
            // BattleResult is sent.
            if(currentMap != null && currentMap.MapType == MapType.Hangar && prevIsBattle)
                StartCoroutine(WaitForHangarReInit());
        }

        private IEnumerator WaitForHangarReInit()
        {
            waitingForHangarReinit = true;
            while (waitingForHangarReinit)
                yield return null;
            Event(Message.BattleResult);
        }

        private void OnDestroy()
        {
            DeleteInstance();
            SceneManager.sceneLoaded -= LevelLoaded;
            ExtensionMethods.RemoveSubscriber(StaticType.Profile, this);
            ExtensionMethods.RemoveSubscriber(StaticType.Connector, this);
            ExtensionMethods.RemoveSubscriber(StaticType.UI, this);
        }
    }
}
