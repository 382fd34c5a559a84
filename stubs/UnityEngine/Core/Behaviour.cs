// Stand-in for Unity's Behaviour: a component that can be enabled or disabled (OnEnable/OnDisable on change).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (this is MonoBehaviour behaviour)
                {
                    Lifecycle.EnabledChanged(behaviour);
                }
            }
        }
    }
}
