/*
 * Shows an amount by writing it to an image's fill, from 0 for empty to 1 for full.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RENRELOR.UI
{
    public class ItemCaptureBase : ItemUI
    {
        [SerializeField]
        private Image image;

        public void Fill(float fill)
        {
            image.fillAmount = fill;
        }
    }
}
