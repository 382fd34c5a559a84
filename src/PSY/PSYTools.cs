/*
 * Helpers the screens share: number, time and roman-numeral formatting, enum lists, random picks,
 * centred layout of a row of items, and wrapping a value in a PSYParams.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class PSYTools
{
    /// <summary>A whole amount with its thousands grouped: 1234567 gives "1 234 567".</summary>
    public static string CurrencyFormat(double value, bool separator = true)
    {
        string digits = Math.Round(value).ToString("0");
        return separator ? InsertSeparator(digits, " ") : digits;
    }

    /// <summary>Puts the separator between each group of three whole digits from the right: ("-12345.5", ",") gives "-12,345.5".</summary>
    public static string InsertSeparator(string number, string separator)
    {
        int start = number.StartsWith("-") ? 1 : 0;
        int end = number.IndexOf('.') < 0 ? number.Length : number.IndexOf('.');
        StringBuilder result = new StringBuilder(number);
        for (int i = end - 3; i > start; i -= 3)
        {
            result.Insert(i, separator);
        }
        return result.ToString();
    }

    public static int EnumSize(Type type)
    {
        return Enum.GetValues(type).Length;
    }

    public static List<T> EnumToObjectList<T>(Type type)
    {
        List<T> list = new List<T>();
        foreach (object value in Enum.GetValues(type))
        {
            list.Add((T)value);
        }
        return list;
    }

    public static List<string> EnumToStringList(Type type)
    {
        return new List<string>(Enum.GetNames(type));
    }

    public static T ToEnum<T>(string name)
    {
        return (T)Enum.Parse(typeof(T), name, true);
    }

    public static List<T> ToList<T>(T[] array)
    {
        return array == null ? null : new List<T>(array);
    }

    public static PSYParams ToParam(object value)
    {
        return new PSYParams().Add(value);
    }

    public static T GetAtRandom<T>(List<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>Shuffles the list in place (Fisher-Yates) with UnityEngine.Random, so a seeded InitState gives the same order.</summary>
    public static void Shuffle<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    /// <summary>0 to max-1, or -max to max when symmetric.</summary>
    public static int GetRandom(int max, bool symmetric = false)
    {
        return symmetric ? UnityEngine.Random.Range(-max, max + 1) : UnityEngine.Random.Range(0, max);
    }

    /// <summary>0 to max, or -max to max when symmetric.</summary>
    public static float GetRandomF(float max, bool symmetric = false)
    {
        return UnityEngine.Random.Range(symmetric ? -max : 0f, max);
    }

    public static bool _50x50()
    {
        return UnityEngine.Random.value < 0.5f;
    }

    public static Color SetAlpha(Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }

    /// <summary>
    /// Where the index-th of count items of the given size and spacing sits when the row is centred
    /// on 0, moved by offset, along direction (1 or -1): 3 items of 100 with 10 between sit at
    /// -110, 0 and 110.
    /// </summary>
    public static float GetCenteredItemsPosition(int count, int index, float size, float spacing, float offset = 0f, int direction = 1)
    {
        float total = count * size + (count - 1) * spacing;
        return offset + direction * (-total / 2f + size / 2f + index * (size + spacing));
    }

    public static string GetRomanNumber(int number)
    {
        int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
        string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < values.Length; i++)
        {
            for (; number >= values[i]; number -= values[i])
            {
                result.Append(numerals[i]);
            }
        }
        return result.ToString();
    }

    /// <summary>
    /// A duration as its largest units, at most parts of them, from days down to seconds: 93784 s
    /// with parts 2 gives "1d 2h". Without labels the parts are joined by ':'; without days, or
    /// with hideHour, the larger units fold into the next smaller one; pad gives two digits each.
    /// </summary>
    public static string GetTimeString(int seconds, int parts = 2, bool labels = true, bool days = true, bool pad = false, bool space = true, bool hideHour = false)
    {
        seconds = Mathf.Max(0, seconds);
        int[] sizes = { 86400, 3600, 60, 1 };
        string[] names = { "d", "h", "m", "s" };
        bool[] used = { days && !hideHour, !hideHour, true, true };
        List<string> shown = new List<string>();
        for (int i = 0; i < sizes.Length && shown.Count < parts; i++)
        {
            if (!used[i])
            {
                continue;
            }
            int amount = seconds / sizes[i];
            seconds -= amount * sizes[i];
            if (amount == 0 && shown.Count == 0 && i < sizes.Length - 1)
            {
                continue;
            }
            shown.Add((pad ? amount.ToString("00") : amount.ToString()) + (labels ? names[i] : string.Empty));
        }
        return string.Join(labels ? (space ? " " : string.Empty) : ":", shown);
    }

    /// <summary>
    /// A clock face of digits/2 two-digit groups from seconds up: (125, 4) gives "02:05". The top
    /// group wraps unless overflow lets it take the rest: (3725, 4, true) gives "62:05".
    /// </summary>
    public static string GetDigitTimeString(int seconds, int digits, bool overflow = false, bool separator = true)
    {
        seconds = Mathf.Max(0, seconds);
        int groups = Mathf.Max(1, digits / 2);
        int[] sizes = { 60, 60, 24 };
        List<string> shown = new List<string>();
        for (int i = 0; i < groups; i++)
        {
            bool top = i == groups - 1;
            int size = i < sizes.Length ? sizes[i] : int.MaxValue;
            int amount = top && overflow ? seconds : seconds % size;
            seconds /= size;
            shown.Insert(0, amount.ToString("00"));
        }
        return string.Join(separator ? ":" : string.Empty, shown);
    }

    /// <summary>Whole days in the given seconds, with the localized word for days when label is set and a leading "+" when plus is.</summary>
    public static string GetLocatizedDays(int seconds, bool label = true, bool plus = false)
    {
        string days = (plus ? "+" : string.Empty) + Mathf.RoundToInt(seconds / 86400f);
        return label ? days + " " + PSYGUI.Localize("UI_Days") : days;
    }
}
