/*
 * While b, t or g is held, sets the global time scale to the max, min or base value. The keys are
 * checked in that order, so g overrides t and t overrides b, and the scale stays after the key is
 * released.
 */
using UnityEngine;

public class TimeScaleSet : MonoBehaviour
{
    public float TimeScaleMin;
    public float TimeScaleMax;

    public float TimeScaleBase = 1;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey("b"))
        {
            Time.timeScale = TimeScaleMax;
        }
        if (Input.GetKey("t"))
        {
            Time.timeScale = TimeScaleMin;
        }
        if (Input.GetKey("g"))
        {
            Time.timeScale = TimeScaleBase;
        }
    }
}
