/*
 * Each frame, in the editor too, pins the rect onto the target's screen position, rescaled by
 * reference width over screen width: with 1920 and 960, pixel x 400 becomes 800.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIAimer : MonoBehaviour
{

    [SerializeField] RectTransform rectTransform;
    [SerializeField] Transform target;
    [SerializeField] Camera camera;
    [SerializeField] CanvasScaler canvas;

    void Update()
    {
        var pos = camera.WorldToScreenPoint(target.position);
        rectTransform.anchoredPosition = pos * canvas.referenceResolution.x / Screen.width;
    }


}
