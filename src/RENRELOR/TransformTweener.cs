using System;
using System.Collections;
using UnityEngine;

namespace RENRELOR
{
    /// <summary>
    /// Класс для преобразования объекта.
    /// Хранит в себе информацию о низменяемых координатах и силе преобразования.
    /// </summary>
    [Serializable]
    public class TransformTweener
    {

        private Coroutine coroutine;

        /// <summary>
        /// Сила преобразования (влияет на случайное смещение).
        /// </summary>
        [SerializeField]
        private float force = 0.3f;
        /// <summary>
        /// Время изменения.
        /// </summary>
        [SerializeField]
        private float timer = 0.1f;

        /// <summary>
        /// Синхронизирует смещение объекта для создания эффекта камеры при стрельбе.
        /// </summary>
        /// <param name="transform"> Объект для преобразования. </param>
        public void Play(MonoBehaviour mono, Transform transform)
        {
            if (coroutine != null)
                return;

            coroutine = mono.StartCoroutine(PlayEffect(transform, timer));
        }

        /// <summary>
        /// Корутина, которая отображает эффект мигания камеры.
        /// </summary>
        /// <param name="transform"> Преобразуемый объект. </param>
        /// <param name="time"> Общее время проигрывания эффекта. </param>
        /// <returns> Вернет результат в корутину. </returns>
        private IEnumerator PlayEffect(Transform transform, float time)
        {
            Vector3 localPosition = transform.localPosition;

            while (time > 0)
            {
                time -= Time.deltaTime;

                if (time < 0f)
                    time = 0f;

                transform.localPosition = localPosition + UnityEngine.Random.insideUnitSphere * force * time;
                yield return null;
            }

            transform.localPosition = localPosition;
            coroutine = null;
        }
    }
}
