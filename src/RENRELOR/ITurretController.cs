using UnityEngine;

namespace RENRELOR
{
	/// <summary>
	/// Controls a turret and its cannon. It exposes their transforms and the turret collider, can
	/// be initialised with or without Settings, and rotates both per frame using deltaTime toward a
	/// target point or set angles.
	/// </summary>
	public interface ITurretController 
	{
		Collider TurretCollider { get; }

		Transform Turret  { get; }

		Transform ShotPoint  { get; }

		Transform CannonEnd  { get; }

		Transform Cannon { get; }

		float TurretSpeed { get; }

		void Init();

		void Init (Settings settings);

		void ResetTurret();
			 
		void TurretRotation(float deltaTime);

		void SetVerticalAngles(Clamper verticalAngles);
	
		void CannonRotation(float deltaTime);

		void SetTargetPoint(Vector3 targetPoint);

		/// <summary>
		/// Each angle setter has two overloads, one without and one with a deltaTime argument.
		/// </summary>
		void SetTurretAngle(float correctTurretAngle);

		void SetTurretAngle(float deltaTime, float correctTurretAngle);

		void SetCannonAngle(float correctCannonAngle);

		void SetCannonAngle(float deltaTime,float correctCannonAngle);
	}
}
