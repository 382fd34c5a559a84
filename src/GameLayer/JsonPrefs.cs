/*
 * Reads typed values out of a parsed JSON object (MiniJSON shapes: Dictionary<string, object>,
 * List<object>, long, double, bool, string). A missing key, or a value of another shape, gives
 * the default. A null object reads as an empty one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RENRELOR;

public class JsonPrefs
{
    private readonly Dictionary<string, object> dict;

    public JsonPrefs(Dictionary<string, object> dict)
    {
        this.dict = dict ?? new Dictionary<string, object>();
    }

    public bool Contains(string key)
    {
        return dict.ContainsKey(key);
    }

    public bool ValueBool(string key, bool defaultValue = false)
    {
        object value;

        if (!dict.TryGetValue(key, out value) || value == null)
        {
            return defaultValue;
        }

        try
        {
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }

    public int ValueInt(string key, int defaultValue = 0)
    {
        double value;

        return TryNumber(key, out value) ? (int)value : defaultValue;
    }

    public float ValueFloat(string key, float defaultValue = 0f)
    {
        double value;

        return TryNumber(key, out value) ? (float)value : defaultValue;
    }

    public double ValueDouble(string key, double defaultValue = 0.0)
    {
        double value;

        return TryNumber(key, out value) ? value : defaultValue;
    }

    public List<object> ValueObjectList(string key)
    {
        return ValueObjectList(key, new List<object>());
    }

    public List<object> ValueObjectList(string key, List<object> defaultValue)
    {
        object value;

        if (dict.TryGetValue(key, out value) && value is List<object>)
        {
            return (List<object>)value;
        }

        return defaultValue;
    }

    public Dictionary<string, object> ValueObjectDict(string key)
    {
        object value;

        if (dict.TryGetValue(key, out value) && value is Dictionary<string, object>)
        {
            return (Dictionary<string, object>)value;
        }

        return new Dictionary<string, object>();
    }

    /// <summary>
    /// A price object ({"currency", "value"}) as a CurrencyValue.
    /// </summary>
    public CurrencyValue ValuePrice(string key)
    {
        return ValueObjectDict(key).GetPrice();
    }

    private bool TryNumber(string key, out double number)
    {
        object value;

        number = 0.0;

        if (!dict.TryGetValue(key, out value) || value == null || value is bool)
        {
            return false;
        }

        try
        {
            number = Convert.ToDouble(value, CultureInfo.InvariantCulture);

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
