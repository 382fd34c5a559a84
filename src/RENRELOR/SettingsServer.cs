/*
 * Holds a plain list of server setting and value pairs.
 */
namespace RENRELOR
{
    using System.Collections.Generic;
    using UnityEngine;

    public class SettingsServer
    {
        public List<SettingServer> settings;
    }
}
