using UnityEngine;
using SimpleJSON;

/// <summary>
/// Game parameters read from Resources/config.
/// </summary>
public static class GCCconfigsHandler
{
	static JSONNode config;

	static JSONNode Config {
		get { return config ?? (config = JSON.Parse (Resources.Load<TextAsset> ("config").text)); }
	}

	public static int GetParamConfigToInt(string name)
	{
		return Config [name].AsInt;
	}

	/// <summary>
	/// A string parameter, or the JSON text of an object parameter such as a shop's table.
	/// </summary>
	public static string GetParamConfigToString(string name)
	{
		return Config [name].Value;
	}
}
