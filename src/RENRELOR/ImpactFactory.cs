/*
 * Creates stat effects from a loose parameter list: the ImpactType picks a permanent, timed or
 * periodic changer, and the Settings value configures it.
 */
using UnityEngine;

namespace RENRELOR
{
    public class ImpactFactory : MonoBehaviour
    {
        /// <summary>
        /// Set by the most recent Awake; while it is unset, CreateImpact logs a warning and returns
        /// null.
        /// </summary>
        protected static ImpactFactory instance;

        void Awake()
        {
            instance = this;
        }

        public static IImpact CreateImpact(params object[] parameters)
        {
            if (instance == null)
            {
                ColoredDebug.Log("Instance if impact factory is null!", null, "yellow");
                return null;
            }

            return instance.Create(parameters);
        }

        /// <summary>
        /// Virtual so a derived factory can handle more impact types; an unrecognised type gives
        /// null.
        /// </summary>
        protected virtual IImpact Create(params object[] parameters)
        {
            switch (parameters.Get<ImpactType>(0))
            {
                case ImpactType.Permanent:
                    return new PermanentChanger(parameters.Get<Settings>(0));

                case ImpactType.Timer:
                    return new TimerChanger(parameters.Get<Settings>(0));
                    
                case ImpactType.Periodic:
                    return new PeriodicChanger(parameters.Get<Settings>(0));
            }

            return null;
        }
    }
}
