/*
 * Implements the engine-jet interface with no effect: DrawJet draws nothing, and FindEffects
 * returns null rather than an empty array, so callers must handle null.
 */
using UnityEngine;

namespace RENRELOR
{
    public class NoEngineJet : IEngineJet
    {
        public void DrawJet(ParticleSystem[] particleSystems, float minSpeed, float maxSpeed, float minAlpha, float maxAlpha, bool disableForLowSpeed, float speed)
        {
        }


        public ParticleSystem[] FindEffects(Transform baseRoot, string parentName)
        {
            return null;
        }
    }
}
