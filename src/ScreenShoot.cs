/*
 * Update polls the keys and a timer, and every shot goes through GetScreen, which names the file
 * from Name and a running index, then captures directly or through an end-of-frame coroutine.
 */
using UnityEngine;
using System.Collections;

public class ScreenShoot : MonoBehaviour
{
	public int Quality = 1;
	public float TimeScreenShootBase = 1f;
	private float TimeScreenShoot = 1f;

	public KeyCode keyScreenShot = KeyCode.Space;
	public KeyCode keyScreenShotTimer = KeyCode.F11;

	public bool TransparencyCapture;
	private string fileName = string.Empty;
	private int index = 0;
	public string Name;
	public bool ScreenOnStart, ScreenTime;
	private void Start()
	{
		if (ScreenOnStart)
			GetScreen();
	}

	public IEnumerator capture()
	{
		// Waiting for the end of the frame lets rendering finish before the capture reads the
		// screen.
		yield return new WaitForEndOfFrame();
		zzTransparencyCapture.captureScreenshot(fileName, Quality);
	}
	void Update()
	{
		if (Input.GetKeyUp(keyScreenShot))
		{
			GetScreen();
		}

		if (Input.GetKeyUp(keyScreenShotTimer))
		{
			ScreenTime = !ScreenTime;
			// Resetting the deadline on toggle delays the first timed shot by one full interval.
			TimeScreenShoot = Time.time + TimeScreenShootBase;
		}

		if (ScreenTime && TimeScreenShoot < Time.time)
		{
			TimeScreenShoot = Time.time + TimeScreenShootBase;
			GetScreen();
		}
	}

	private void GetScreen()
	{
		// https://assetstore.unity.com/packages/tools/camera/transparency-capture-33886 

		fileName = Name + "_" + index.ToString() + ".png";

		Debug.LogError(fileName);

		if (TransparencyCapture)
		{
			StartCoroutine(capture());
		}
		else
			Application.CaptureScreenshot(Name + "_" + index.ToString() + ".png", Quality);

		// The index starts at 0, so the first file is Name_0.png while its log reports 1.
		index++;
		Debug.Log("ScreenShoot_" + index.ToString() + "_Complete");
	}
}
