/*
 * A value with its bounds: Min, Current and Max. It serves as a countdown timer (Refresh fills it to
 * Max, counting down to Min makes it Minimum, Reset empties it to Min), as a bar (Percent of the way
 * from Min to Max) and as a game parameter, whose value is its Max (a unit's damage, armor, speed).
 * Current is not clamped on its own; Clamp and Plus keep it within the bounds.
 * A Clamper is shared by reference: "timer -= 1" and "value += 0.5f" change Current of the same
 * object, while Clamper + Clamper (and -, *) give a new one, bound by bound; Summ and Subtract
 * change this one bound by bound, Multiply scales it by the other's value (its Max: a share of a
 * unit's parameter, a crew multiplier). Read as a number it is its Current.
 * From the server it comes as {"min", "current", "max"}.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[Serializable]
public class Clamper
{
    [SerializeField]
    private float min;
    [SerializeField]
    private float current;
    [SerializeField]
    private float max;

    public Clamper()
    {
    }

    /// <summary>A full timer or a parameter: 0 .. value, at value.</summary>
    public Clamper(float value) : this(0f, value, value)
    {
    }

    /// <summary>0 .. max, at current.</summary>
    public Clamper(float current, float max) : this(0f, current, max)
    {
    }

    public Clamper(float min, float current, float max)
    {
        this.min = min;
        this.current = current;
        this.max = max;
    }

    /// <summary>A new zero value each time, so that changing it changes nobody else's.</summary>
    public static Clamper Zero
    {
        get { return new Clamper(); }
    }

    public float Min
    {
        get { return min; }
        set { min = value; }
    }

    public float Current
    {
        get { return current; }
        set { current = value; }
    }

    public float Max
    {
        get { return max; }
        set { max = value; }
    }

    /// <summary>Current's share of the way from Min to Max (0 when the bounds are equal).</summary>
    public float Percent
    {
        get { return Mathf.Approximately(max, min) ? 0f : (current - min) / (max - min); }
    }

    /// <summary>Down to Min: a timer that has run out.</summary>
    public bool Minimum
    {
        get { return current <= min; }
    }

    /// <summary>Up to Max.</summary>
    public bool Peaked
    {
        get { return current >= max; }
    }

    public bool IsZero
    {
        get { return min == 0f && current == 0f && max == 0f; }
    }

    /// <summary>The value at the given share of the way from Min to Max.</summary>
    public float GetByPercent(float percent)
    {
        return min + (max - min) * percent;
    }

    /// <summary>Fills Current up to Max.</summary>
    public void Refresh()
    {
        current = max;
    }

    /// <summary>Empties Current down to Min.</summary>
    public void Reset()
    {
        current = min;
    }

    public void Clamp()
    {
        current = Mathf.Clamp(current, min, max);
    }

    /// <summary>Moves Current by delta, within the bounds.</summary>
    public void Plus(float delta)
    {
        current = Mathf.Clamp(current + delta, min, max);
    }

    /// <summary>Takes the other's bounds and value.</summary>
    public void Set(Clamper other)
    {
        Set(other.min, other.current, other.max);
    }

    /// <summary>A full timer or parameter of the given value, as new Clamper(value) makes it.</summary>
    public void Set(float value)
    {
        Set(0f, value, value);
    }

    public void Set(float min, float current, float max)
    {
        this.min = min;
        this.current = current;
        this.max = max;
    }

    public void Summ(Clamper other)
    {
        Set(min + other.min, current + other.current, max + other.max);
    }

    public void Subtract(Clamper other)
    {
        Set(min - other.min, current - other.current, max - other.max);
    }

    public void Multiply(Clamper other)
    {
        Set(min * other.max, current * other.max, max * other.max);
    }

    public Clamper Clone()
    {
        return new Clamper(min, current, max);
    }

    public static Clamper operator +(Clamper a, Clamper b)
    {
        return new Clamper(a.min + b.min, a.current + b.current, a.max + b.max);
    }

    public static Clamper operator -(Clamper a, Clamper b)
    {
        return new Clamper(a.min - b.min, a.current - b.current, a.max - b.max);
    }

    public static Clamper operator *(Clamper a, Clamper b)
    {
        return new Clamper(a.min * b.min, a.current * b.current, a.max * b.max);
    }

    /// <summary>Moves Current of the same Clamper.</summary>
    public static Clamper operator +(Clamper a, float delta)
    {
        a.current += delta;
        return a;
    }

    /// <summary>Moves Current of the same Clamper.</summary>
    public static Clamper operator -(Clamper a, float delta)
    {
        a.current -= delta;
        return a;
    }

    /// <summary>Read as a number it is its Current (an amount left, a delta).</summary>
    public static implicit operator float(Clamper value)
    {
        return value.current;
    }

    public static explicit operator Clamper(Dictionary<string, object> dict)
    {
        return new Clamper(ToFloat(dict, "min"), ToFloat(dict, "current"), ToFloat(dict, "max"));
    }

    private static float ToFloat(Dictionary<string, object> dict, string key)
    {
        object value;
        return dict.TryGetValue(key, out value) && value != null ? Convert.ToSingle(value, CultureInfo.InvariantCulture) : 0f;
    }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}", min, current, max);
    }
}
