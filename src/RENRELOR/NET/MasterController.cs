/*
 * Coordinates the pre-battle room over Photon. It keeps a Stage shared through an RPC and room
 * custom properties, counts a lobby timer on the master client, and closes the room to start the
 * battle once enough players are in or the timer runs out. Starting the battle enables player
 * controls by broadcasting to its subscribers (UI, buffs, input) and requests the waiting window.
 * It also builds the local player's TankData when a unit is chosen, from a UnitBattleSelected
 * message or a direct Choose call, and hands it to GameManager to spawn the vehicle.
 */
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace RENRELOR.NET
{
    public class MasterController : Photon.MonoBehaviour, IMaster
    {
        /// <summary>
        /// Player count at which CheckOnStart closes the room without waiting for the timer.
        /// </summary>
        [SerializeField]
        private int countPlayersForStart = 2;
        /// <summary>
        /// Lobby seconds before BattleTimer closes the room; also the base of TimeToClose.
        /// </summary>
        [SerializeField]
        private int timeToCloseRoom = 60;
        [SerializeField]
        private bool isRespawn = false;
        /// <summary>
        /// Accumulates elapsed lobby seconds on the master client and is streamed to the others in
        /// OnPhotonSerializeView.
        /// </summary>
        [SerializeField]
        private Clamper timer = new Clamper();
        [SerializeField]
        private bool activateControlsBeforeStart = false;
        [SerializeField]
        private bool debug = false;

        private Stage stage;
        private int players;
        /// <summary>
        /// Players registered through GetTeamMembers; the list is created on the first call.
        /// </summary>
        private List<TankData> datas;

        // Returns length 2 array with players count in this teams: 0 - friend team, 1 - enemy team
        public int[] GetTeamMembers(TankData newPlayer)
        {
            if (datas == null)
            {
                datas = new List<TankData>();
            }

            // Counts use the stored players before the new one is added, and any team other than 0
            // counts toward index 1.
            int[] teamsCount = new int[2];
            for (int i = 0; i < datas.Count; i++)
            {
                if (datas[i].Team == 0)
                {
                    teamsCount[0]++;
                }

                else
                {
                    teamsCount[1]++;
                }
            }

            if (newPlayer != null)
            {
                // Ties go to team 0: counts [1,1] assign 0 and [2,1] assign 1, and the returned
                // array stays [2,1] without the newcomer. A null player only reports counts.
                newPlayer.teamId = teamsCount[0] <= teamsCount[1] ? 0 : 1;
                datas.Add(newPlayer);
            }

            return teamsCount;
        }

        public Stage Stage
        {
            get
            {
                return stage;
            }

            set
            {
                stage = value;
                // Every assignment, including those from Start and SetStageNet, is written to the
                // error log.
                Debug.LogErrorFormat("Set battle stage: {0}", stage.ToString());
            }
        }

        #region ISubscriber implementation
        public string Description
        {
            get
            {
                return "[MasterController]" + name;
            }

            set
            {
                name = value;
            }
        }

        private List<ISubscriber> subscribers;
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

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber) == true)
            {
                return;
            }
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Same broadcast pattern as GameController; the subscribers added in Start are UI,
        /// BuffDispatcher and Input.
        /// </summary>
        public void Event(Message message, params object[] _parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, _parameters);
            }
        }
        #endregion

        #region IStatic implementation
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
                return StaticType.Master;
            }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, (IStatic)this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }
        #endregion

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                // A unit chosen in the UI takes the same path as the direct Choose call from
                // GameController's automatic pick.
                case Message.UnitBattleSelected:
                    Choose(parameters.Get<int>(0));
                    break;
            }
        }

        public void Choose(int id)
        {
            IUnitBattle unitBattle = StaticContainer.MainData.GetUnitBattle(id);

            SocialPlatform socialPlatform = SocialSettings.Platform;
            string socialId = StaticContainer.SocialSettings.GetSocialService().Uid();
            // Marks the local Photon player with a custom property before the vehicle is created.
            PhotonNetwork.player.SetCustomProperties(new Hashtable { { "ex", true } });
            StaticContainer.GameManager.SetMainVehicle(unitBattle);

            // The vehicle gets unitBattle.Settings.Clone() rather than the unit's own settings
            // object. The team comes from GameManager.Team, which GameController waits on before
            // offering selection. With no clan, the clan name is an empty string.
            TankData tankData = new TankData(
                 name: ProfileInfo.PlayerName,
                 level: StaticContainer.Profile.LevelCalculator.Level,
                 countryCode: ProfileInfo.CountryCode,
                 newbie: ProfileInfo.IsNewbie,
                 socialType: socialPlatform,
                 socialId: socialId,
                 settings: unitBattle.Settings.Clone(),
                 camouflageId: unitBattle.Upgrades.CamouflageId,
                 decalId: unitBattle.Upgrades.DecalId,
                 teamId: StaticContainer.GameManager.Team,
                 hideFlag: ProfileInfo.isHideMyFlag,
                 playerId: (int)ProfileInfo.playerId,
                 isPlayerVip: ProfileInfo.IsPlayerVip,
                 clanName: ProfileInfo.Clan == null ? string.Empty : ProfileInfo.Clan.Name,
                 unitTank: unitBattle
                 );

            // Team mirrors the team written into the TankData.
            this.Team = tankData.teamId;

            StaticContainer.GameManager.CreateVehicle(tankData, id, true);    
        }
        private void Awake()
        {
            SaveInstance();
        }

        // Отправка событий с помощью Eventa
        private void Start()
        {
            // Registers the GameObject for Photon's mono-message callbacks such as
            // OnPhotonPlayerConnected; OnDestroy removes it from SendMonoMessageTargets again.
            ExtensionMethods.AddPhotonTarget(this.gameObject);

            AddSubscriber(StaticContainer.UI);
            AddSubscriber(StaticContainer.BuffDispatcher);
            AddSubscriber(StaticContainer.Input);

            StaticContainer.UI.AddSubscriber(this);

            // Controls start disabled and are only enabled when SetStageNet receives Stage.Battle.
            EnableControls(false);
            if (!PhotonNetwork.isMasterClient)
            {
                // Non-master clients adopt the master's stage from room properties; the cast needs
                // the master to have stored "Stage" first.
                Stage = (Stage)(int)PhotonNetwork.room.CustomProperties["Stage"];
            }
            else
            {
                // The master writes its current stage so clients that join later can read it in
                // their Start.
                PhotonNetwork.room.SetCustomProperties(new Hashtable { { "Stage", (int)Stage } });
            }

            CheckOnStart();
        }

        public void SetStage(Stage stage)
        {
            // Sent to all clients, this one included, and each applies the stage in SetStageNet.
            photonView.RPC("SetStageNet", PhotonTargets.All, (int)stage);
        }

        // Отправка событий по RPC
        [PunRPC]
        public void SetStageNet(int stage)
        {
            Stage = (Stage)stage;
            switch (Stage)
            {
                case Stage.OpenRoom:
                    break;

                // The battle stage enables controls and requests the waiting-for-players window.
                case Stage.Battle:
                    EnableControls(true);
                    Event(Message.LayoutRequest, PSYWindow.WaitingForPlayers, 0, false, "UI_WaitingForPlayers");
                    break;
            }

            // Only the master updates the room property, keeping it in step for clients that join
            // later.
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.room.SetCustomProperties(new Hashtable { { "Stage", (int)Stage } });
            }
        }

        private void EnableControls(bool value)
        {
            Debug.LogErrorFormat("EnableControls: {0}!", value);
            Event(Message.EnableAxis, Axis.Horizontal, value);
            Event(Message.EnableAxis, Axis.Vertical, value);
            Event(Message.EnableButton, ButtonKey.Fire1, value);
            Event(Message.EnableButton, ButtonKey.CruiseControl, value);
        }

        private void OnDestroy()
        {
            DeleteInstance();

            PhotonNetwork.SendMonoMessageTargets.Remove(this.gameObject);

            StaticContainer.UI.RemoveSubscriber(this);

            // The master closes the room when this controller is destroyed and no players remain
            // in it.
            if (PhotonNetwork.isMasterClient && PhotonNetwork.room != null && PhotonNetwork.room.PlayerCount == 0)
            {
                PhotonNetwork.room.IsOpen = false;
            }
        }

        public int TimeToClose // время для инфо до начала объявленного боя
        {
            get
            {
                // Remaining seconds, with the timer truncated: 60 - 12.7 gives 60 - 12 = 48. The
                // result goes negative once the timer passes timeToCloseRoom.
                return timeToCloseRoom - (int)timer.Current;
            }
        }

        public Clamper Timer
        {
            get
            {
                return timer;
            }

            set
            {
                timer = value;
            }
        }

        /// <summary>
        /// Always true; assignments are ignored.
        /// </summary>
        public bool TeamDamage
        {
            get
            {
                return true;
            }

            set
            {
            }
        }

        public bool Respawn
        {
            get
            {
                return isRespawn;
            }

            set
            {
                isRespawn = value;
            }
        }

        public int Team { get; set; }

        // Управление временем на раунд
        private void Update()
        {
            BattleTimer();

            // With debug on, every room custom property is shown on screen, keyed RP0, RP1 and so
            // on.
            if(debug == true)
            {
                Hashtable roomProps = PhotonNetwork.room.CustomProperties;
                int i = 0;
                foreach (DictionaryEntry item in roomProps)
                {
                    PSYGUI.Debug("RP" + i, string.Format("{0}: {1};", item.Key, item.Value));
                    i++;
                }
            }
        }

        private void BattleTimer()
        {
            // Only the master advances the timer; other clients get its value through
            // OnPhotonSerializeView.
            if (!PhotonNetwork.isMasterClient)
            {
                return;
            }
                        
            if (Stage == Stage.None)
            {
                return;
            }

            timer.Current += Time.deltaTime;

            // This fires on every frame past the limit; CloseRoom returns early once Stage is
            // Battle.
            if (timer.Current > timeToCloseRoom)
            {
                CloseRoom();
            }
        }

        private void CloseRoom()
        {
            if (!PhotonNetwork.isMasterClient)
            {
                return;
            }

            // Once Stage is Battle, further calls from the timer or new connections do nothing.
            if(Stage == Stage.Battle)
            {
                return;
            }

            Debug.LogErrorFormat("Close Room! Players: {0}.", PhotonNetwork.room.PlayerCount);            

            // Starting the battle and closing the room happen together. The closed room is also
            // what lets GameController.CheckOnDefeat start deciding results.
            SetStage(Stage.Battle);
            
            PhotonNetwork.room.IsOpen = false;
            PhotonNetwork.room.IsVisible = false;
        }

        // Синхронизация времени окончания сбора игроков
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            // The writer sends the elapsed time, and readers overwrite their local timer so
            // TimeToClose matches across clients.
            if (stream.isWriting)
            {
                stream.SendNext(timer.Current);
            }
            else
            {
                timer.Current = (float)stream.ReceiveNext();
            }
        }

        void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
            CheckOnStart();
        }

        void OnPhotonPlayerDisconnected(PhotonPlayer newPlayer)
        {
            // Looks up the leaving player by Photon ID; an unknown player produces no Disconnected
            // message.
            IUIPlayer disconnectedPlayer = StaticContainer.Get<IPlayerListController>(StaticType.PlayerListController).GetPlayer((int)newPlayer.ID);
            if (disconnectedPlayer != null)
            {
                Event(Message.Disconnected, disconnectedPlayer.Name, disconnectedPlayer.Team, disconnectedPlayer.ID);
            }
        }

        private void CheckOnStart()
        {
            // проверка запуска игры, проверить количество игроков в комнате чтобы закрыть ожидание
            players = PhotonNetwork.room.PlayerCount;
            // Runs at Start and on each connection, so reaching countPlayersForStart closes the
            // room early; otherwise the timer does. CloseRoom ignores the call on non-master
            // clients.
            if (players >= countPlayersForStart)
            {
                CloseRoom();
            }
        }
    }
}
