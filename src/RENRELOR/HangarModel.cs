/*
 * The hangar vehicle prefab's model (Resources/Armada2/HangarVehicles/<ModelPath>): a Model that also
 * paints its own camouflage and decal, as the prefab's pattern component did. Nothing is drawn here;
 * it logs what it would put on the body.
 */
using UnityEngine;

namespace RENRELOR
{
    public class HangarModel : Model, IPatternController
    {
        public void DrawCamouflage(ICamouflage camouflage, FXLocation camoType = FXLocation.Grass)
        {
            Debug.Log("[Model] " + name + " camouflage " + camouflage.ID + " " + camoType);
        }

        public void DrawDecal(IDecal decal)
        {
            Debug.Log("[Model] " + name + " decal " + decal.ID);
        }

        public void ResetCamouflageTexture()
        {
        }

        public void ResetDecal()
        {
        }
    }
}
