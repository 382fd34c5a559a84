/*
 * On Space key release, saves a screenshot named after the currently shown entry of GO, then hides
 * every entry and shows the next one so the following press captures it. The capture goes either
 * through Unity's built-in screenshot call or, when TransparencyCapture is set, through a
 * coroutine that waits for the frame to finish. Start fixes the window size and detects whether
 * the object uses Animator instead of legacy Animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class screens : MonoBehaviour
{
    public int width  = 512;
    public int height = 768;

    public string model = "New Model";

    /// <summary>
    /// Passed as the supersize factor to Application.CaptureScreenshot, so 2 with 512×768 writes a
    /// 1024×1536 file.
    /// </summary>
    public int QS = 1;
	
	public bool TransparencyCapture = false;

    public List<string> animations = new List<string>();

    public Dictionary<string, float> Lengths = new Dictionary<string, float>();

    int i;
    string fileName = string.Empty;
    float time;
	public int framesCount = 0;
    float startTime;
    float timeScale;

    public Camera mainCam;
	
	public GameObject[] GO;

    bool created = false;

	string nameAnim;
	
	bool isAnimator = false;
	
	private Animator animator;
	
	public  bool front;
	
	int NowModel = 0;
	
    void Start()
    {
        model = name;
        animations.Clear();
		if (GetComponent<Animation>() == null)
		{
			isAnimator = true;
			animator = GetComponent<Animator>();
		}
        // Windowed resolution is fixed so saved images have exactly width×height pixels, before
        // any QS scaling.
        Screen.SetResolution(width, height, false);
        i = 0;
        time = Time.time;
        startTime = time;
        created = false;
    }

    void TestAllAnims()
    {
        int count = GetComponent<Animation>().GetClipCount();
        string[] clips = new string[count];
        int i = 0;

        foreach (AnimationState clip in GetComponent<Animation>())
            clips[i++] = clip.name;

        foreach (string clip in clips)
        {
            animations.Add(clip);
            print(clip);
        }
    }
    public IEnumerator capture()
    {
        // Reading the screen before rendering finishes would capture an incomplete frame.
        yield return new WaitForEndOfFrame();
        zzTransparencyCapture.captureScreenshot(fileName, 1);
    }
	
    void Update ()
    {
		if (Input.GetKeyUp(KeyCode.Space))
		{
			fileName = GO[NowModel].name + ".png";
			Debug.LogError(fileName);
			if(TransparencyCapture){
				StartCoroutine(capture());
			} else{
				Application.CaptureScreenshot(fileName, QS);	
			}
			NowModel = (NowModel + 1) % GO.Length;
			// Every entry is hidden first so only the newly selected model is visible in the next
			// capture.
			for(int i=0;i<=GO.Length-1;i++)
			{
				GO[i].SetActive(false);	
			}
			GO[NowModel].SetActive(true);
		}
		if (created)
            Application.Quit();
    }
}
