using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A value kept in PlayerPrefs under its key.
/// </summary>
public class SavedValue<T>
{
    readonly string _key;
    readonly T _defaultValue;

    public SavedValue(string key, T defaultValue)
    {
        _key = key;
        _defaultValue = defaultValue;
    }

    public T value
    {
        get
        {
            if (!PlayerPrefs.HasKey(_key)) return _defaultValue;
            return (T)Convert.ChangeType(PlayerPrefs.GetString(_key), typeof(T), CultureInfo.InvariantCulture);
        }
        set
        {
            PlayerPrefs.SetString(_key, Convert.ToString(value, CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }
    }
}
