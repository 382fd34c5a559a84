/*
 * Shows a map entry's name and path on two lines of one text widget, with the map's sprite in the
 * image.
 */
#region

#endregion
using UnityEngine;
namespace RENRELOR
{

    public class ItemMap : ARController
    {
        public IMapEntity map;


        protected override void OnSetup(PSYParams param)
        {
            map = param.Get<IMapEntity>(0, null);
            view.SetWidget("Text", string.Format("{0}\n{1}", map.Name, map.Path));
            view.SetWidget("Image", map.Sprite);
        }
    }
}
