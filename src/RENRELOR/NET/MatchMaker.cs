/*
 * Runs a countdown that waits for enough free players, then asks subscribers to load a battle map,
 * while periodically broadcasting per-class counts. Both coroutines start when the MatchMaker
 * window appears and stop when it closes; a second appearance restarts them. StartTime polls
 * Photon's players outside rooms every half second until countForStart players and
 * minimumStartTime are reached or maximumStartTime runs out, then picks a map from the corrected
 * timestamp and sends LoadMapRequest. UpdateData sums per-class room properties and sends
 * MatchMakerUpdate every updateTime seconds. The UI both sends the window messages and receives
 * these events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RENRELOR;

namespace RENRELOR.NET
{	
	public class MatchMaker : MonoBehaviour, IMatchMaker
	{
		[SerializeField]
		private bool debug;
		/// <summary>
		/// Seconds between MatchMakerUpdate broadcasts while the window is open.
		/// </summary>
		[SerializeField]
		private float updateTime = 5;
		/// <summary>
		/// Free players needed to end the countdown before maximumStartTime, once minimumStartTime
		/// has passed.
		/// </summary>
		[SerializeField]
		private int countForStart = 6;
		/// <summary>
		/// Upper bound of the countdown, counted in 0.5 steps; with the defaults the wait lasts
		/// between 10 and 15.
		/// </summary>
		[SerializeField]
		private float maximumStartTime = 15;
		[SerializeField]
		private float minimumStartTime = 10;

		private int average;

		/// <summary>
		/// Handles kept so a second WindowAppeared or a WindowClosed can stop the running
		/// coroutines before new ones start.
		/// </summary>
		private Coroutine startRoutine;
		private Coroutine updateRoutine;
		#region [IStatic implementation]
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
				return StaticType.MatchMaker;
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

		#region [ISender implementation]
		public string Description
		{
			get
			{
				return "[MatchMaker] " + name;
			}

			set
			{
				name = value;
			}
		}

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
		private List<ISubscriber> subscribers = null;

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

		public void Event(Message message, params object[] _parameters)
		{
			for (int i = 0; i < Subscribers.Count; i++)
			{
				Subscribers[i].Reaction(message, _parameters);
			}
		}
		#endregion

		#region ISubscriber implementation
		public void Reaction(Message message, params object[] parameters)
		{
			switch (message)
			{
				case Message.WindowAppeared:
					if (parameters.Get<PSYWindow>(0) == PSYWindow.MatchMaker)
					{
						if (debug)
						{
							Debug.LogErrorFormat("Reaction on {0} with parameters {1}", message, parameters.ToFullString());
						}
						if (updateRoutine != null)
						{
							StopCoroutine(updateRoutine);
						}
						updateRoutine = StartCoroutine(UpdateRoutine(updateTime));

						if(startRoutine != null)
                        {
							StopCoroutine(startRoutine);
                        }
						// Random.Range with ints excludes the upper bound, so this yields 5 to 24.
						startRoutine = StartCoroutine(StartTime(Random.Range(5,25)));
					}
					break;
				case Message.WindowClosed:
					if (parameters.Get<PSYWindow>(0) == PSYWindow.MatchMaker)
					{
						if (debug)
						{
							Debug.LogErrorFormat("Reaction on {0} with parameters {1}", message, parameters.ToFullString());
						}
						if (startRoutine != null)
						{
							StopCoroutine(startRoutine);
						}
						if (updateRoutine != null)
						{
							StopCoroutine(updateRoutine);
						}
					}
					break;
			}
		}
		#endregion

		#region MonoBehaviour and DefaultRoutines

		private void Awake()
		{
			SaveInstance();
			// Keeps the matchmaker alive across scene loads.
			DontDestroyOnLoad(gameObject);
		}

		private void Start()
		{
			// Subscribes to UI window messages and registers the UI as a receiver of
			// MatchMakerUpdate and LoadMapRequest.
			StaticType.UI.AddSubscriber(this);
			AddSubscriber(StaticType.UI.Instance());
		}

		private IEnumerator StartTime(float t)
		{
			if (debug)
			{
				Debug.LogFormat("{0} begin start time!", name);
			}

			float currentt = 0;
			float lastCurrentTime = Time.time;
			if (debug)
			{
				Debug.LogFormat("{0} get players! All: {1}; In rooms: {2}", name, PhotonNetwork.countOfPlayers, PhotonNetwork.countOfPlayersInRooms);
			}
			// Players connected to Photon but not in a room count as waiting for a match.
			int currentPlayers = PhotonNetwork.countOfPlayers - PhotonNetwork.countOfPlayersInRooms;
			float timeInterval = maximumStartTime;


			List<float> connectedTime = new List<float>();

			// Seeds one interval per waiting player; with maximumStartTime 15 and 3 players each
			// entry is 5, and with no players nothing is added.
			for (int i = 0; i < currentPlayers; i++)
			{
				connectedTime.Add(maximumStartTime / currentPlayers);
			}
			if (debug)
			{
				Debug.Log(name + " calculate averrage!");
			}

			// Ends once maximumStartTime is reached, or once both countForStart players and
			// minimumStartTime are reached. With the defaults, 6 waiting players from the start
			// end it after 20 steps (10), otherwise it runs at most 30 steps (15).
			while ((currentPlayers < this.countForStart || currentt < minimumStartTime) && currentt < this.maximumStartTime)
			{
				int temporaryPlayers = PhotonNetwork.countOfPlayers - PhotonNetwork.countOfPlayersInRooms;
				// Only increases are recorded: the time since the last rise is appended and
				// currentPlayers keeps the highest count seen.
				if (temporaryPlayers > currentPlayers)
				{
					currentPlayers = temporaryPlayers;
					connectedTime.Add(Time.time - lastCurrentTime);
					lastCurrentTime = Time.time;
					if (debug)
                    {
						Debug.Log("Connected: " + connectedTime.Count);
					}
				}
				float tempTime = 0;
				for (int i = 0; i < connectedTime.Count; i++)
				{
					tempTime += connectedTime[i];
				}
				// Average gap between arrivals times the players still missing; gaps 5, 5, 5 with
				// 4 of 6 players give 5 × 2 = 10.
				timeInterval = tempTime / connectedTime.Count;
				timeInterval *= (countForStart - currentPlayers);

				// Elapsed time is counted in fixed 0.5 steps matching the wait below, not read
				// from the clock.
				currentt += 0.5f;
				if (debug)
				{
					Debug.LogFormat(this, "Time: {0}; From {1}; Players {2}", currentt, maximumStartTime, currentPlayers);
				}
				yield return new WaitForSeconds(0.5f);
			}
			#region WIP FORSAGE!
			int kx = StaticType.MainData.Instance<IMainData>().Group;
			int ky = Matchmaking.MatchMaker.GetMatchmakingGroup(kx);
			MapId selectedMap = MapId.random_map;
			RoomInfo[] roomInfos = PhotonNetwork.GetRoomList();
			for (int i = 0; i < roomInfos.Length; i++)
			{
				if (roomInfos[i].CustomProperties.ContainsKey("mp"))
				{
					if (debug)
					{
						Debug.LogErrorFormat("[{0}] Room '{1}'; Level '{2}'; My group '{3}'; Map '{4}'", i, roomInfos[i].Name, (int)roomInfos[i].CustomProperties["lv"], kx, (MapId)(int)roomInfos[i].CustomProperties["mp"]);
					}
					if (roomInfos[i].MaxPlayers - roomInfos[i].PlayerCount > 2 && (int)roomInfos[i].CustomProperties["lv"] == ky)
					{
						selectedMap = (MapId)(int)roomInfos[i].CustomProperties["mp"];
						break;
					}
				}
			}
			// Map index from the corrected timestamp in units of 100, wrapped by the number of
			// battle maps; timestamp 123456 with 4 maps gives 1234 % 4 = 2.
			int index = (int)(GameData.CorrectedCurrentTimeStamp / 100d) % StaticContainer.SceneManager.BattleMaps.Count;
			if (debug)
			{
				Debug.LogErrorFormat("{0} Current Correct Time Stamp '{1}'; Index '{2}'", name, (int)GameData.CorrectedCurrentTimeStamp, index);
			}
			// The map's Path must be a MapId name, since Enum.Parse throws otherwise.
			selectedMap = (MapId)System.Enum.Parse(typeof(MapId), StaticContainer.SceneManager.BattleMaps[index].Path);
			if (debug)
            {
				Debug.LogErrorFormat("{0} - Load Map: {1}", name, selectedMap.ToString());
			}
			// random_map is sent as an empty name.
			LoadMap(selectedMap != MapId.random_map ? selectedMap.ToString() : string.Empty);
			#endregion
		}

		/// <summary>
		/// Calls UpdateData at once and then every t seconds until stopped.
		/// </summary>
		private IEnumerator UpdateRoutine(float t)
		{
			while (true)
			{
				UpdateData();
				yield return new WaitForSeconds(t);
			}
		}

		/// <summary>
		/// Builds a count for unit classes 0 to 2: the sum of each room's property named after the
		/// class, with a random -10 to 9 for a room lacking it or in place of the sum when there
		/// are no rooms, clamped at zero. Example: a room with 4 and a room without the property
		/// drawing -6 give -2, sent as 0.
		/// </summary>
		private void UpdateData()
		{
			List<int> UnitsData = new List<int>()
			{
				0,
				0,
				0
			};
			RoomInfo[] roomInfos = PhotonNetwork.GetRoomList();

			Dictionary<UnitClass, int> calculatedData = new Dictionary<UnitClass, int>();
			for (int i = 0; i < UnitsData.Count; i++)
            {
				int temp = 0;
				object porperty = 0;
				UnitClass unitClass = (UnitClass)i;
				if (roomInfos.Length > 0)
				{
					for (int ri = 0; ri < roomInfos.Length; ri++)
					{
						if (roomInfos[ri].CustomProperties.TryGetValue(unitClass.ToString(), out porperty))
						{
							temp += (int)porperty;
						}
						else
						{
							temp += Random.Range(-10,10);
						}
					}
				}
				else
				{
					temp = Random.Range(-10,10);
				}
				UnitsData[i] += temp;
				if(UnitsData[i] < 0)
                {
					UnitsData[i] = 0;
                }
			}
			for (int i = 0; i < UnitsData.Count; i++)
            {
				calculatedData.Add((UnitClass)i, UnitsData[i]);
			}

			Event(Message.MatchMakerUpdate, calculatedData, average);
		}

		private void LoadMap(string map = "")
		{
			Event(Message.LoadMapRequest, MapType.Battle, map);
		}

		/// <summary>
		/// Stops receiving UI messages and clears the StaticContainer entry.
		/// </summary>
		private void OnDestroy()
		{
			StaticType.UI.RemoveSubscriber(this);
			DeleteInstance();
		}
		#endregion
	}
}
