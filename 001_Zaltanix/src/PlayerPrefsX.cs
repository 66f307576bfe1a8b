using Newtonsoft.Json;
using UnityEngine;

// PlayerPrefs for the values it does not keep itself: booleans and string arrays.
public static class PlayerPrefsX
{
	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static bool GetBool(string key)
	{
		return GetBool(key, false);
	}

	public static bool GetBool(string key, bool defaultValue)
	{
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) == 1 : defaultValue;
	}

	public static void SetStringArray(string key, string[] value)
	{
		PlayerPrefs.SetString(key, JsonConvert.SerializeObject(value));
	}

	public static string[] GetStringArray(string key)
	{
		if (!PlayerPrefs.HasKey(key))
			return new string[0];
		return JsonConvert.DeserializeObject<string[]>(PlayerPrefs.GetString(key)) ?? new string[0];
	}
}
