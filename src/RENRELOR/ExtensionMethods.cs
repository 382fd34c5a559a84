/*
 * Shared helpers of the game, used as extension methods and, for some, as static calls
 * (ExtensionMethods.Instance(...), ExtensionMethods.AddSubscriber(...)).
 * - StaticType: the service of a slot (Instance, Instance<T>) and subscriptions addressed to a slot
 *   (AddSubscriber, RemoveSubscriber), all through StaticContainer. The untyped Instance is dynamic,
 *   because its callers use it as the service's own interface (StaticType.Input.Instance().IsMobile).
 * - Message parameters: parameters.Get<T>(n) is the n-th parameter that is a T, default(T) when
 *   there is none; Set<T>(value, n) replaces it.
 * - Server data (Dictionary<string, object> as parsed from JSON): Extract, ExtractOrDefault (numbers
 *   converted to the asked type, enums from their number or name), prices and settings.
 * - Text: Translate (localized through PSYGUI), FormatString (rich-text tags), times as text.
 * - Values as PSYParams (ToParam), random picks, Photon message targets, JSON text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace RENRELOR
{
    public static class ExtensionMethods
    {
        private static MaterialQualityLevel materialQuality;

        #region StaticType

        public static dynamic Instance(this StaticType type)
        {
            return StaticContainer.Get(type);
        }

        public static T Instance<T>(this StaticType type)
        {
            return StaticContainer.Get<T>(type);
        }

        public static void AddSubscriber(this StaticType type, ISubscriber subscriber)
        {
            StaticContainer.AddSubscriber(type, subscriber);
        }

        public static void RemoveSubscriber(this StaticType type, ISubscriber subscriber)
        {
            StaticContainer.RemoveSubscriber(type, subscriber);
        }

        #endregion StaticType

        #region Parameters

        /// <summary>The n-th element that is a T; default(T) when there is none.</summary>
        public static T Get<T>(this object[] parameters, int n = 0)
        {
            if (parameters == null)
            {
                return default(T);
            }
            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i] is T && n-- == 0)
                {
                    return (T)parameters[i];
                }
            }
            return default(T);
        }

        /// <summary>Replaces the n-th element that is a T; false when there is none.</summary>
        public static bool Set<T>(this object[] parameters, T value, int n = 0)
        {
            if (parameters == null)
            {
                return false;
            }
            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i] is T && n-- == 0)
                {
                    parameters[i] = value;
                    return true;
                }
            }
            return false;
        }

        public static string ToFullString(this object[] parameters)
        {
            if (parameters == null)
            {
                return "null";
            }
            string[] parts = new string[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                parts[i] = ToText(parameters[i]);
            }
            return "[" + string.Join(", ", parts) + "]";
        }

        public static string ToStringFull(this object[] parameters)
        {
            return ToFullString(parameters);
        }

        public static string ToStringF(this IEnumerable list)
        {
            return ToText(list);
        }

        private static string ToText(object value)
        {
            if (value == null)
            {
                return "null";
            }
            if (value is string)
            {
                return (string)value;
            }
            IEnumerable enumerable = value as IEnumerable;
            if (enumerable == null)
            {
                return value.ToString();
            }
            List<string> parts = new List<string>();
            foreach (object item in enumerable)
            {
                parts.Add(ToText(item));
            }
            return "{" + string.Join(", ", parts) + "}";
        }

        public static PSYParams ToParam(this object value)
        {
            return PSYTools.ToParam(value);
        }

        #endregion Parameters

        #region Server data

        /// <summary>Reads key as a T into value; false (and value unchanged) when it is absent or does not convert.</summary>
        public static bool Extract<T>(this Dictionary<string, object> dict, string key, ref T value, bool silent = false)
        {
            object raw;
            T converted;
            if (dict != null && dict.TryGetValue(key, out raw) && TryConvert(raw, out converted))
            {
                value = converted;
                return true;
            }
            if (!silent)
            {
                Debug.LogWarning("Extract: no '" + key + "' of type " + typeof(T).Name);
            }
            return false;
        }

        public static T ExtractOrDefault<T>(this Dictionary<string, object> dict, string key, T defaultValue = default(T))
        {
            object raw;
            T converted;
            if (dict != null && dict.TryGetValue(key, out raw) && TryConvert(raw, out converted))
            {
                return converted;
            }
            return defaultValue;
        }

        /// <summary>JSON numbers come as long or double, enums as their number or name.</summary>
        private static bool TryConvert<T>(object raw, out T value)
        {
            value = default(T);
            if (raw is T)
            {
                value = (T)raw;
                return true;
            }
            if (raw == null)
            {
                return !typeof(T).IsValueType;
            }
            try
            {
                Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (type.IsEnum)
                {
                    value = (T)(raw is string ? Enum.Parse(type, (string)raw, true) : Enum.ToObject(type, Convert.ToInt64(raw, CultureInfo.InvariantCulture)));
                    return true;
                }
                if (type == typeof(string))
                {
                    value = (T)(object)Convert.ToString(raw, CultureInfo.InvariantCulture);
                    return true;
                }
                if (raw is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                {
                    value = (T)Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>A price as the data gives it: {"currency": CurrencyType, "value": amount}.</summary>
        public static CurrencyValue GetPrice(this Dictionary<string, object> dict)
        {
            return new CurrencyValue(dict.ExtractOrDefault("currency", CurrencyType.Silver), dict.ExtractOrDefault("value", 0f));
        }

        /// <summary>The "settings" list of a unit, consumable or buff: each {"setting": key, "value": {min, current, max}}.</summary>
        public static List<SettingServer> GetSettingsFromResponce(this Dictionary<string, object> dict)
        {
            List<SettingServer> settings = new List<SettingServer>();
            List<object> list = dict.ExtractOrDefault<List<object>>("settings");
            if (list == null)
            {
                return settings;
            }
            for (int i = 0; i < list.Count; i++)
            {
                Dictionary<string, object> row = list[i] as Dictionary<string, object>;
                SettingServer setting = row;
                if (setting != null)
                {
                    settings.Add(setting);
                }
            }
            return settings;
        }

        public static string DebugString<TKey, TValue>(this Dictionary<TKey, TValue> dict, string separator)
        {
            if (dict == null)
            {
                return "null";
            }
            List<string> parts = new List<string>();
            foreach (KeyValuePair<TKey, TValue> pair in dict)
            {
                parts.Add(pair.Key + ": " + ToText(pair.Value));
            }
            return string.Join(separator, parts);
        }

        /// <summary>The first key holding value; default when none does.</summary>
        public static TKey GetKeyByValue<TKey, TValue>(this Dictionary<TKey, TValue> dict, TValue value)
        {
            foreach (KeyValuePair<TKey, TValue> pair in dict)
            {
                if (EqualityComparer<TValue>.Default.Equals(pair.Value, value))
                {
                    return pair.Key;
                }
            }
            return default(TKey);
        }

        public static string Serialize(List<Dictionary<string, object>> list)
        {
            return MiniJSON.Json.Serialize(list);
        }

        #endregion Server data

        #region Text

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static string Translate(this string key)
        {
            return PSYGUI.Localize(key);
        }

        /// <summary>Wraps the text in rich-text tags: "color:green;b".</summary>
        public static string FormatString(this string text, string style)
        {
            return RichText.RichString(text, style);
        }

        public static string FormatString(this string text, Color color)
        {
            return RichText.RichString(text, "color:" + color.ToHex());
        }

        /// <summary>"#rrggbbaa", as rich-text colour tags take it.</summary>
        public static string ToHex(this Color color)
        {
            return "#" + HexByte(color.r) + HexByte(color.g) + HexByte(color.b) + HexByte(color.a);
        }

        private static string HexByte(float channel)
        {
            return Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f).ToString("X2");
        }

        public static Sprite LoadSprite(this string name, bool silent = false)
        {
            return ARGUETools.LoadSprite(name, silent);
        }

        public static string GetTimeString(this int seconds)
        {
            return PSYTools.GetTimeString(seconds);
        }

        public static string GetTimeString(this DateTime time)
        {
            return time.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static string GetDigitTimeString(this int seconds, int digits, bool overflow = false, bool separator = true)
        {
            return PSYTools.GetDigitTimeString(seconds, digits, overflow, separator);
        }

        /// <summary>Seconds as "mm:ss".</summary>
        public static string ToTime(this int seconds)
        {
            return PSYTools.GetDigitTimeString(seconds, 4, true);
        }

        public static float GetCenteredItemsPosition(this int count, int index, float size, float spacing)
        {
            return PSYTools.GetCenteredItemsPosition(count, index, size, spacing);
        }

        public static float Round(this float value, int digits)
        {
            return (float)Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        #endregion Text

        #region Random

        public static T GetAtRandom<T>(this List<T> list)
        {
            return list == null || list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
        }

        public static T GetRandom<T>(this T[] array)
        {
            return array == null || array.Length == 0 ? default(T) : array[UnityEngine.Random.Range(0, array.Length)];
        }

        /// <summary>Camouflages and decals for a unit: the installed one first, then those bought, then the rest, each group in its order.</summary>
        public static void Sort(this List<IUIConsumable> list, IUIUnit unit)
        {
            SortByStatus(list, unit.GetConsumableStatus);
        }

        public static void Sort(this List<IUIConsumable> list, IUnitHangar unit)
        {
            SortByStatus(list, unit.GetConsumableStatus);
        }

        private static void SortByStatus(List<IUIConsumable> list, Func<int, Status> status)
        {
            List<IUIConsumable> sorted = new List<IUIConsumable>();
            foreach (Status first in new[] { Status.Installed, Status.Bought })
            {
                sorted.AddRange(list.FindAll(x => status(x.ID) == first));
            }
            sorted.AddRange(list.FindAll(x => !sorted.Contains(x)));
            list.Clear();
            list.AddRange(sorted);
        }

        #endregion Random

        #region Unity values

        /// <summary>The angle in degrees from this direction to the other, seen around the axis: positive counter-clockwise.</summary>
        public static float AngleSigned(this Vector3 from, Vector3 to, Vector3 axis)
        {
            return (float)(Math.Atan2(Vector3.Dot(axis, Vector3.Cross(from, to)), Vector3.Dot(from, to)) * 180.0 / Math.PI);
        }

        public static Color SetAlpha(this Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }

        #endregion Unity values

        #region Game objects

        /// <summary>The object receives Photon's callbacks (joined room, player connected...).</summary>
        public static void AddPhotonTarget(this GameObject target)
        {
            PhotonNetwork.SendMonoMessageTargets.Add(target);
        }

        public static void RemovePhotonTarget(this GameObject target)
        {
            PhotonNetwork.SendMonoMessageTargets.Remove(target);
        }

        /// <summary>Nothing is drawn here: the chosen material quality is only kept.</summary>
        public static void ChangeMaterialQuality(this MaterialQualityLevel level)
        {
            materialQuality = level;
        }

        public static T GetWorkConsumable<T>(this IConsumableEntity entity)
        {
            return (T)entity.GetWorkConsumable();
        }

        public static Sprite GetPriceIcon(this CurrencyType type)
        {
            return ARGUETools.GetPriceIcon(type);
        }

        public static Setting GetSettingName(this VehicleParameter parameter)
        {
            return (Setting)Enum.Parse(typeof(Setting), parameter.ToString());
        }

        #endregion Game objects
    }
}
