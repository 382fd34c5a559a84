/*
 * Applies percentage changes from a delta Settings to a target Settings in one of three ways:
 * once, repeatedly on a timer, or for a limited time before taking them back. Begin receives the
 * target through its parameters, and for the timed kinds also a MonoBehaviour that hosts the
 * coroutine. Apply calls AdditionByPercent on the target with the delta, and End runs when the
 * change is finished.
 */
using UnityEngine;

namespace RENRELOR
{
    public abstract class Impact : IImpact
    {
        /// <summary>
        /// Each subclass constructor sets delta, while target is only set through SetTarget in
        /// Begin, so Apply or Replace before Begin has no target to act on.
        /// </summary>
        protected Settings delta;
        protected Settings target;

        public virtual void Replace(Settings value)
        {
            target.Replace(value);
        }

        public virtual void Apply()
        {
            target.AdditionByPercent(delta);
        }

        protected virtual void SetTarget(Settings target)
        {
            this.target = target;
        }

        #region IPerk implementation

        /// <summary>
        /// The base order is: set the target, apply once, end at once. PermanentChanger relies on
        /// this, so its change is never undone.
        /// </summary>
        public virtual void Begin(params object[] parameters)
        {
            SetTarget(parameters.Get<Settings>(0));
            Apply();
            End();
        }

        public virtual void End()
        {
        }
        #endregion IPerk implementation
    }



    public class PeriodicChanger : Impact
    {
        /// <summary>
        /// Both constructors overwrite these defaults.
        /// </summary>
        private float timer = 1f;
        private int count = 3;

        public PeriodicChanger(Settings delta, float timer, int count)
        {
            this.delta = delta;
            this.timer = timer;
            this.count = count;
        }

        public PeriodicChanger(Settings delta)
        {
            this.delta = delta;
            this.timer = delta[Setting.Duration].Current;
            // The Count entry is truncated to int, so 2.7 becomes 2; the Duration entry becomes
            // the wait between applications.
            this.count = (int)delta[Setting.Count].Current;
        }
        public override string ToString()
        {
            return "{Periodic changer; delta::" + delta + "; timer::" + timer + "; count::" + count + "}";
        }

       
        /// <summary>
        /// Needs a MonoBehaviour among the parameters to run Tick, and the coroutine stops if that
        /// object is destroyed or its GameObject is deactivated.
        /// </summary>
        public override void Begin(params object[] parameters)
        {
            SetTarget(parameters.Get<Settings>(0));
            parameters.Get<MonoBehaviour>(0).StartCoroutine(Tick());
        }

        private System.Collections.IEnumerator Tick()
        {
            // A count of -1 repeats without end. A positive count runs that many times; for
            // example, 3 applies at 0, timer and 2×timer seconds, then calls End after the last
            // wait. A count of 0, or any other negative value, goes straight to End.
            while (count > 0 || count == -1)
            {
                if (count > 0) count--;
                Apply();
                yield return new WaitForSeconds(timer);
            }
            End();
        }
    }

    public class TimerChanger : Impact
    {
        private Settings baseSettings;
        private float timer = 1f;

        public TimerChanger(Settings delta, float timer)
        {
            this.delta = delta;
            this.timer = timer;
            ColoredDebug.Log("Created impact: [" + this + "]", null, "green");
        }

        public TimerChanger(Settings delta)
        {
            this.delta = delta;
            this.timer = delta[Setting.Duration].Current;
            ColoredDebug.Log("Created impact: [" + this + "]", null, "green");
        }

        public override string ToString()
        {
            return "{Timer changer; delta::" + delta + "; timer::" + timer + "}";
        }

        /// <summary>
        /// Snapshots the target before anything is applied, so Revert works from the values as they
        /// were before the change.
        /// </summary>
        protected override void SetTarget(Settings target)
        {
            base.SetTarget(target);
            baseSettings = target.Clone();
        }

        public override void Begin(params object[] parameters)
        {
            SetTarget(parameters.Get<Settings>(0));
            parameters.Get<MonoBehaviour>(0).StartCoroutine(Tick());
        }

        private System.Collections.IEnumerator Tick()
        {
            // Applies once, waits timer seconds, then reverts. End is not called on this path.
            Apply();
            yield return new WaitForSeconds(timer);
            Revert();
        }

        private void Revert()
        {
            // For each named entry in delta, subtracts from the target the product of the snapshot
            // entry and the delta entry. Because the amount comes from the snapshot, changes the
            // target took in the meantime don't alter it.
            for (int i = 0; i < delta.Count; i++)
            {
                target[delta.GetName(i)].Subtract(baseSettings[delta.GetName(i)] * delta[i]);
            }
        }
    }

    /// <summary>
    /// Uses the base Begin, so the delta is applied once and never reverted.
    /// </summary>
    public class PermanentChanger : Impact
    {
        public PermanentChanger(Settings delta)
        {
            this.delta = delta;
            ColoredDebug.Log("Created impact: [" + this + "]", null, "green");
        }

        public override string ToString()
        {
            return "{Permanent changer; delta::" + delta + "}";
        }
    }
}
