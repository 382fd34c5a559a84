/*
 * Tracks capture of team bases during a battle. Once at least one capturer exists,
 * CapturingRoutine runs each frame: it zeroes the per-base totals, lets each BaseChecker update
 * and sums their timers per base. On the master client, the first base whose total passes
 * captureTime ends the loop, and an RPC tells all clients which team captured. Separately, the
 * master sends base capture values to all clients every second; each client stores them, drives
 * its alarm sound and raises CaptureBase events. AddCapturer creates one checker per unit, and
 * each checker also subscribes to this dispatcher's events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR.NET
{
    public class TeamBaseDispatcher : Photon.MonoBehaviour, IBaseDispatcher
    {
        #region ISender & ISubscriber
        private System.Collections.Generic.List<ISubscriber> subscribers;
        #endregion
        #region IBaseDispatcher
        #region Fields
		[SerializeField]
        private BaseCapturingInfo[] basesCapturing;
        private TeamBase[] teamBases;
        [SerializeField]
        private float baseRadius = 20f;
        [SerializeField]
        private int captureTime = 100;
        [SerializeField]
        private int captureMultiplier = 3;

        [SerializeField]
        private List<BaseChecker> checkers;
        /// <summary>
        /// Keyed by the base's team, so a second base with the same team replaces the first entry.
        /// </summary>
        private Dictionary<int, BaseCapturingInfo> capturingInfo;
        /// <summary>
        /// Holds the per-base sum of checker timers for the current frame. ClearCapturing zeroes
        /// it.
        /// </summary>
        private Dictionary<TeamBase, float> capturing;

        [SerializeField]
        private bool debug;

        [SerializeField]
        [SoundMixerSelector(SoundMixer.UI)]
        private int alarmSound = -1;
        private bool alarmIsActive;
        private AudioSource alarmSource;
        #endregion
        #region Properties
        public float BaseRadius
        {
            get
            {
                return baseRadius;
            }
        }
        private TeamBase[] TeamBases
        {
            get
            {
                if(teamBases == null)
                {
                    // Bases are found once in the scene and cached, so bases added later are not
                    // picked up.
                    teamBases = FindObjectsOfType<TeamBase>();
                }
                return teamBases;
            }
        }
        private List<BaseChecker> Checkers
        {
            get
            {
                if(checkers == null)
                {
                    checkers = new List<BaseChecker>();
                }
                return checkers;
            }
        }
        #endregion
        #endregion
        #region IStatic
        #region Properties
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
                return RENRELOR.StaticType.BaseDispatcher;
            }
        }
        #endregion
        #region Methods
        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }
        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }
        #endregion
        #endregion
        #region ISubscriber & ISender
        #region Properties
        public string Description
        {
            get { return "[StaticPattern]"; }
            set { }
        }
        #endregion
        #region Methods
        public System.Collections.Generic.List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new System.Collections.Generic.List<ISubscriber>();
                }
                return subscribers;
            }
        }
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
        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.PrepareToEndBattle:
                    // Stops the alarm when the battle is about to end. It restarts only if a later
                    // capture value changes the alarm state.
                    if(alarmSource != null)
                    {
                        alarmSource.Stop();
                    }
                    break;
            }
        }
        #endregion
        #endregion
        #region UNITY_Methods
        void Awake()
        {
            SaveInstance();
        }
        void OnDestroy()
        {
            DeleteInstance();
        }
        // Use this for initialization
        void Start()
        {
            this.InitMasterSettings();
            // GameController receives this dispatcher's CaptureBase and CapturedBase events. The
            // next line subscribes the dispatcher to whatever is stored under UnitClassIndicators,
            // the slot TankListController saves itself into.
            this.AddSubscriber(StaticType.GameController.Instance());
            StaticType.UnitClassIndicators.AddSubscriber(this);
        }
        #endregion
        #region Privates
        private void InitMasterSettings()
        {
            // PeriodicSending starts first but waits one second before reading basesCapturing.
            // CapturingRoutine assigns that array before its first yield, so the array exists by
            // then.
            StartCoroutine(PeriodicSending());
            StartCoroutine(CapturingRoutine());
        }
        private IEnumerator PeriodicSending()
        {
            while (true)
            {
                yield return new WaitForSeconds(1f);
                // Non-master clients keep looping and start sending whenever isMasterClient
                // becomes true.
                if(!PhotonNetwork.isMasterClient)
                {
                    continue;
                }
                for (int i = 0; i < basesCapturing.Length; i++)
                {
                    // Only entries marked NeedSend are sent. SendToInterface calls SaveSended on
                    // every entry after raising its event.
                    if (basesCapturing[i].NeedSend)
                    {
                        photonView.RPC("ReceiveCapturing", PhotonTargets.All, new object[] { basesCapturing[i].ID, basesCapturing[i].Capturing });
                    }
                }
            }
        }
        private IEnumerator CapturingRoutine()
        {
            basesCapturing = new BaseCapturingInfo[TeamBases.Length];
            capturingInfo = new Dictionary<int, BaseCapturingInfo>();
            for (int i = 0; i < TeamBases.Length; i++)
            {
                basesCapturing[i] = new BaseCapturingInfo(TeamBases[i].BaseID, TeamBases[i].Team);
                capturingInfo[TeamBases[i].Team] = basesCapturing[i];
            }
            capturing = new Dictionary<TeamBase, float>();
            int team = -1;
            // Non-master clients also calculate, which updates their checkers and totals, but they
            // discard the result, so only the master ever leaves this loop.
            while (team == -1)
            {
                yield return null;
                // With no capturers, the totals keep their last values and nothing is updated.
                if (Checkers.Count == 0)
                {
                    continue;
                }
                // Totals are reset before each calculation, so they hold only this frame's sum of
                // timers.
                ClearCapturing();
                if (PhotonNetwork.isMasterClient)
                {
                    team = CalculateCapturing();
                }
                else
                {
                    CalculateCapturing();
                }
            }
            // Reached only on the master. The RPC goes to all clients, including the master, and
            // each one raises CapturedBase.
            photonView.RPC("ReceiveCaptured", PhotonTargets.All, new object[] { team });
        }
        private void Captured(int defeatedTeam)
        {
            Event(Message.CapturedBase, defeatedTeam);
        }
        #endregion
        #region IBaseDispatcher
        public void AddCapturer(IUnitBehaviour unit)
        {
            if (debug)
            {
                Debug.LogFormat("{0} add capturer '{1}', bases '{2}'", name, unit.Name, TeamBases.Length);
            }

            for (int i = 0; i < Checkers.Count; i++)
            {
                if (Checkers[i].Unit == unit)
                {
                    // A unit that is already tracked is not added twice; an error is logged
                    // instead.
                    Debug.LogErrorFormat("{0} already contains capturer '{1}'", name, unit.Name);
                    return;
                }
            }
            // Builds the checker from the cached bases, radius and captureTime. Subscribing it
            // means it also receives every event this dispatcher raises.
            BaseChecker checker = new BaseChecker(unit, TeamBases, BaseRadius, captureTime);
            this.AddSubscriber(checker);
            Checkers.Add(checker);
        }
        public void RemoveCapturer(IUnitBehaviour unit)
        {
            // Removes the first checker for the unit. Nothing happens when the unit has none.
            for (int i = 0; i < Checkers.Count; i++)
            {
                if (Checkers[i].Unit == unit)
                {
                    this.RemoveSubscriber(Checkers[i]);
                    Checkers.RemoveAt(i);
                    break;
                }
            }
        }
        #endregion
        #region Capturing
        private void ClearCapturing()
        {
            for (int i = 0; i < basesCapturing.Length; i++)
            {
                basesCapturing[i].Capturing = 0;
            }
            // Uses the teamBases field directly. It is already set because CapturingRoutine reads
            // TeamBases before the first clear.
            for (int i = 0; i < teamBases.Length; i++)
            {
                if (!capturing.ContainsKey(teamBases[i]))
                {
                    capturing.Add(teamBases[i], 0);
                    continue;
                }
                capturing[teamBases[i]] = 0;
            }
        }
        private void SendToInterface()
        {
            for (int i = 0; i < basesCapturing.Length; i++)
            {
                // Sends the remaining fraction of captureTime. With captureTime 100 and Capturing
                // 25, the event carries 0.75; a Capturing above captureTime gives a negative
                // value.
                Event(Message.CaptureBase, basesCapturing[i].ID, 1 - (float)basesCapturing[i].Capturing / (float)captureTime);
                basesCapturing[i].SaveSended();
            }
        }
        private int CalculateCapturing()
        {
            BaseChecker checker;
            for (int i = 0; i < Checkers.Count; i++)
            {
                checker = Checkers[i];
                checker.Update();
                if (checker.TeamBase == null)
				{
					continue;
				}
                capturing[checker.TeamBase] += checker.Timer;
                capturingInfo[checker.TeamBase.Team].Capturing += checker.Timer;
                // Example with captureTime 100: two checkers at the team 1 base with Timer 60 and
                // 50 bring that total to 110 after the second. The second checker's Team is
                // returned, and later checkers are not updated this frame.
                if (capturingInfo[checker.TeamBase.Team].Capturing > captureTime)
                {
                    return checker.Team;
                }
            }
            return -1;
        }
        #endregion
        #region RPC
        [PunRPC]
        public void ReceiveCaptured(int team)
        {
            Captured(team);
        }
        [PunRPC]
        public void ReceiveCapturing(int id, float capturing)
        {
            for (int i = 0; i < basesCapturing.Length; i++)
            {
                if (basesCapturing[i].ID == id)
                {
                    basesCapturing[i].Capturing = capturing;
                }
            }
            // BaseID equals the base's team number, so this tests whether the value belongs to the
            // local team's base.
            if(id == StaticContainer.GameManager.Team)
            {
                bool state = (capturing < 0.99f);
                if(alarmIsActive != state)
                {
                    // On a state change, the branch tests the previous alarmIsActive. When it is
                    // true, the looping sound starts (created once at full volume, then reused);
                    // otherwise the sound stops.
                    if(alarmIsActive)
                    {
                        if(alarmSource == null)
                        {
                            alarmSource = RENRELOR.StaticType.Sounds.Instance<ISounds>().Play(alarmSound, true);
                            alarmSource.loop = true;
                            alarmSource.volume = 1f;
                        }
                        else
                        {
                            alarmSource.Play();
                        }
                    }
                    else
                    {
                        if (alarmSource != null)
                        {
                            alarmSource.Stop();
                        }
                    }
                }
                alarmIsActive = state;
            }
            // Every received value re-sends progress for all bases to this client's subscribers.
            SendToInterface();
        }
        #endregion
    }
}
