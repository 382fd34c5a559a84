/*
 * Each frame, in the editor too, turns rect about z by the negated signed angle around world up
 * between the main camera's forward and the direction to target3D.
 */
using UnityEngine;

    namespace RENRELOR
    {
        [ExecuteInEditMode]
    public class UIAngler : MonoBehaviour
    {

        [SerializeField] RectTransform rect;
        [SerializeField] RectTransform target;
        [SerializeField] Transform target3D;
        [SerializeField] Transform unit3D;
        [SerializeField] float angle;

        Vector3 euler = new Vector3();

        void Update()
        {
            if (target3D == null)
                return;

            angle = -Camera.main.transform.forward.AngleSigned(target3D.position - Camera.main.transform.position, Vector3.up);
            // Angles of 180 or more wrap down by 360, so 200 becomes -160.
            if (angle >= 180f) angle -= 360f;

            euler.z = angle;
            rect.localEulerAngles = euler;
        }

    }
}
