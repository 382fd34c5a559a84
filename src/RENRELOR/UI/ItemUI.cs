/*
 * Base for UI items: it caches the RectTransform in Awake, and subclasses read it and its size
 * through Height and Width.
 */
using UnityEngine;

namespace RENRELOR.UI
{
    public class ItemUI : MonoBehaviour
    {
        protected RectTransform rectTransform;

        protected float Height { get { return rectTransform.sizeDelta.y; } }
        protected float Width { get { return rectTransform.sizeDelta.x; } }

        protected virtual void Awake()
        {
            Init();
        }

        protected virtual void Init()
        {
            // The null check lets callers such as Window.Show run Init before Awake.
            if (rectTransform == null)
            {
                rectTransform = GetComponent<RectTransform>();
            }
        }
    }
}
