/*
 * Orbits the camera around the target, or the origin when none is set, at a fixed distance.
 * Single-finger drags become yaw and pitch, and part of the drag carries on as inertia after
 * release. The transform is written only while idleTimer is below 1 s; it starts at 0.9, so the
 * first 0.1 s applies the start pose.
 */
using UnityEngine;

public class MouseOrbit : MonoBehaviour
{
	public Transform target;

	public float distance = 10f;

	public float yMinLimit = -20f;

	public float yMaxLimit = 80f;

	private float inertiaX;

	private float inertiaY;

	private float x;

	private float y;

	private float lastDeltaX;

	private float lastDeltaY;

	public float sensitivity;

	private float resetTimer;

	private float idleTimer;

	private void Start()
	{
		this.x = base.transform.eulerAngles.y;
		this.y = base.transform.eulerAngles.x;
		this.idleTimer = 0.9f;
		if (base.GetComponent<Rigidbody>())
		{
			base.GetComponent<Rigidbody>().freezeRotation = true;
		}
	}

	private void LateUpdate()
	{
		this.idleTimer += Time.deltaTime;
		if (Input.touchCount > 0)
		{
			// Touches above 580 or below 140 pixels skip the whole frame, including the transform
			// update.
			if (Input.touches[0].position.y > 580f || Input.touches[0].position.y < 140f)
			{
				return;
			}
			this.idleTimer = 0f;
			this.resetTimer += Time.deltaTime;
			// lastDelta keeps the largest-magnitude delta seen in each 0.3 s window, and inertia
			// copies it clamped to ±3 yaw and ±0.5 pitch.
			if (Mathf.Abs(Input.touches[0].deltaPosition.x) > Mathf.Abs(this.lastDeltaX))
			{
				this.lastDeltaX = Input.touches[0].deltaPosition.x;
			}
			if (Mathf.Abs(Input.touches[0].deltaPosition.y) > Mathf.Abs(this.lastDeltaY))
			{
				this.lastDeltaY = Input.touches[0].deltaPosition.y;
			}
			this.inertiaX = this.lastDeltaX;
			this.inertiaY = this.lastDeltaY;
			this.inertiaX = Mathf.Clamp(this.inertiaX, -3f, 3f);
			this.inertiaY = Mathf.Clamp(this.inertiaY, -0.5f, 0.5f);
			this.x += Input.touches[0].deltaPosition.x;
			this.y -= Input.touches[0].deltaPosition.y;
			if (this.resetTimer > 0.3f)
			{
				this.resetTimer = 0f;
				this.lastDeltaX = 0f;
				this.lastDeltaY = 0f;
			}
		}
		else
		{
			this.lastDeltaX = 0f;
			this.lastDeltaY = 0f;
			this.x += this.inertiaX;
			this.y -= this.inertiaY;
			// After release yaw inertia loses 10% and pitch 5% per frame, so 3 becomes 2.7, then
			// 2.43.
			this.inertiaX -= this.inertiaX / 10f;
			this.inertiaY -= this.inertiaY / 10f / 2f;
		}
		this.y = MouseOrbit.ClampAngle(this.y, this.yMinLimit, this.yMaxLimit);
		Quaternion rotation = Quaternion.Euler(this.y, this.x, 0f);
		Vector3 d = (!(this.target != null)) ? Vector3.zero : this.target.position;
		Vector3 position = rotation * new Vector3(0f, 0f, -this.distance) + d;
		if (this.idleTimer < 1f)
		{
			base.transform.rotation = rotation;
			base.transform.position = position;
		}
	}

	/// <summary>
	/// Wraps once by 360 before clamping, so -370 becomes -10, which lies within -20 to 80.
	/// </summary>
	private static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360f)
		{
			angle += 360f;
		}
		if (angle > 360f)
		{
			angle -= 360f;
		}
		return Mathf.Clamp(angle, min, max);
	}
}
