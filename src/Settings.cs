/*
 * The parameters of a unit, consumable, buff or crew level: an ordered list of (Setting, Clamper)
 * pairs, reachable by position (GetName(i), this[i]) and by name (this[name]). The pairs are kept in
 * two serialized lists, so the settings survive Unity's serialization; Init rebuilds the lookup by
 * name after the lists were filled from outside.
 * this[name] is null-free: a missing name gives a fresh zero value that is not stored, unless asked
 * with add = true, which stores it. Settings + Settings is a new Settings with the values of both,
 * summed where both have the same name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RENRELOR;
using UnityEngine;

[Serializable]
public class Settings
{
    [SerializeField]
    private List<Setting> names = new List<Setting>();
    [SerializeField]
    private List<Clamper> values = new List<Clamper>();

    private Dictionary<Setting, int> indexes;

    public List<Setting> Names
    {
        get { return names; }
    }

    public List<Clamper> Values
    {
        get { return values; }
    }

    public int Count
    {
        get { return names.Count; }
    }

    public Clamper this[int index]
    {
        get { return values[index]; }
        set { values[index] = value; }
    }

    public Clamper this[Setting name]
    {
        get { return this[name, false]; }
        set { this[name, true] = value; }
    }

    /// <summary>With add, a missing name is stored (get: as zero; set: appended); without it, get gives a zero value not stored and set only replaces.</summary>
    public Clamper this[Setting name, bool add]
    {
        get
        {
            int index = IndexOf(name);
            if (index >= 0)
            {
                return values[index];
            }
            return add ? Add(name, Clamper.Zero) : Clamper.Zero;
        }
        set
        {
            int index = IndexOf(name);
            if (index >= 0)
            {
                values[index] = value;
            }
            else if (add)
            {
                AddUnsafe(name, value);
            }
        }
    }

    /// <summary>Rebuilds the lookup by name; with warn, a name listed twice is reported (the first one counts).</summary>
    public void Init(bool warn = true)
    {
        indexes = new Dictionary<Setting, int>();
        for (int i = 0; i < names.Count; i++)
        {
            if (indexes.ContainsKey(names[i]))
            {
                if (warn)
                {
                    Debug.LogWarning("Setting " + names[i] + " is listed twice");
                }
                continue;
            }
            indexes.Add(names[i], i);
        }
    }

    public bool Contains(Setting name)
    {
        return IndexOf(name) >= 0;
    }

    public Setting GetName(int index)
    {
        return names[index];
    }

    /// <summary>Stores the value under the name, replacing the one there; gives the stored value.</summary>
    public Clamper Add(Setting name, Clamper value)
    {
        int index = IndexOf(name);
        if (index >= 0)
        {
            values[index] = value;
            return value;
        }
        AddUnsafe(name, value);
        return value;
    }

    /// <summary>Appends the pair without looking for the name.</summary>
    public void AddUnsafe(Setting name, Clamper value)
    {
        names.Add(name);
        values.Add(value);
        if (indexes != null && !indexes.ContainsKey(name))
        {
            indexes.Add(name, names.Count - 1);
        }
    }

    /// <summary>Takes the other's value for each of its names.</summary>
    public void Replace(Settings other)
    {
        for (int i = 0; i < other.Count; i++)
        {
            Add(other.GetName(i), other[i].Clone());
        }
    }

    /// <summary>Each value that the other names grows by its share: a value of 10 and a delta of 0.2 give 12.</summary>
    public void AdditionByPercent(Settings delta)
    {
        for (int i = 0; i < delta.Count; i++)
        {
            int index = IndexOf(delta.GetName(i));
            if (index >= 0)
            {
                values[index].Summ(values[index] * delta[i]);
            }
        }
    }

    /// <summary>Multiplies every value by the factor's value (its Max).</summary>
    public void Multiply(Clamper factor)
    {
        for (int i = 0; i < values.Count; i++)
        {
            values[i].Multiply(factor);
        }
    }

    /// <summary>A copy whose values can be changed on their own.</summary>
    public Settings Clone()
    {
        Settings clone = new Settings();
        for (int i = 0; i < names.Count; i++)
        {
            clone.AddUnsafe(names[i], values[i] == null ? null : values[i].Clone());
        }
        clone.Init(false);
        return clone;
    }

    /// <summary>"HP: 0/80/100; Damage: ..." for the named settings.</summary>
    public string ToLineString(params Setting[] shown)
    {
        StringBuilder line = new StringBuilder();
        for (int i = 0; i < shown.Length; i++)
        {
            line.Append(i == 0 ? string.Empty : "; ").Append(shown[i]).Append(": ").Append(Contains(shown[i]) ? this[shown[i]].ToString() : "-");
        }
        return line.ToString();
    }

    public static Settings operator +(Settings a, Settings b)
    {
        Settings sum = a.Clone();
        for (int i = 0; i < b.Count; i++)
        {
            int index = sum.IndexOf(b.GetName(i));
            if (index >= 0)
            {
                sum.values[index] = sum.values[index] + b[i];
            }
            else
            {
                sum.AddUnsafe(b.GetName(i), b[i].Clone());
            }
        }
        return sum;
    }

    private int IndexOf(Setting name)
    {
        if (indexes == null || indexes.Count > names.Count)
        {
            Init(false);
        }
        int index;
        if (indexes.TryGetValue(name, out index) && index < names.Count && names[index] == name)
        {
            return index;
        }
        for (int i = 0; i < names.Count; i++)
        {
            if (names[i] == name)
            {
                indexes[name] = i;
                return i;
            }
        }
        return -1;
    }
}
