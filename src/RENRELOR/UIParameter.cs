/*
 * Display record for one parameter. It holds the current value as a Clamper, its change as an
 * absolute delta, a percent delta and an original delta, and the Setting it describes.
 */
namespace RENRELOR
{
    using UnityEngine;

    public class UIParameter: IUIParameter
    {
        public Clamper value;

        public float deltaValue;

        public float deltaPercent;

        public float origDeltaValue;

        public Setting parameterName;

		public UIParameter(Clamper v, float dv, float dp, float od, Setting pn)
        {
            value = v.Clone();
            deltaValue = dv;
            deltaPercent = dp;
            parameterName = pn;
            origDeltaValue = od;
        }
        /// <summary>
        /// Leaves value null, so Value returns null until the public field is assigned.
        /// </summary>
        public UIParameter() { }
        /// <summary>
        /// These setters are private and nothing here assigns them, so ID, Name, Sprite and Status
        /// keep their default values.
        /// </summary>
        public int ID { get; private set; }
        public string Name { get; private set; }
        public Sprite Sprite { get; private set; }
        public Status Status { get; private set; }
        public Clamper Value { get { return value; } }
        public float DeltaValue { get { return deltaValue; } set { deltaValue = value; } }
        public float DeltaPercent { get { return deltaPercent; } }
        public float OrigDeltaValue { get { return origDeltaValue; } }
        public Setting ParameterName { get { return parameterName; } }
    }
}
