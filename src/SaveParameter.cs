/*
 * One value the game keeps between runs in PlayerPrefs, under a key made of SaveKeys. A parameter
 * may have a deeper one (SetDepth), which makes a path: the unit saver (Unit, 5) with the crew
 * parameter below it keeps its value under "Unit_5_Crew". Save stores this parameter's value under
 * the key at the end of its path; Load reads it back from there. SaveInt, SaveString and SaveFloat
 * read and write their own kind of value.
 */
using RENRELOR;

public abstract class SaveParameter
{
    protected SaveKey key;

    private string path = string.Empty;
    private SaveParameter depth;

    public string KeyString
    {
        get { return path + key; }
    }

    public object Value
    {
        get { return Get(); }
        set { Set(value); }
    }

    public abstract object Get();

    public abstract void Set(object value);

    public abstract void SaveToSystem();

    public abstract void LoadFromSystem();

    /// <summary>Puts the parameter at the end of this one's path, under this one's key and value.</summary>
    public void SetDepth(SaveParameter deeper)
    {
        if (depth != null)
        {
            depth.SetDepth(deeper);
            return;
        }
        deeper.path = KeyString + "_" + Get() + "_";
        depth = deeper;
    }

    /// <summary>Stores this parameter's value under the key at the end of its path.</summary>
    public void Save()
    {
        SaveParameter last = Last;
        if (last != this)
        {
            last.Set(Get());
        }
        last.SaveToSystem();
    }

    /// <summary>The value kept under the key at the end of the path, or the default when none is kept.</summary>
    public int Load(int defaultValue)
    {
        SaveParameter last = Last;
        last.Set(defaultValue);
        last.LoadFromSystem();
        return (int)last.Get();
    }

    private SaveParameter Last
    {
        get { return depth == null ? this : depth.Last; }
    }
}
