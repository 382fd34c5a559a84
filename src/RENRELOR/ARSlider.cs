/*
 * A slider that sets the shared ARGUEInput.UIComponentSelected flag while it holds selection and
 * clears it on deselection, after the base Slider handling runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RENRELOR;

namespace RENRELOR
{
    public class ARSlider : Slider
    {
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ARGUEInput.UIComponentSelected = true;
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            ARGUEInput.UIComponentSelected = false;
        }
    }
}
