/*
 * A text kept in PlayerPrefs under its key.
 */
using RENRELOR;
using UnityEngine;

public class SaveString : SaveParameter
{
    private string value;

    public SaveString(SaveKey key, string value)
    {
        this.key = key;
        this.value = value;
    }

    public override object Get()
    {
        return value;
    }

    public override void Set(object value)
    {
        this.value = (string)value;
    }

    public override void SaveToSystem()
    {
        PlayerPrefs.SetString(KeyString, value);
    }

    public override void LoadFromSystem()
    {
        value = PlayerPrefs.GetString(KeyString, value);
    }
}
