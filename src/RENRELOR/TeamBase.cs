/*
 * Marks one team's base in the scene and reports its team, position and name to map and capture
 * indicators. Whenever a battle unit is created, it asks the UI to show the base on the battle
 * minimap and capture-bases windows. Its team number also serves as its base ID, which
 * TeamBaseDispatcher uses to match capture values to bases.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RENRELOR
{
    public class TeamBase : MonoBehaviour, IBaseIndicator, ISubscriber
    {
        #region IBaseIndicator
        #region Fields
        [SerializeField]
        private int team;
        #endregion
        #region Properties
        public int Team
        {
            get
            {
                return team;
            }
            set
            {
                team = value;
            }
        }
        public bool IsMine
        {
            get
            {
                // Compares with the local team read from GameManager on each call.
                return (team == StaticContainer.GameManager.Team);
            }
        }
        public int BaseID
		{
			get { return team; }
		}
        public float BalanceCapturing
		{
			get { return 0; }
		}
        public string NameBase
        {
            get
            {
                // Team 0 is "A" and any other team is "B".
                return team == 0 ? "A" : "B";
            }
        }
        public bool IsHidden
        {
            get
            {
                return false;
            }
        }
        public Vector3 Position
        {
            get
            {
                return transform.position;
            }
        }
        public TypeMapIndicator CurrentTypeMapIndicator
		{
			get
			{
				return TypeMapIndicator.Base;
			}
		}
        #endregion
        #endregion
        #region ISubscriber
        public string Description
        {
            get
            {
                return "[ARGUEStatic] " + name;
            }
            set { name = value; }
        }

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.UnitBattleCreated:
                    // The request is sent on every UnitBattleCreated the GameManager raises, not
                    // only the first.
                    StaticType.UI.Instance().Reaction(Message.AddToInterfaceWindows,
                        this, new List<PSYWindow>() { PSYWindow.BattleMiniMap , PSYWindow.BattleCaptureBases });
                    break;
            }
        }
        #endregion
        #region UNITY_Methods
        void Start()
        {
            StaticType.GameManager.AddSubscriber(this);
        }

        void OnDestroy()
        {
            StaticType.GameManager.RemoveSubscriber(this);
        }

        void OnDrawGizmos()
        {
            // Team 1 is drawn cyan and any other team red. The sphere radius is fixed at 20 and
            // does not read the dispatcher's baseRadius.
            Gizmos.color = (team == 1) ? Color.cyan : Color.red;
            Gizmos.DrawCube(transform.position + Vector3.up * 2f, new Vector3(0.5f, 4f, 0.5f));
            Gizmos.DrawWireSphere(transform.position, 20f);
        }
        #endregion
    }
}
