/*
 * A number kept in PlayerPrefs under its key.
 */
using RENRELOR;
using UnityEngine;

public class SaveFloat : SaveParameter
{
    private float value;

    public SaveFloat(SaveKey key, float value)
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
        this.value = System.Convert.ToSingle(value);
    }

    public override void SaveToSystem()
    {
        PlayerPrefs.SetFloat(KeyString, value);
    }

    public override void LoadFromSystem()
    {
        value = PlayerPrefs.GetFloat(KeyString, value);
    }
}
