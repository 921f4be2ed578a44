/*
 * Extension helpers for Unity components, random picks and clamping, plus readers that turn
 * loosely typed values from decoded JSON tables into ints, strings and arrays. The readers fall
 * back to a default rather than throw on a missing key or an unexpected type, so callers can read
 * optional fields without checks.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Extensions
{
    public static void SetActive(this Component component, bool value)
    {
        component.gameObject.SetActive(value);
    }

    public static bool GetActive(this Component component)
    {
        return component.gameObject.activeSelf;
    }

    public static void SetActive(this GameObject[] objects, bool value)
    {
        foreach (var obj in objects)
            obj.SetActive(value);
    }

    public static T RandomItem<T>(this List<T> list)
    {
        // The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
        // Count - 1 and the list must not be empty.
        return list[Random.Range(0, list.Count)];
    }

    public static T RandomItem<T>(this T[] array)
    {
        return array[Random.Range(0, array.Length)];
    }

    public static float Between(this float value, float min, float max)
    {
        // For example, 5 with range 0..3 gives 3, -1 gives 0 and 2 stays 2.
        return value < min ? min : value > max ? max : value;
    }

    #region MiniJSON data

    /// <summary>
    /// Numbers come as double from JSON and as int or long from code; anything else gives def.
    /// </summary>
    public static int ToInt(this object value, int def)
    {
        double result;
        // A boxed number can only be unboxed to its exact type, so each type is tested before its
        // cast.
        if (value is int)
            return (int)value;
        if (value is long)
            return (int)(long)value;
        // Doubles are truncated toward zero, so 2.9 gives 2 and -3.7 gives -3.
        if (value is double)
            return (int)(double)value;
        // The invariant culture parses "2.5" the same on any device locale, and the result is
        // truncated to 2.
        if (value is string && double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            return (int)result;
        return def;
    }

    /// <summary>
    /// A null table or a missing key gives def.
    /// </summary>
    public static int ToInt(this Hashtable hash, string key, int def = 0)
    {
        // The Hashtable indexer gives null for a missing key, and the object overload turns that
        // into def.
        return hash == null ? def : hash[key].ToInt(def);
    }

    public static string ToStr(this Hashtable hash, string key, string def = "")
    {
        if (hash == null || hash[key] == null)
            return def;
        // The invariant culture writes a double as "1.5" whatever the device locale.
        return string.Format(CultureInfo.InvariantCulture, "{0}", hash[key]);
    }

    /// <summary>
    /// The items of a list or array that are T; null gives an empty array.
    /// </summary>
    public static T[] ToArrayAs<T>(this object value)
    {
        var result = new List<T>();
        var items = value as IEnumerable;
        if (items != null)
        {
            foreach (var item in items)
            {
                // Items of any other type, and null items, are dropped silently.
                if (item is T)
                    result.Add((T)item);
            }
        }
        return result.ToArray();
    }

    public static int[] ToIntArray(this object value)
    {
        var result = new List<int>();
        var items = value as IEnumerable;
        if (items != null)
        {
            foreach (var item in items)
                result.Add(item.ToInt(0));
        }
        return result.ToArray();
    }

    #endregion
}
