/*
 * A static wrapper over ES2 key-value storage. It adds default values for missing keys, a stored
 * data-version string, and a "true" marker for flags.
 */
using UnityEngine;

public class SaveDataManager
{
	private SaveDataManager()
	{
	}

	public static string LoadDataVersion()
	{
		if(ES2.Exists("DataVersion"))
		{
			return ES2.Load<string>("DataVersion");
		}

		// Returns an empty string when no version has been saved yet.
		return string.Empty;
	}

	public static void SaveDataVersion(string version)
	{
		ES2.Save(version, "DataVersion");
	}

	public static bool HasSavedData(string key)
	{
		return ES2.Exists(key);
	}

	public static T LoadData<T>(string key, T defaultValue = default(T))
	{
		if(!ES2.Exists(key))
		{
			return defaultValue;
		}
		return ES2.Load<T>(key);
	}

	public static void SaveData(string key)
	{
		// Stores the string "true" as a presence flag that HasSavedData can then detect.
		SaveData<string>(key, "true");
	}

	public static void SaveData<T>(string key, T value)
	{
		ES2.Save(value, key);
	}
}
