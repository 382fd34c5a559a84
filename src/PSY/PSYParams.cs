/*
 * The parameter bag that travels with every PSY event, setup and layout request. Values are kept
 * in the order they were added and are read by type and position: Get<T>(n) is the n-th value that
 * is a T (default when there is none), so a bag of (5, "a", 7) gives Get<int>(1) == 7 and
 * Get<string>(0) == "a". Bool, Int, Float and String are the first value of their type.
 */
using System.Collections;
using System.Collections.Generic;

public class PSYParams : IEnumerable
{
    private readonly List<object> values = new List<object>();

    public PSYParams()
    {
    }

    /// <summary>The flag only marks how the bag was made; it is not one of the values.</summary>
    public PSYParams(bool log)
    {
    }

    /// <summary>A new empty bag each time, so that adding to it never changes another caller's.</summary>
    public static PSYParams Empty
    {
        get { return new PSYParams(); }
    }

    public static PSYParams New(params object[] values)
    {
        return new PSYParams().Add(values);
    }

    public bool Bool
    {
        get { return Get<bool>(); }
    }

    public int Int
    {
        get { return Get<int>(); }
    }

    public float Float
    {
        get { return Get<float>(); }
    }

    public string String
    {
        get { return Get<string>(); }
    }

    /// <summary>
    /// Adds each value; an array of a narrower type than object (say IUIServer[]) is one value, and a
    /// bag (a value's ToParam) gives its values, as the callers read them back with Get.
    /// </summary>
    public PSYParams Add(params object[] values)
    {
        if (values == null || values.GetType() != typeof(object[]))
        {
            this.values.Add(values);
            return this;
        }
        foreach (object value in values)
        {
            PSYParams nested = value as PSYParams;
            if (nested != null)
            {
                this.values.AddRange(nested.values);
            }
            else
            {
                this.values.Add(value);
            }
        }
        return this;
    }

    /// <summary>The n-th value of type T; the fallback (if it is a T) or default(T) when there is none.</summary>
    public T Get<T>(int n = 0, object fallback = null, bool silent = false)
    {
        foreach (object value in values)
        {
            if (value is T found && n-- == 0)
            {
                return found;
            }
        }
        return fallback is T t ? t : default(T);
    }

    public bool Contains<T>(bool silent = false)
    {
        foreach (object value in values)
        {
            if (value is T)
            {
                return true;
            }
        }
        return false;
    }

    public List<T> GetList<T>()
    {
        List<T> list = new List<T>();
        foreach (object value in values)
        {
            if (value is T found)
            {
                list.Add(found);
            }
        }
        return list;
    }

    /// <summary>Replaces the n-th value of the same type as the given one, or adds it when there is none.</summary>
    public PSYParams Set(object value, int n = 0)
    {
        for (int i = 0; i < values.Count; i++)
        {
            if (values[i] != null && value != null && values[i].GetType() == value.GetType() && n-- == 0)
            {
                values[i] = value;
                return this;
            }
        }
        values.Add(value);
        return this;
    }

    /// <summary>The values as the argument array of a game message.</summary>
    public object[] GetParam()
    {
        return values.ToArray();
    }

    public IEnumerator GetEnumerator()
    {
        return values.GetEnumerator();
    }

    public override string ToString()
    {
        List<string> parts = new List<string>();
        foreach (object value in values)
        {
            parts.Add(value == null ? "null" : value.ToString());
        }
        return "(" + string.Join(", ", parts) + ")";
    }
}
