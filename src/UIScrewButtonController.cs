/*
 * A component with empty Start and Update bodies.
 */
using UnityEngine;

public class UIScrewButtonController : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
    }

}
