using UnityEngine;

public class RotatorTransform : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
		transform.Rotate( Vector3.up, Time.deltaTime * 20.0f );
    }
}
