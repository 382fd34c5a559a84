/*
 * Shows a rating place and its change. A place of -1 blanks the item; otherwise the place is
 * printed with the absolute change, colored and arrowed by its sign.
 */
#region

using UnityEngine;
using UnityEngine.UI;

#endregion

namespace RENRELOR
{

    public class ItemTabRating : ARController
    {
        [SerializeField]
        private Sprite arrowGreen;

        [SerializeField]
        private Sprite arrowRed;

        [SerializeField]
        private Color placeGain = Color.white;

        [SerializeField]
        private Color placeLose = Color.white;


        protected override void OnSetup(PSYParams param)
        {
            var oldPlace = param.Get<int>(0);
            var change = param.Get<int>(1);

            if (oldPlace == -1)
            {
                view.SetWidget("Value", string.Empty);
                view.SetWidget("Change", string.Empty);
                view.EnableWidget("Arrow", false);
                return;
            }

            view.SetWidget("Value", oldPlace);
            // A change of -3 shows "3" in the lose color with the red arrow, and +3 shows "3" in
            // the gain color with the green arrow. A change of 0 shows no number and leaves the
            // arrow's visibility as it was.
            view.SetWidget("Change", change == 0 ? string.Empty : Mathf.Abs(change).ToString());

            if (change < 0)
            {
                view.SetWidget("Change", placeLose);
                view.SetWidget("Arrow", arrowRed);
                view.EnableWidget("Arrow", true);
            }
            else if (change > 0)
            {
                view.SetWidget("Change", placeGain);
                view.SetWidget("Arrow", arrowGreen);
                view.EnableWidget("Arrow", true);
            }
        }
    }
}
