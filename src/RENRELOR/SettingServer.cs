/*
 * Pairs an integer setting key with the Clamper value sent by the server, and converts a parsed
 * dictionary into that pair. Buff's dictionary constructor adds these pairs to its own settings.
 */
namespace RENRELOR
{
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    public class SettingServer
    {
        [SerializeField] private Clamper value;

        /// <summary>
        /// -1 marks a setting key that was never assigned.
        /// </summary>
        [SerializeField] private int setting = -1;

        public SettingServer()
        {
        }

        public SettingServer(int setting, Clamper value)
        {
            this.Setting = setting;
            this.Value = value;
        }

        public int Setting
        {
            get
            {
                return this.setting;
            }

            set
            {
                this.setting = value;
            }
        }

        public Clamper Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// The "value" entry is read and cast before the key is checked, so a missing "value"
        /// throws KeyNotFoundException. When Extract finds no setting, the error is logged and null
        /// is returned.
        /// </summary>
        public static implicit operator SettingServer(Dictionary<string, object> value)
        {
            var dic = (Dictionary<string, object>)value["value"];
            int setting = -1;
            if (!value.Extract("setting", ref setting, true))
            {
                Debug.LogError("Setting name not found!");
                return null;
            }

            return new SettingServer(setting, (Clamper)dic);
        }
    }
}
