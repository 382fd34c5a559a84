/*
 * Slows game time when triggered by ramping Time.timeScale down to value, holding it, then ramping
 * it back to 1. The coroutine is handed to the routine manager after base.Apply, which may already
 * have deactivated this object.
 */
using System.Collections;
using UnityEngine;

namespace RENRELOR
{
    public class ActionTriggerSlomo : ActionTrigger
    {
        [SerializeField]
        float value;

        [SerializeField]
        float fadeIn = 0.2f;

        [SerializeField]
        float fadeOut = 0.2f;

        protected override void Apply()
        {
            base.Apply();

            (RENRELOR.StaticType.RoutineManager).Instance<IRoutineManager>().StartStaticRoutine(this, Slomo(delay, fadeIn, value, timer, fadeOut));
        }

        IEnumerator Slomo(float delay, float fadeIn, float target, float stay, float fadeOut)
        {
            yield return new WaitForSecondsRealtime(delay);

            while (Time.timeScale > target)
            {
                // Each fixed step lowers the scale by fixedDeltaTime / fadeIn; with 0.02 and 0.2
                // that is 0.1 per step, so reaching 0.3 from 1 takes 7 steps.
                Time.timeScale -= Time.fixedDeltaTime / fadeIn;
                yield return new WaitForFixedUpdate();
            }

            // Snaps to the target because the last step can pass below it.
            Time.timeScale = target;

            // Realtime waits keep the delay and hold from being stretched by the slowed clock.
            yield return new WaitForSecondsRealtime(stay);

            while (Time.timeScale < 1)
            {
                Time.timeScale += Time.fixedDeltaTime / fadeOut;
                yield return new WaitForFixedUpdate();
            }

            Time.timeScale = 1;
        }
    }
}
