/*
 * Holds one Settings object, runs its Init in Awake, and exposes it either whole or one Setting at
 * a time.
 */
using UnityEngine;

namespace RENRELOR {
public class SettingsContainer : MonoBehaviour {

    [SerializeField] Settings settings = new Settings();

    private void Awake() {
        settings.Init();
    }

    public Settings Settings {
        get { return settings; }
        set { settings = value; }
    }

    public Settings GetSettings() {
        return settings;
    }

    public Clamper GetSetting(Setting name) {
        return settings[name, false];
    }

    public void SetSetting(Setting name, Clamper value) {
        settings[name, true] = value;
    }

    /// <summary>
    /// Stores settings.Clone() rather than the argument, then runs Init on it again.
    /// </summary>
    public void SetSettings(Settings settings) {
        this.settings = settings.Clone() as Settings;
        this.settings.Init();
    }
}}
