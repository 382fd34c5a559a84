/*
 * Wraps an InputField that can be typed into only while activated, and hands focus back to the
 * controller's own selectable on deactivation. On non-gamepad setups the field stays interactable
 * and its target graphic is hidden and detached.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using RENRELOR;

namespace RENRELOR
{
    public class ARInput : ARController
    {
        private bool isInputActive;

        public InputField input;

        protected override void OnSetup(PSYParams param)
        {
            input.text = param.String;
        }
        
        protected override void Init()
        {
            if (!ARGUEManager.IsGamepad)
            {
                input.interactable = true;

                if (input.targetGraphic != null)
                {
                    input.targetGraphic.gameObject.SetActive(false);
                }

                input.targetGraphic = null;
            }
        }

        public void ActivateInput()
        {
            PSYDebug.Log(PSYDebug.Source.Temp, "ActivateInput", view);

            // Repeated calls are ignored, and DeactivateInput does nothing until this has run
            // once.
            if (isInputActive)
            {
                return;
            }

            isInputActive = true;
            input.interactable = true;
            input.ActivateInputField();
        }

        public void DeactivateInput()
        {
            if (!isInputActive)
            {
                return;
            }

            isInputActive = false;
            input.interactable = !ARGUEManager.IsGamepad;

            selectable.Select();
        }
    }
}
