/*
 * Removes its GameObject when the current quality level for one settings parameter is not in an
 * allowed list. Start subscribes to the options object and checks once, Reaction checks again on
 * each SettingsChanged message, and OnDestroy unsubscribes. For the All parameter, Unity's overall
 * QualitySettings level is tested instead of a per-parameter value.
 */
namespace RENRELOR
{
    using UnityEngine;
    using System.Collections.Generic;

    public class ActivatorByQuality : MonoBehaviour, ISubscriber
    {
        [Header("Настройки, на которых объект активен")]
        [SerializeField] private List<int> availableQualities = new List<int> { 0, 1 };
        [SerializeField] private GameSettingsParameter parameter = GameSettingsParameter.Textures;
        [SerializeField] private int currentQuality = -1;

        public string Description
        {
            get { return "[ActivatorByQuality] " + name; }
            set { name = value; }
        }

        public void Reaction(Message message, params System.Object[] parameters)
        {
            if (message != Message.SettingsChanged)
                return;
            if (parameter == GameSettingsParameter.All)
            {
                Check(QualitySettings.GetQualityLevel());
                return;
            }
            // The first message argument names the parameter that changed, so a change to any
            // other parameter is ignored.
            GameSettingsParameter changed = parameters.Get<GameSettingsParameter>(0);
            if (changed == this.parameter)
                Check(StaticType.Options.Instance<IOptions>().GetParameter(parameter));
        }

        void Start()
        {
            StaticType.Options.Instance().AddSubscriber(this);
            if (parameter == GameSettingsParameter.All)
                Check(QualitySettings.GetQualityLevel());
            else
                Check(StaticType.Options.Instance<IOptions>().GetParameter(parameter));
        }

        void OnDestroy()
        {
            StaticType.Options.Instance().RemoveSubscriber(this);
        }

        /// <summary>
        /// For example, with availableQualities {0, 1} a quality of 2 destroys the GameObject,
        /// while 0 or 1 leaves it in place.
        /// </summary>
        void Check(int quality)
        {
            if (!availableQualities.Contains(quality))
                Destroy(gameObject);
        }
    }
}
