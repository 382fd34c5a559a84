/*
 * Comparison window that holds two PanelCompare references and two units; Init performs no setup.
 */
#region Using

using UnityEngine;

#endregion

namespace RENRELOR
{
    public class WndCompare : ARController
    {
        public PanelCompare compare1;
        public PanelCompare compare2;

        private IUIUnit unit1;
        private IUIUnit unit2;

        protected override void Init()
        {

        }
    }
}
