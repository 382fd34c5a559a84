/*
 * Chooses the unit's current target and keeps marking and notifications consistent. For the local
 * player on desktop, or with camera vertical control, the camera's raycast hit from
 * CameraChangedPoint is turned into a target through the colliders container. On mobile, or for
 * units the player does not own, Aiming scans enemy units inside an angle. It orders the
 * candidates, then raycasts toward fixed offset points on each one to test line of sight. Both
 * paths end in SetNewAimPointInfo, which unmarks the old target, marks and announces the new one,
 * and raises SetAimed for the owning unit. Init must run first, because Unit and ShotPoint come
 * from it.
 */
namespace RENRELOR
{
    using UnityEngine;
    using System.Collections.Generic;

    public class AimingBehaviour : MonoBehaviour, IAimingBehaviour, ISubscriber
    {
        protected IUnitBehaviour Unit { get; set; }
        protected bool gunsightOnScreen;
        protected AimPointInfo aimPointInfo;
        /// <summary>
        /// Only the x component is read. It is the largest angle, in degrees, allowed between the
        /// shot direction and a target.
        /// </summary>
        [SerializeField] private Vector3 aimCapture = new Vector3(20, 5, 0);
        private ICollidersContainer collidersContainer;

        protected int currentTargetId = -1;
        private Coroutine aimingRoutine;

        public bool IsMine { get { return Unit.IsMine; } }
        public int Team { get { return Unit.Team; } }
        public virtual float MaxAimDistance { get { return 1500; } }
        public virtual Transform Turret
        {
            get
            {
                return Unit.TurretController.Turret;
            }
        }
        public int EnemyLayerMask
        {
            get
            {
                return Unit.EnemyLayerMask;
            }
        }
        public virtual Transform ShotPoint { get; set; }
        protected virtual RaycastHit HitFromCamera { get; set; }
        public AimPointInfo AimPoint
        {
            get
            {
                return aimPointInfo;
            }
            set
            {
                aimPointInfo = value;
            }
        }

        public string Description
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Target-local probe points, tested in order for a clear line of sight: centre at height
        /// 1, ±2 on the sides, and ±3 front and back. The first two entries are identical.
        /// </summary>
        Vector3[] checkingVectors = new Vector3[]
        {
            new Vector3(0, 1, 0),
            new Vector3(0, 1, 0),
            new Vector3(2, 1, 0),
            new Vector3(-2, 1, 0),
            new Vector3(0, 1, 3),
            new Vector3(0, 1, -3),
        };
        List<IUnitBehaviour> checkingTargets = new List<IUnitBehaviour>();

        /// <summary>
        /// Death clears the target by passing an empty AimPointInfo. CameraChangedPoint stores the
        /// camera hit, which the mobile path also uses as its fallback point.
        /// </summary>
        public void Reaction(Message message, params System.Object[] parameters)
        {
            if (message == Message.Death)
            {
                SetNewAimPointInfo(new AimPointInfo());
            }
            else if (message == Message.CameraChangedPoint)
            {
                HitFromCamera = parameters.Get<RaycastHit>(0);

                // The camera hit aims directly on non-mobile input, or on mobile when camera
                // vertical control is enabled.
                if (!StaticType.Input.Instance<IInput>().IsMobile || StaticType.Options.Instance<IOptions>().CameraVerticalControl)
                    AimingStandalone(HitFromCamera);
            }
        }
        
        /// <summary>
        /// Stores the unit and takes the shot point from its turret controller; the other members
        /// depend on these.
        /// </summary>
        public void Init(IUnitBehaviour unit)
        {
            Unit = unit;
            ShotPoint = unit.TurretController.ShotPoint;
        }

        private void AimingMobile()
        {
            AimPointInfo info = AimPoint;

            // The current target is kept, and no scan is done, while it stays available, within
            // the angle and visible from at least one probe point.
            if (CheckTarget(info.Target))
                return;

            Vector3 shootDirection = ShotPoint == null ? Turret.forward : ShotPoint.forward;
            checkingTargets.Clear();

            float minAngle = Mathf.Infinity;
            float minDist = Mathf.Infinity;
            foreach (VehicleController vc in StaticType.BattleController.Instance<IBattleController>().Units.Values)
            {
                if (vc == null || vc.Data == null)
                    continue;
                if (!vc.IsAvailable)
                    continue;
                if (vc.Team == Team)
                    continue;
                float angle = Vector3.Angle(ShotPoint.forward, vc.Transform.position - ShotPoint.position);
                if (angle > aimCapture.x)
                    continue;
                float dist = Vector3.Distance(ShotPoint.position, vc.Transform.position);
                // A candidate nearer than every earlier one goes to the front. Otherwise, one with
                // a smaller angle than the recorded minimum goes to the front, and the rest are
                // appended. Only the second branch records the angle. Example: A (100 m, 10°) goes
                // to the front; B (150 m, 5°) goes to the front; C (200 m, 8°) is appended. The
                // order is B, A, C.
                if (dist < minDist)
                {
                    checkingTargets.Insert(0, vc);
                    minDist = dist;
                }
                else if (angle < minAngle)
                {
                    checkingTargets.Insert(0, vc);
                    minAngle = angle;
                }
                else
                    checkingTargets.Add(vc);
            }

            info = new AimPointInfo();
            // With no enemy in the sector, the aim point becomes the camera hit and there is no
            // target.
            if (checkingTargets.Count == 0)
            {
                info.Point = HitFromCamera.point;
                SetNewAimPointInfo(info);
                return;
            }

            // The first candidate in list order with a clear probe wins, and a local TargetAimed
            // event reports the pair of player ids.
            for (int i = 0; i < checkingTargets.Count; i++)
            {
                IUnitBehaviour ib = checkingTargets[i];
                info = CheckTarget(ib, info);
                if (info.Target != null)
                {
                    Dispatcher.Send(EventId.TargetAimed, new EventInfo_IIB(Unit.Data.playerId, info.Target.Data.playerId, true),
                        Dispatcher.EventTargetType.Local);
                    break;
                }
            }

            SetNewAimPointInfo(info);
        }

        /// <summary>
        /// A ray is cast to each probe up to the probe's distance against the obstacle mask; a ray
        /// that hits nothing means the target is visible. The first probe is always tested, but a
        /// later probe more than 300 units away ends the check with false.
        /// </summary>
        private bool CheckTarget(IUnitBehaviour checkingTarget)
        {
            if (checkingTarget == null)
                return false;
            if (!checkingTarget.IsAvailable)
                return false;
            float angle = Vector3.Angle(ShotPoint.forward, checkingTarget.Transform.position - ShotPoint.position);
            if (angle > aimCapture.x)
                return false;

            for (int i = 0; i < checkingVectors.Length; i++)
            {
                Vector3 checkPos = checkingTarget.Transform.TransformPoint(checkingVectors[i]);
                float distNew = Vector3.Distance(ShotPoint.position, checkPos);
                // With i > 0, only the first probe can count beyond 300 units.
                if (distNew > 300 && i > 0)
                    return false;
                RaycastHit hit;
                if (!Physics.Raycast(ShotPoint.position, checkPos - ShotPoint.position, out hit, distNew, Unit.CheckObstacleMask))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Проверка доступности цели и нахождения её в секторе наведения
        /// </summary>
        /// <param name="checkingTarget"> проверяемый юнит </param>
        /// <param name="info"> прошлая цель </param>
        /// <returns> новая цель </returns>
        private AimPointInfo CheckTarget(IUnitBehaviour checkingTarget, AimPointInfo info)
        {
            // A null target, or one without data, returns the previous info unchanged. The caller
            // passes an empty info, so such a candidate yields no target.
            if (checkingTarget == null)
                return info;
            if (checkingTarget.Data == null)
                return info;

            // Unlike the bool overload, this version skips the availability and angle checks,
            // because AimingMobile has already filtered for them.
            for (int i = 0; i < checkingVectors.Length; i++)
            {
                Vector3 checkPos = checkingTarget.Transform.TransformPoint(checkingVectors[i]);
                float distNew = Vector3.Distance(ShotPoint.position, checkPos);
                if (distNew > 300 && i > 0)
                    break;
                RaycastHit hit;
                if (!Physics.Raycast(ShotPoint.position, checkPos - ShotPoint.position, out hit, distNew, Unit.CheckObstacleMask))
                {
                    info = new AimPointInfo(hit.point, hit, checkingTarget);
                    info.LocalPoint = checkingVectors[i];
                    break;
                }
            }

            return info;
        }

        /// <summary>
        /// The colliders container is looked up once and cached for later calls.
        /// </summary>
        private AimPointInfo GetAimPointFromHit(RaycastHit hit)
        {
            if (collidersContainer == null)
                collidersContainer = StaticType.CollidersContainer.Instance<ICollidersContainer>();

            ICollider target = collidersContainer.GetCollider(hit.collider);
            AimPointInfo info = new AimPointInfo();
            // A hit on no registered collider, or on one from the unit's own team, keeps only the
            // world point with no target.
            if (target == null || target.Team == Unit.Team)
                info.Point = hit.point;
            else
            {
                info = new AimPointInfo(hit.point, hit, target);
                // LocalPoint is stored in the target's local space, so it follows the target as
                // the target moves.
                info.LocalPoint = target.Transform.InverseTransformPoint(hit.point);
            }
            return info;
        }

        private void AimingStandalone(RaycastHit hit)
        {
            var info = GetAimPointFromHit(hit);
            SetNewAimPointInfo(info);
        }

        /// <summary>
        /// The local player with camera vertical control is aimed only through CameraChangedPoint.
        /// On desktop, the local player is handled there as well, so this call does nothing for
        /// them.
        /// </summary>
        public virtual void Aiming()
        {
            if (IsMine && StaticType.Options.Instance<IOptions>().CameraVerticalControl)
                return;
            if (StaticType.Input.Instance<IInput>().IsMobile || !IsMine)
                AimingMobile();
        }
        
        /// <summary>
        /// Изменение информации о текущей цели
        /// </summary>
        /// <param name="pointInfo"> информация о цели </param>
        public void SetNewAimPointInfo(AimPointInfo pointInfo)
        {
            // The info is replaced only when the target changes. A new point with the same target,
            // including no target on both sides, leaves the stored point unchanged.
            if (AimPoint.Target == pointInfo.Target)
                return;

            // убираем отметку цели в прошлой цели
            if (AimPoint.Target != null && !Unit.IsBot)
                AimPoint.Target.SetMarkedStatus(false, IsMine);

            // The new info is stored before marking, because the calls below read AimPoint.Target.
            AimPoint = pointInfo;

            if (AimPoint.Target != null)
            {
                StaticType.TeamManager.Instance<ITeamManager>().UnitAimed(AimPoint.Target, IsMine);
                StaticType.UnitClassIndicators.Instance<IUnitClassIndicators>().UnitAimed(AimPoint.Target);

                // Bots register the aim with the team manager and class indicators, but they never
                // set a marked status.
                if (!Unit.IsBot)
                {
                    AimPoint.Target.SetMarkedStatus(true, IsMine);

                    if (IsMine)
                        Unit.Event(Message.SetAimed, AimPoint.Target);
                }                    
            }
            else if (IsMine)
                Unit.Event(Message.SetAimed);
        }
        
        /// <summary>
        /// Функция обработающая потерю цели (вне зависимости от причины)
        /// </summary>
        public virtual void ResetGunsight()
        {
            // Only acts while gunsightOnScreen is true, and clears that flag, so repeated calls
            // send at most one event.
            if (!gunsightOnScreen)
                return;
            gunsightOnScreen = false;

            // With no target, the TargetAimed event carries id 0 as the target.
            int targetId = 0;
            if(AimPoint.Target != null)
            {
                if (IsMine)
                    Unit.Event(Message.SetAimed);

                AimPoint.Target.SetMarkedStatus(false, IsMine);
                targetId = AimPoint.Target.Data.playerId;
                AimPoint.SetTarget(null);
            }

            Dispatcher.Send(EventId.TargetAimed, new EventInfo_IIB(Unit.Data.playerId, targetId, false),
                Dispatcher.EventTargetType.Local);
        }
    }
}
