/*
 * SetData and GetData branch on the same types, so a value saved with one T reads back when asked
 * with that same T. A missing key returns the default.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Typed PlayerPrefs: int, float and string as themselves, bool as 0/1, double (and any other
/// convertible type) as an invariant round-trip string, so a double keeps its full value.
/// </summary>
public static class PlayerPrefsTools
{
    public static T GetData<T>(string key, T defValue)
    {
        // A key that was never saved returns defValue without reading any typed slot.
        if (!PlayerPrefs.HasKey(key))
        {
            return defValue;
        }
        Type type = typeof(T);
        if (type == typeof(int))
        {
            return (T)(object)PlayerPrefs.GetInt(key);
        }
        if (type == typeof(float))
        {
            return (T)(object)PlayerPrefs.GetFloat(key);
        }
        if (type == typeof(bool))
        {
            return (T)(object)(PlayerPrefs.GetInt(key) != 0);
        }
        if (type == typeof(string))
        {
            return (T)(object)PlayerPrefs.GetString(key);
        }
        // Doubles and other types land here: the stored string is parsed with the invariant
        // culture. For example, GameApp's saved leave time comes back as a double.
        try
        {
            return (T)Convert.ChangeType(PlayerPrefs.GetString(key), type, CultureInfo.InvariantCulture);
        }
        catch (FormatException)
        {
            // A stored string that cannot be parsed as T yields the caller's default instead of
            // throwing.
            return defValue;
        }
    }

    public static void SetData<T>(string key, T value)
    {
        object v = value;
        if (v is int)
        {
            PlayerPrefs.SetInt(key, (int)v);
        }
        else if (v is float)
        {
            PlayerPrefs.SetFloat(key, (float)v);
        }
        else if (v is bool)
        {
            PlayerPrefs.SetInt(key, (bool)v ? 1 : 0);
        }
        else if (v is double)
        {
            // "R" with the invariant culture writes a dot decimal separator on every device
            // locale, matching the invariant parse in GetData.
            PlayerPrefs.SetString(key, ((double)v).ToString("R", CultureInfo.InvariantCulture));
        }
        else
        {
            PlayerPrefs.SetString(key, Convert.ToString(v, CultureInfo.InvariantCulture));
        }
    }
}
