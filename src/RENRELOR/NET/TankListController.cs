/*
 * Relays unit events over Photon. UnitDestroyed is broadcast to every client, including the
 * sender, and each client then raises UnitBattleDestroyed to its own subscribers. UnitAimed tells
 * the other clients to mark the aimed player's unit through the team manager. The instance
 * registers in StaticContainer under the UnitClassIndicators slot, and the UI subscribes to it on
 * Start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR.NET 
{
	public class TankListController : Photon.MonoBehaviour, IUnitClassIndicators 
	{
        #region ISender & ISubscriber
        private System.Collections.Generic.List<ISubscriber> subscribers;
        #region Properties
        public string Description
        {
			get{ return "[TankListController]" + name; }
            set { name = value;  }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Incoming messages are ignored, because this object only sends.
        /// </summary>
        public void Reaction(Message message, params object[] parameters)
        {
        }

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
                return RENRELOR.StaticType.UnitClassIndicators;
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
        #region UNITY_Methods
        void Awake()
        {
            SaveInstance();
        }
        void Start()
        {
            AddSubscriber(RENRELOR.StaticType.UI.Instance());
        }
        void OnDestroy()
        {
            DeleteInstance();
        }
        #endregion
        #region IUnitClassIndicators
        public void UnitDestroyed(int playerID, int unitID)
        {
            // The RPC name must match UnitDestroyedNet. PhotonTargets.All makes the calling client
            // run it too.
            photonView.RPC("UnitDestroyedNet", PhotonTargets.All,
                new object[] { playerID, unitID });
        }

		public void UnitCreated(int playerID, int team, int unitID)
		{
            
        }

		public void UnitAimed(IUnitBehaviour unit)
		{
			// Sent to Others only, so the aiming client does not mark its own target through this
			// path.
			photonView.RPC("SetVisibleReceive", PhotonTargets.Others,  new object[] { unit.OwnerID });
		}
        #region RPC
        [PunRPC]
		public void SetVisibleReceive(int playerID)
		{
			var unit = StaticContainer.BattleController.GetUnitByPlayerID(playerID);
            // A player without a unit on this client is ignored.
            if(unit == null)
            {
                return;
            }
			StaticType.TeamManager.Instance<ITeamManager>().UnitAimed(unit, false);
		}

		[PunRPC]
        private void UnitDestroyedNet(int playerID, int unitID)
        {
            // An object[] passed to a params parameter is used as the array itself, so subscribers
            // read playerID at index 0 and unitID at index 1.
            this.Event(Message.UnitBattleDestroyed, new object[] { playerID, unitID });
        }
        #endregion
        #endregion
    }
}
