/*
 * Keeps a post-processing behaviour and a list of per-map settings. Set finds the first setting
 * whose map id matches, swaps in its profile and spawns its atmosphere effect parented to a point.
 * SetDof and SetDistance adjust depth of field on the current profile. These three do nothing when
 * the behaviour is missing or disabled, while Enable requires only that it exists.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;

namespace RENRELOR
{
    [Serializable]
    public class PostProcessingSetting
    {
        [SerializeField]
        private PostProcessingProfile profile;
        [SerializeField]
        private EffectSelector effect;
        [SerializeField]
        private Transform point;
        [SerializeField, MapSelector]
        private int mapId = -1;

        public int MapID { get { return mapId; } }
        public PostProcessingProfile Profile { get { return profile; } }

        /// <summary>
        /// Включает атмосферный эффект, выбранный по умолчанию в Editor.
        /// </summary>
        public void Apply()
        {
            // An effect id of -1 means this map has no atmosphere effect.
            if (effect.ID == -1) return;
            // The effect is spawned at the point's position and rotation, then parented to the
            // point so it follows it.
            Transform atmosphereFX = StaticType.Effects.Instance<IEffects>().Play(effect.ID, point.position, point.rotation);
            //перемещаем наш эффект в камеру
            atmosphereFX.SetParent(point);
        }
    }

    [Serializable]
    public class PostProcessingSettings
    {
        [SerializeField]
        private PostProcessingBehaviour postProcessing;
        [SerializeField]
        private PostProcessingSetting[] settings;
        [SerializeField]
        private string name = string.Empty;

        /// <summary>
        /// Поиск и включение настроек глубины для камер.
        /// </summary>
        /// <param name="value"> </param>
        public void SetDof(bool value)
        {
            if (postProcessing == null) return;
            if (!postProcessing.enabled) return;

            postProcessing.profile.depthOfField.enabled = value;

        }

        public void SetDistance(float distance)
        {
            if (postProcessing == null) return;
            if (!postProcessing.enabled) return;

            // The settings value is a struct copy, so focusDistance is eased toward the target by
            // ten times the frame time per call and then written back; e.g. at 0.02 s per frame it
            // closes 20% of the gap each call.
            var dof = postProcessing.profile.depthOfField.settings;
            dof.focusDistance = Mathf.Lerp(dof.focusDistance, distance, Time.deltaTime * 10f);

            postProcessing.profile.depthOfField.settings = dof;
        }

        /// <summary>
        /// Активация постпроцессирования.
        /// </summary>
        /// <param name="value"> Включить / Выключить </param>
        public void Enable(bool value)
        {
            if (postProcessing == null) return;

            postProcessing.enabled = value;
        }

        /// <summary>
        /// Установить конкретные настройки постпроцессирования.
        /// </summary>
        /// <param name="mapId"> Идентификатор карты. </param>
        public void Set(int mapId)
        {
            if (postProcessing == null) return;
            if (!postProcessing.enabled) return;

            // Only the first matching map id is used, and with no match the profile stays
            // unchanged.
            for (int i = 0; i < settings.Length; i++)
            {
                if (settings[i].MapID == mapId)
                {
                    postProcessing.profile = settings[i].Profile;
                    settings[i].Apply();
                    break;
                }
            }
        }
    }
}
