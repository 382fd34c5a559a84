/*
 * Holds the live graphics settings and a set of per-level presets, pushes them into Unity's
 * QualitySettings and Screen, and reports each change through the options object's Event. Init has
 * to run first, since it caches StaticContainer.Options and indexes graphicsDefaults by level.
 * Picking a preset copies it and replays each setter with auto set. Changing one setting by hand
 * relabels the level as Manual. SaveSettings and LoadSettings keep the fields in PlayerPrefs, and
 * a first boot picks a preset from memory size, platform and input type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
	[Serializable]
	public class GraphicsSettingsApplier : IGameSettingsApplier
	{
		/// <summary>
		/// Set in Init; the setters that raise events go through it, so they fail before Init.
		/// </summary>
		private IOptions mainOptions;
		public GraphicSettings GraphicsQualitySettings {get { return graphicsQualitySettings; }}
		public int GraphicsQuality {get { return (int)GraphicsQualitySettings.level; }}
		/// <summary>
		/// The live settings: replaced by a preset copy when a level is picked, otherwise edited in
		/// place by each setter.
		/// </summary>
		[Header("Graphics")]
		[SerializeField]
		private GraphicSettings graphicsQualitySettings = new GraphicSettings();
		/// <summary>
		/// Presets are used two ways: keyed by their own level in graphics, and by position.
		/// renderDistanceQuality indexes them for renderDistanceValue, and element 1 supplies the
		/// LoadSettings fallbacks.
		/// </summary>
		[SerializeField]
		private GraphicSettings[] graphicsDefaults = new GraphicSettings[3];
		public GraphicSettings[] GraphicsDefaults {get { return graphicsDefaults; }}
		private Dictionary<QualitySettingLevel, GraphicSettings> graphics = new Dictionary<QualitySettingLevel, GraphicSettings>();
		/// <summary>
		/// Starts false whatever the real screen mode is; Apply code 5 flips this copy.
		/// </summary>
		private bool fullScreen = false;
		public bool FullScreen {get { return fullScreen; }}

		/// <summary>
		/// The first parameter picks the setting: 0 preset level, 1 render distance index, 2
		/// texture quality, 3 shadows, 4 effects, 5 full-screen toggle; any other code does
		/// nothing.
		/// </summary>
		public void Apply (params object[] parameters)
		{
			switch (parameters.Get<int> (0))
			{
				case 0:
					SetGraphicsQuality(parameters.Get<int>(1));
					break;
				case 1:
					SetClippingPlanes(parameters.Get<int>(1));
					break;
				case 2:
					SetTextureQuality(parameters.Get<int>(1));
					break;
				case 3:
					SetShadows(parameters.Get<bool>(0));
					break;
				case 4:
					SetEffects(parameters.Get<bool>(0));
					break;
				case 5:
					SetFullScreen(!FullScreen);
					break;
			}
		}
		public void Init()
		{
			mainOptions = StaticContainer.Options;
			for (int i = 0; i < graphicsDefaults.Length; i++)
			{
				graphics.Add(graphicsDefaults[i].level, graphicsDefaults[i]);
			}
		}
		private void SetGraphicsQuality(int val)
		{
			// Manual only relabels the current values; any other level must be a key in graphics,
			// or the lookup throws KeyNotFoundException.
			QualitySettingLevel qVal = (QualitySettingLevel)val;
			if(qVal == QualitySettingLevel.Manual)
			{
				graphicsQualitySettings.level = QualitySettingLevel.Manual;
				return;
			}
			
			// Clone copies only level, render distance index, texture, shadows and effects, so
			// renderDistanceValue is restored by SetClippingPlanes during the None pass below.
			graphicsQualitySettings = graphics[qVal].Clone();
			QualitySettings.SetQualityLevel((int)qVal, true);
			// The preset's material quality change runs only inside the editor.
			if(Application.isEditor)
			{
				graphics[qVal].MaterialQualityLevel.ChangeMaterialQuality ();
			}
			ApplySettings(GameSettingsParameter.None);
		}
		private void SetFullScreen(bool val)
		{
			fullScreen = val;
			Screen.fullScreen = val;
			mainOptions.Event(Message.FullScreenMode, FullScreen);
		}
		/// <summary>
		/// val indexes GraphicsDefaults: 2 copies element 2's renderDistanceValue, and a value past
		/// the array throws IndexOutOfRangeException.
		/// </summary>
		private void SetClippingPlanes(int val, bool auto = false)
		{
			graphicsQualitySettings.renderDistanceQuality = val;
			graphicsQualitySettings.renderDistanceValue = GraphicsDefaults[val].renderDistanceValue;
			ApplySettings(GameSettingsParameter.ClippingPlanes,auto);
		}
		/// <summary>
		/// Stored inverted as 3 − val and used directly as masterTextureLimit, where 0 is full
		/// resolution. Val 3 stores 0; val 0 stores 3 and drops three mip levels.
		/// </summary>
		private void SetTextureQuality(int val, bool auto = false)
		{
			graphicsQualitySettings.textureQuality = 3-val;
			QualitySettings.masterTextureLimit = graphicsQualitySettings.textureQuality;
			ApplySettings(GameSettingsParameter.Textures,auto);
		}

		private void SetShadows(bool val, bool auto = false)
		{
			graphicsQualitySettings.shadows = val;
			QualitySettings.shadows = graphicsQualitySettings.shadows ? ShadowQuality.All : ShadowQuality.Disable;
			ApplySettings(GameSettingsParameter.Shadows,auto);
		}
		private void SetEffects(bool val, bool auto = false)
		{
			graphicsQualitySettings.effects = val;
			ApplySettings(GameSettingsParameter.Effects,auto);
		}
		/// <summary>
		/// With None, the four setters run with auto true, and then the Unity quality level is set
		/// from the stored level. Any other value only announces that one setting.
		/// </summary>
		public void ApplySettings(GameSettingsParameter parameter, bool auto = false)
		{
			switch (parameter)
			{
				case GameSettingsParameter.None:
				// Passing 3 − textureQuality undoes the inversion: a stored 1 passes 2, which
				// SetTextureQuality stores back as 1.
				SetTextureQuality(3-graphicsQualitySettings.textureQuality,true);
				SetEffects(graphicsQualitySettings.effects,true);
				SetClippingPlanes(graphicsQualitySettings.renderDistanceQuality,true);
				SetShadows(graphicsQualitySettings.shadows,true);
				QualitySettings.SetQualityLevel((int)graphicsQualitySettings.level, applyExpensiveChanges: true);
				mainOptions.Event(Message.SettingsUpdate);
				break;
				case GameSettingsParameter.ClippingPlanes:
				mainOptions.Event(Message.SettingsChanged, GameSettingsParameter.ClippingPlanes, graphicsQualitySettings.renderDistanceValue);
				break;
				case GameSettingsParameter.Textures:
				mainOptions.Event(Message.SettingsChanged, GameSettingsParameter.Textures, graphicsQualitySettings.textureQuality);
				break;
				case GameSettingsParameter.Effects:
				mainOptions.Event(Message.SettingsChanged, GameSettingsParameter.Effects, graphicsQualitySettings.effects);
				break;
				case GameSettingsParameter.Shadows:
				mainOptions.Event(Message.SettingsChanged, GameSettingsParameter.Shadows, graphicsQualitySettings.shadows);
				break;
			}
			// A hand edit of one setting while on a preset switches the level to Manual and sends
			// SettingsUpdate. Auto calls skip this, so a replayed preset keeps its level.
			if(!auto && parameter!=GameSettingsParameter.None && graphicsQualitySettings.level!=QualitySettingLevel.Manual)
			{
				graphicsQualitySettings.level = QualitySettingLevel.Manual;
				mainOptions.Event(Message.SettingsUpdate);
			}
		}
		/// <summary>
		/// Writes five keys. renderDistanceValue is rebuilt from its index on load, and fullScreen
		/// is not written.
		/// </summary>
		public void SaveSettings()
		{
			PlayerPrefs.SetInt("GraphicsSettings_Quality", (int)graphicsQualitySettings.level);
			PlayerPrefs.SetInt("GraphicsSettings_Shadows", graphicsQualitySettings.shadows ? 1 : 0);
			PlayerPrefs.SetInt("GraphicsSettings_Effects", graphicsQualitySettings.effects ? 1 : 0);
			PlayerPrefs.SetInt("GraphicsSettings_Textures", graphicsQualitySettings.textureQuality);
			PlayerPrefs.SetInt("GraphicsSettings_RenderDistance", graphicsQualitySettings.renderDistanceQuality);
		}
		public void LoadSettings()
		{
			
			// On a first boot (key 0 or missing), low system or graphics memory or the uwp
			// platform gets level 0, saved at once.
			if(PlayerPrefs.GetInt("FirstBoot",0)==0)
			{
				if(SystemInfo.systemMemorySize < 2400 || SystemInfo.graphicsMemorySize < 600 || StaticType.DevelopmentData.Instance<IDevelopmentData>().Platform=="uwp")
				{
					SetGraphicsQuality(0);
					SaveSettings();
					return;
				}
			}
			// Otherwise a first boot on non-mobile input gets level 3. A mobile first boot on
			// capable hardware falls through to the stored or default values.
			if(!StaticType.Input.Instance<IInput>().IsMobile && PlayerPrefs.GetInt("FirstBoot",0)==0)
			{
				Debug.LogWarning("Запуск на ПК! Установлено качество: High");
				SetGraphicsQuality(3);
				SaveSettings();
				return;
			}
			
			// Each missing key falls back to the matching value in graphicsDefaults[1].
			graphicsQualitySettings.level = (QualitySettingLevel)PlayerPrefs.GetInt("GraphicsSettings_Quality",(int)graphicsDefaults[1].level);
			graphicsQualitySettings.shadows = PlayerPrefs.GetInt("GraphicsSettings_Shadows",graphicsDefaults[1].shadows ? 1 : 0) == 1;
			graphicsQualitySettings.effects = PlayerPrefs.GetInt("GraphicsSettings_Effects",graphicsDefaults[1].effects ? 1 : 0) == 1;
			graphicsQualitySettings.textureQuality = PlayerPrefs.GetInt("GraphicsSettings_Textures",graphicsDefaults[1].textureQuality);
			graphicsQualitySettings.renderDistanceQuality = PlayerPrefs.GetInt("GraphicsSettings_RenderDistance",graphicsDefaults[1].renderDistanceQuality);
			graphicsQualitySettings.renderDistanceValue = GraphicsDefaults[graphicsQualitySettings.renderDistanceQuality].renderDistanceValue;
			ApplySettings(GameSettingsParameter.None);
		}

	}
	/// <summary>
	/// Serves both as a preset and as the live settings; textureQuality holds the inverted value
	/// that goes straight into masterTextureLimit.
	/// </summary>
	[Serializable]
	public class GraphicSettings
	{
		[SerializeField]
		private MaterialQualityLevel materialQualityLevel;
		public MaterialQualityLevel MaterialQualityLevel {get { return materialQualityLevel; }}
		public QualitySettingLevel level = QualitySettingLevel.Manual;
		[Header("Дальность прорисовки")]
		public int renderDistanceQuality = 1;
		public int renderDistanceValue = 500;
		[Space]
		public int textureQuality = 1;
		public bool shadows = true;
		public bool effects = true;
		/// <summary>
		/// In the copy, renderDistanceValue and materialQualityLevel keep their field defaults.
		/// </summary>
		public GraphicSettings Clone()
		{
			GraphicSettings cloned = new GraphicSettings();
			cloned.level = level;
			cloned.renderDistanceQuality = renderDistanceQuality;
			cloned.textureQuality=textureQuality;
			cloned.shadows=shadows;
			cloned.effects=effects;
			return cloned;
		}
	}
}
