/*
 * A walking unit that fills the unit interface with fixed or empty values, except its hit point
 * system (with its settings) and aiming part, which Start takes from its own components, and is
 * steered by input messages. On Start it also gets the main camera service, makes itself the camera target and
 * subscribes to input. OnDestroy removes that subscription. Reaction stores the latest axis
 * values. Update passes them to the animator and, while the unit moves, turns it to the camera's
 * yaw. As a sender, it passes every Event to its own subscriber list in order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class UnitBehaviour : MonoBehaviour, IUnitBehaviour, ISender, ISubscriber
    {
        [SerializeField] private Animator animator;
        /// <summary>
        /// Start overwrites this with the camera service, so any value set in the inspector is
        /// replaced. Update depends on Start having run first.
        /// </summary>
        [SerializeField] private IMainCamera mainCamera; 
        /// <summary>
        /// Reaction writes the latest axis inputs here. Both start at zero, so the unit counts as
        /// stopped until input arrives.
        /// </summary>
        private float vertical;
        private float horizontal;
        private ISight sight;
        private List<ISubscriber> subscribers;

        public Bounds BodyMeshBounds { get; set; }
        public GameObject GameObject => gameObject;
        public IUnitIndicator Indicator => null;
        public IUnitBattle UnitBattle => null;
        public Transform CameraPoint => transform;
        public Vector3 CorrectVelocity { get; set; }
        public ITurretController TurretController { get; set; }
        public IAimingBehaviour AimingBehaviour { get; set; }
        public bool IsDetected { get; set; }
        public TankData Data => null;
        public PlayerStat Statistics => null;
        public List<Buff> ActiveBuffs
        {
            get
            {
                // The buff and block lists are not stored on this class. Each getter logs an error
                // and returns a fresh empty list, so changes made to the returned list are not
                // kept.
                Debug.LogError("Try get ActiveBuffs from UnitBehavior!", gameObject);
                return new List<Buff>();
            }
        }
        public List<Buff> ActiveDebuffs
        {
            get
            {
                Debug.LogError("Try get ActiveDebuffs from UnitBehavior!", gameObject);
                return new List<Buff>();
            }
        }
        public List<Setting> BlockedBuffs
        {
            get
            {
                Debug.LogError("Try get BlockedBuffs from UnitBehavior!", gameObject);
                return new List<Setting>();
            }
        }
        public List<Setting> BlockedDebuffs
        {
            get
            {
                Debug.LogError("Try get BlockedDebuffs from UnitBehavior!", gameObject);
                return new List<Setting>();
            }
        }

        public string Description
        {
            get { return "[Unit Behavior] " + name; }
            // The setter renames the GameObject, so afterwards the getter returns the prefix plus
            // the new name.
            set { name = value; }
        }
        public virtual Vector3 Velocity { get; set; }
        public bool IsMine => true;
        public int OwnerID => 0;
        public Settings Settings { get; set; }
        public List<ISubscriber> Subscribers
        {
            get
            {
                // The list is created on first access, so Add, Remove and Event work even if no
                // subscriber was ever added.
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }
        public void AddSubscriber(ISubscriber subscriber)
        {
            // Duplicates are ignored, so each subscriber receives each Event only once.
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
        public string Name => name;
        public int Team => 0;
        public bool IsAvailable => true;
        public int EnemyLayerMask => 0;
        public float MaxShootAngle => 0;
        public Transform Transform => transform;
        public IUnitWeapon Weapon => null;
        /// <summary>
        /// The ISight component is looked up once and cached. If the lookup returns null, it runs
        /// again on the next access.
        /// </summary>
        public ISight Aimer => sight ?? (sight = GetComponent<ISight>());
        public IHPSystem HPSystem { get; set; }
        public Consumables InstalledBattleConsumables { get; private set; }
        public bool IsBot => false;
        public int HitMask { get; set; }
        public LayerMask CheckObstacleMask { get; set; }
        public AimPointInfo AimPoint => new AimPointInfo();



        public void Reaction(Message message, params object[] parameters)
        {
            // Only axis messages are handled. Every other message is ignored.
            switch (message)
            {
                case Message.Axis:
                    Axis axis = parameters.Get<Axis>(0);  
                    switch(axis)
                    {
                        case Axis.Vertical:
                            vertical = parameters.Get<float>(0);
                            break;
                        case Axis.Horizontal:
                            horizontal = parameters.Get<float>(0);
                            break;
                    }
                    break;
            }
        }

        public virtual void SendMessageToFX(Message message, params object[] parameters)
        {

        }

        public void SetMarkedStatus(bool marked, bool byMe = false) { }
        public void InitComponents(bool force = false) { }        

        public void GiveDamage(int victimId, float damage, int consumableId)
        {
            Debug.LogError("Try GiveDamage UnitBehavior: " + Name);
        }

        private void Start() 
        {          
            mainCamera = StaticType.MainCamera.Instance<IMainCamera>();
            HPSystem = GetComponent<IHPSystem>();
            Settings = HPSystem.Settings;
            AimingBehaviour = GetComponent<IAimingBehaviour>();
            mainCamera.SetTarget(this);
            StaticType.Input.AddSubscriber(this);
        }

        private void OnDestroy()
        {
            StaticType.Input.RemoveSubscriber(this);
        }

        private void Update()
        {
            // The unit counts as stopped only when both axes are within ±0.1. For example,
            // vertical 0.05 with horizontal -0.08 is stopped, but horizontal 0.2 is moving.
            bool isStoped = Mathf.Abs(vertical) < 0.1f && Mathf.Abs(horizontal) < 0.1f;
            animator.SetBool("IsStopRU", isStoped);
            animator.SetBool("IsStopLU", isStoped);
            // Forward input takes priority: a positive vertical value drives the magnitude,
            // otherwise the horizontal value is used. For example, vertical -0.5 with horizontal
            // 0.3 gives 0.3.
            animator.SetFloat("InputMagnitude", vertical > 0 ? vertical : horizontal);
            float angle = Transform.forward.AngleSigned(mainCamera.Camera.transform.forward, Vector3.up);
            animator.SetFloat("Vertical", vertical);
            animator.SetFloat("Horizontal", horizontal);
            if (!isStoped)
            {
                // Only the camera's yaw is copied, with pitch and roll set to zero, so the unit
                // faces the camera's heading but stays upright. While stopped, it keeps its last
                // facing.
                Vector3 euleurAngles = mainCamera.Camera.transform.eulerAngles;
                euleurAngles.x = 0;
                euleurAngles.z = 0;
                Transform.rotation = Quaternion.Euler(euleurAngles);
            }
        }

        public int CalcDamage(int damage, Collider collider)
        {
            return damage;
        }

        public void ChangeHitPoints(int attackerID, int delta, Vector3 hitPoint, GunShellInfo.ShellType shellType, bool crit = false)
        {
            
        }
    }
}
