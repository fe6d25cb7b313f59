using UnityEngine;
using SimpleJSON;

/// <summary>
/// Interface strings read from Resources/strings.
/// </summary>
public static class Localizator
{
	static JSONNode strings;

	public static string GetString(string key)
	{
		if (strings == null) {
			strings = JSON.Parse (Resources.Load<TextAsset> ("strings").text);
		}
		return strings [key].Value;
	}
}
