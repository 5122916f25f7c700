// Stand-in for the iCloud prefs plugin CloudPrefs (not the real plugin): the cloud is off (no iCloud here), so
// it is a local key-value store over UnityEngine.PlayerPrefs under the same keys. Arrays and dictionaries are
// kept as JSON strings. The SYNC_* and merge* variants apply their rule to the local values; with no cloud
// value to merge, a merge leaves the local value as it is.
using System;
using System.Collections;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public static class CloudPrefs
{
	/// <summary>PlayerPrefs key listing the keys this store wrote, so reset can clear them.</summary>
	const string KeysKey = "CloudPrefs.keys";

	static bool useCloud;

	public static bool GetCloudStatus()
	{
		return false;
	}

	public static void SetUseCloud(bool use)
	{
		useCloud = use;
	}

	public static bool GetUserCloudPreferences()
	{
		return useCloud;
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static int getInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	public static void setInt(string key, int value)
	{
		Track(key);
		PlayerPrefs.SetInt(key, value);
	}

	public static float getFloat(string key)
	{
		return PlayerPrefs.GetFloat(key);
	}

	public static void setFloat(string key, float value)
	{
		Track(key);
		PlayerPrefs.SetFloat(key, value);
	}

	public static bool getBool(string key)
	{
		return PlayerPrefs.GetInt(key) != 0;
	}

	public static void setBool(string key, bool value)
	{
		setInt(key, value ? 1 : 0);
	}

	public static string getString(string key)
	{
		return PlayerPrefs.GetString(key);
	}

	public static void setString(string key, string value)
	{
		Track(key);
		PlayerPrefs.SetString(key, value);
	}

	/// <summary>The stored array, padded with default values to at least length entries.</summary>
	public static T[] getArray<T>(string key, int length)
	{
		string json = PlayerPrefs.GetString(key);
		T[] values = string.IsNullOrEmpty(json) ? new T[0] : JsonSerializer.Deserialize<T[]>(json);
		if (values.Length < length)
			Array.Resize(ref values, length);
		return values;
	}

	public static void setArray<T>(string key, T[] values)
	{
		setString(key, JsonSerializer.Serialize(values));
	}

	public static void setDictionary(string key, Hashtable table)
	{
		setString(key, JsonSerializer.Serialize(table));
	}

	/// <summary>Deletes every key this store wrote.</summary>
	public static void reset()
	{
		foreach (string key in PlayerPrefs.GetString(KeysKey).Split('\n'))
			PlayerPrefs.DeleteKey(key);
		PlayerPrefs.DeleteKey(KeysKey);
	}

	/// <summary>Writes the store to disk.</summary>
	public static void synchronize()
	{
		PlayerPrefs.Save();
	}

	public static int SYNC_HIGHEST_getInt(string key)
	{
		return getInt(key);
	}

	/// <summary>Keeps the higher of the stored and the given value.</summary>
	public static void SYNC_HIGHEST_setInt(string key, int value)
	{
		setInt(key, Math.Max(getInt(key), value));
	}

	public static T[] SYNC_HIGHEST_getArray<T>(string key, int length)
	{
		return getArray<T>(key, length);
	}

	/// <summary>Keeps, entry by entry, the higher of the stored and the given value.</summary>
	public static void SYNC_HIGHEST_setArray<T>(string key, T[] values) where T : IComparable<T>
	{
		T[] merged = getArray<T>(key, values.Length);
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i].CompareTo(merged[i]) > 0)
				merged[i] = values[i];
		}
		setArray(key, merged);
	}

	/// <summary>The stored values, each once.</summary>
	public static T[] SYNC_UNION_getArray<T>(string key)
	{
		return getArray<T>(key, 0).Distinct().ToArray();
	}

	/// <summary>Keeps the union of the stored and the given values.</summary>
	public static void SYNC_UNION_setArray<T>(string key, T[] values)
	{
		setArray(key, getArray<T>(key, 0).Union(values).ToArray());
	}

	/// <summary>The higher of the local and the cloud value: with the cloud off, the local value.</summary>
	public static int mergeInt_HIGHEST(string key)
	{
		return SYNC_HIGHEST_getInt(key);
	}

	/// <summary>Entry by entry the higher of the local and the cloud values: with the cloud off, the local ones.</summary>
	public static T[] mergeArray_HIGHEST<T>(string key, int length)
	{
		return SYNC_HIGHEST_getArray<T>(key, length);
	}

	/// <summary>The union of the local and the cloud values: with the cloud off, the local ones.</summary>
	public static T[] mergeArray_UNION<T>(string key)
	{
		return SYNC_UNION_getArray<T>(key);
	}

	/// <summary>Adds the key to the list of keys this store wrote.</summary>
	static void Track(string key)
	{
		string keys = PlayerPrefs.GetString(KeysKey);
		if (!("\n" + keys + "\n").Contains("\n" + key + "\n"))
			PlayerPrefs.SetString(KeysKey, keys.Length == 0 ? key : keys + "\n" + key);
	}
}
