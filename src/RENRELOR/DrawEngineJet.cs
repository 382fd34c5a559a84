/*
 * Drives engine-trail particle systems from a vehicle's speed. FindEffects collects the systems
 * under a named child transform. DrawJet then either turns their objects off below the minimum
 * speed or fades their start alpha between two bounds, according to where the speed falls within
 * the speed range.
 */
using UnityEngine;

namespace RENRELOR
{
    /// <summary>
    /// Отрисовывает место полета двигательного следа для техники.
    /// </summary>
    public class DrawEngineJet : IEngineJet
    {
        private GameObject obj = null;
        //-------------------------------------------------------//
        public DrawEngineJet(GameObject obj)
        {
            this.obj = obj;
        }
        //-------------------------------------------------------//
        public void DrawJet(ParticleSystem[] particleSystems, float minSpeed, float maxSpeed, float minAlpha, float maxAlpha, bool disableForLowSpeed, float speed)
        {
            if (particleSystems == null)
                return;

            // InverseLerp clamps to 0..1, e.g. min 0, max 20, speed 5 and alpha 0.2 to 1 gives
            // 0.4, and speeds outside the range give the end alphas.
            float alpha = Mathf.Lerp(minAlpha, maxAlpha, Mathf.InverseLerp(minSpeed, maxSpeed, speed));
            //Отключает отрисовку мини частицы при низкой скорости.
            bool check = false;
            if(speed < minSpeed && disableForLowSpeed)
                check = true;

            ParticleSystem particleSystem = null;

            for (int i = 0; i < particleSystems.Length; i++)
            {
                particleSystem = particleSystems[i];

                // Destroyed or unassigned entries are skipped through Unity's bool conversion.
                if (!particleSystem)
                    continue;

                // With disableForLowSpeed set, alpha is never applied, and SetActive is called
                // only when the active state actually has to change.
                if (disableForLowSpeed)
                {
                    if (particleSystem.gameObject.activeSelf == check)
                        particleSystem.gameObject.SetActive(!check);
                }
                else
                    SetEffectAlpha(alpha, ref particleSystem);
            }
        }

        public ParticleSystem[] FindEffects(Transform baseRoot, string parentName)
        {
            var sliceRoot = baseRoot.Find(parentName);

            if (sliceRoot == null)
                return null;

            var particleSystems = sliceRoot.GetComponentsInChildren<ParticleSystem>();

            if (particleSystems == null)
            {
                DT.LogError("Cannot collect '{0}' objects in {1}", parentName, obj.name);
                return null;
            }

            return particleSystems;
        }
        //---------------------------------------------//
        protected static void SetEffectsAlpha(ParticleSystem[] effects, float alpha)
        {
            for (int i = 0; i < effects.Length; i++)
                SetEffectAlpha(alpha, ref effects[i]);
        }

        /// <summary>
        /// Color is a struct, so startColor returns a copy that must be modified and then assigned
        /// back.
        /// </summary>
        protected static void SetEffectAlpha(float alpha, ref ParticleSystem particleSystem)
        {
            var color = particleSystem.startColor;
            color.a = alpha;
            particleSystem.startColor = color;
        }
    }
}
