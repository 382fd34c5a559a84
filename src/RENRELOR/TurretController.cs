/*
 * Turns a turret about its up axis and a cannon about its right axis toward a stored target point.
 * Init() fills any unset transform references by searching fixed child paths, and Init(Settings)
 * supplies the speed that TurretSpeed and TurretRotation read, so it must run before them. Callers
 * pass the aim point through SetTargetPoint and then call TurretRotation and CannonRotation with a
 * delta time. Those two methods add to private euler fields and write them to the transforms. The
 * SetTurretAngle and SetCannonAngle overloads write the transforms directly and leave those fields
 * unchanged.
 */
namespace RENRELOR
{
    using UnityEngine;

    public class TurretController : MonoBehaviour, ITurretController
    {
        #region inspector -----------------------------------------------------

        [SerializeField] private Transform shotPoint;
        [SerializeField] private Transform turret;
        [SerializeField] private Transform cannon;
        [SerializeField] private Transform cannonEnd;
        [SerializeField] private Collider turretCollider;
        #endregion

        #region properties ----------------------------------------------------
        public Collider TurretCollider
        {
            get
            {
                return turretCollider;
            }
        }

        
        public Settings Settings
        {
            get
            {
                return settings;
            }
        }

        public float TurretSpeed
        {
            get
            {
                return this.Settings[Setting.TurretSpeed].Current;
            }
        }

        #region Movement
        
		/// <summary>
		/// Reads the signed angle from the cannon's forward to the shot-point-to-target direction
		/// about Cannon.right and stores the raw value in angleXDelta, which CannonRotation reads
		/// afterwards. The result is clamped to [-1, 1], so a raw 25 returns 1.
		/// </summary>
		protected virtual float CannonAxisControl
		{
			get
			{
				float axisControl = 0;
				angleXDelta = Cannon.forward.AngleSigned(AimingDirection(ShotPoint.position), Cannon.right);
				axisControl = Mathf.Clamp(angleXDelta, -1, 1);
				return axisControl;
			}
		}

		/// <summary>
		/// Does the same for yaw about Turret.up, measured from the turret position, and stores the
		/// raw angle in angleYDelta for TurretRotation.
		/// </summary>
		protected virtual float TurretAxisControl
		{
			get
			{
				float axisControl = 0;
				angleYDelta = Turret.forward.AngleSigned(AimingDirection(Turret.position), Turret.up);
				axisControl = Mathf.Clamp(angleYDelta, -1, 1);
				return axisControl;
			}
		}
#endregion
        #endregion

        #region member --------------------------------------------------------

		// for move
        bool isTurretIdleFrameBefore = false;
        float lastTurretLocalRotationY = 0f;
        private float angleYDelta;
		private float angleXDelta;
        /// <summary>
        /// CannonRotation clamps pitch between the Min and Max of this value.
        /// </summary>
        [SerializeField] private Clamper verticalAngles = new Clamper(-60f, 0f, 15f);
        [SerializeField] private float turretRotationSpeedQualifier = 0.7f;
        [SerializeField] private float cannonRotationSpeedQualifier = 0.5f;
        [SerializeField] private float cannonSpeed = 50f;
        /// <summary>
        /// Holds the accumulated yaw, starting at zero. TurretRotation writes the whole vector to
        /// the turret, which replaces whatever rotation the turret started with.
        /// </summary>
        private Vector3 turretLocalEulerAngles = Vector3.zero;
		private Vector3 cannonLocalEulerAngles = Vector3.zero;

        private Vector3 targetPoint;
        private Settings settings;
        #endregion

        #region methods -------------------------------------------------------

        public void Init(Settings settings )
        {
            this.settings = settings;

        }

        public Transform Cannon
        {
            get
            {
                return this.cannon;
            }
        }

        public Transform CannonEnd
        {
            get
            {
                return this.cannonEnd;
            }
        }

        public virtual Transform Turret
        {
            get
            {
                return this.turret;
            }

            set
            {
                turret = value;
            }
        }

        public virtual Transform ShotPoint
        {
            get
            {
                return this.shotPoint;
            }

            set
            {
                this.shotPoint = value;
            }
        }
		public void ResetTurret()
		{
			if (Turret == null) return;
			Turret.localRotation = Quaternion.identity;
		}
	
        public void SetTurretAngle(float correctTurretAngle)
        {
            if (Turret == null) return;
			Turret.localEulerAngles = new Vector3(0,correctTurretAngle, 0);
        }
        public void SetCannonAngle(float correctCannonAngle)
        {
            if (Cannon == null) return;
            Cannon.localEulerAngles = new Vector3(correctCannonAngle, 0, 0);
        }
		public void SetTurretAngle(float deltaTime, float correctTurretAngle)
		{
			if (Turret == null) return;
			// Moves at most TurretSpeed * qualifier * deltaTime degrees along the shorter way
			// around 360. With speed 100, qualifier 0.7 and deltaTime 0.02, the step is 1.4
			// degrees.
			Turret.localEulerAngles = new Vector3(0, Mathf.MoveTowardsAngle(Turret.localEulerAngles.y, correctTurretAngle, this.TurretSpeed*turretRotationSpeedQualifier* deltaTime), 0);
		}
		public void SetCannonAngle(float deltaTime, float correctCannonAngle)
		{
			if (Cannon == null) return;
			// The cannon also uses TurretSpeed here, scaled by its own qualifier of 0.5, and not
			// cannonSpeed.
			Cannon.localEulerAngles = new Vector3(Mathf.MoveTowardsAngle(Cannon.localEulerAngles.x, correctCannonAngle, this.TurretSpeed * cannonRotationSpeedQualifier * deltaTime), 0, 0);
		}

        public void SetTargetPoint(Vector3 targetPoint)
        {
            this.targetPoint = targetPoint;
        }
        
        private Vector3 AimingDirection(Vector3 position)
        {
			// Left unnormalized because only its direction matters to the angle calculation.
			return targetPoint - position;
        }

        public void Init()
        {
            if (shotPoint == null)
            {
                // Tries the turret-level path first, then the path under the cannon.
                shotPoint = transform.Find("Body/Turret/ShotPoint");

                if (shotPoint == null)
                {
                    shotPoint = transform.Find("Body/Turret/Cannon/ShotPoint");
                }
            }

            if (turret == null)
            {
                turret = transform.Find("Body/Turret") ?? transform.Find("Turret");
            }
            if (turretCollider == null && turret != null)
            {
				// Runs after the turret lookup so a turret found by path can supply the collider.
				// Only a MeshCollider is picked up.
				turretCollider = turret.GetComponentInChildren<MeshCollider>();
			}

            if (cannon == null)
            {
                cannon = transform.Find("Body/Turret/Cannon") ?? transform.Find("Cannon");
            }

            if (cannonEnd == null)
            {
                cannonEnd = transform.Find("Body/Turret/CannonEnd");
            }

            // Reparenting happens only in play mode, so the shot point and cannon end follow the
            // cannon's pitch without changing the edited hierarchy.
            if (Application.isPlaying && Cannon != null)
            {
                if(ShotPoint != null) ShotPoint.SetParent(Cannon);

                if(CannonEnd != null)  CannonEnd.SetParent(Cannon);
            }
        }

        public void SetVerticalAngles(Clamper verticalAngles)
		{
			this.verticalAngles = verticalAngles;
		}

        public virtual void TurretRotation(float deltaTime)
        {
		      if(Turret == null )
                return ;

            float rotTurretY  = 0;
            float  currentTurretY  = turretLocalEulerAngles.y;
            var isTurretIdleFrame = HelpTools.Approximately(lastTurretLocalRotationY, currentTurretY);
            isTurretIdleFrameBefore = isTurretIdleFrame;
            lastTurretLocalRotationY = turretLocalEulerAngles.y;

            // Must be read before angleYDelta is used below, because reading it refreshes that
            // field.
            float axisControl = TurretAxisControl;
            if (!HelpTools.Approximately(axisControl, 0f, 0.000001f))
            {
                rotTurretY = axisControl;
            }
            // Returns without writing when the target lies within 0.000001 of straight ahead.
            if (HelpTools.Approximately(rotTurretY, 0f, 0.000001f))
            {
                return;
            }
            float angleToTarget = Mathf.Abs(angleYDelta);
			
            // The step is the smaller of the remaining angle and the maximum turn allowed this
            // frame.
            float deltaAngles = Mathf.Min(angleToTarget, settings[Setting.TurretSpeed].Current * turretRotationSpeedQualifier * deltaTime);

			float yRotationNormalized = axisControl;
            // At 1 degree or more off target, the step is limited. For example, 30 degrees with
            // speed 100, qualifier 0.7 and deltaTime 0.02 adds 1.4. Below 1 degree, the clamped
            // control equals the raw angle, so a gap of 0.4 closes in one call.
            if( Mathf.Abs(yRotationNormalized) >= 1.0f )
			    yRotationNormalized = Mathf.Clamp(rotTurretY * deltaAngles, -deltaAngles, deltaAngles);
            turretLocalEulerAngles.y += yRotationNormalized;

            
            Turret.localEulerAngles = turretLocalEulerAngles;
        }

        public virtual void CannonRotation(float deltaTime)
        {
            if (Cannon == null)
                return;

			float axisControl = CannonAxisControl;
			if(Mathf.Abs(axisControl) >= 1.0f ){
				// Uses cannonSpeed and not the settings value, and caps the step at the remaining
				// angle. An axis of -1 with speed 50 and deltaTime 0.02 gives -1.
				axisControl = Mathf.Clamp(axisControl * cannonSpeed * deltaTime , -Mathf.Abs(angleXDelta), Mathf.Abs(angleXDelta));
			}
			cannonLocalEulerAngles.x += axisControl;
			// Maps angles above 180 into the negative range so the comparisons against a negative
			// minimum such as -60 work.
			if (cannonLocalEulerAngles.x > 180)
				cannonLocalEulerAngles.x -= 360;
			// Clamps the pitch into the vertical range before writing it to the cannon.
			if (cannonLocalEulerAngles.x > verticalAngles.Max)
				cannonLocalEulerAngles.x = verticalAngles.Max;
			if (cannonLocalEulerAngles.x < verticalAngles.Min)
				cannonLocalEulerAngles.x = verticalAngles.Min;
			Cannon.localEulerAngles = cannonLocalEulerAngles;
        }

        #endregion
    }
}
