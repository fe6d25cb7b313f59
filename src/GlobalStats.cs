using UnityEngine;
using System;

/// <summary>
/// The player's stored stats: control type, HP on a 0–100 scale, gold and silver.
/// </summary>
public class GlobalStats : MonoBehaviour
{
	public static GlobalStats Instance;

	public bool JoystickState;
	public int PlayerHp;
	public int Gold;
	public int Silver;

	void Awake()
	{
		Instance = this;
		JoystickState = PlayerPrefsHelper.GetInt ("JoystickState", 1) == 1;
		PlayerHp = PlayerPrefsHelper.GetInt ("PlayerHp", 100);
		Gold = PlayerPrefsHelper.GetInt ("Gold", 0);
		Silver = PlayerPrefsHelper.GetInt ("Silver", 0);
	}

	public void GetGold(int count)
	{
		Gold += count;
		PlayerPrefsHelper.SetInt ("Gold", Gold);
	}

	public void GetSilver(int count)
	{
		Silver += count;
		PlayerPrefsHelper.SetInt ("Silver", Silver);
	}

	/// <summary>
	/// Takes damage off HP; dropping below 25 sets the time after which the repair is free.
	/// </summary>
	public void SetPlayerHp(int damage)
	{
		bool wasRepairable = PlayerHp >= 25;
		PlayerHp = Math.Max (0, Math.Min (100, PlayerHp - damage));
		PlayerPrefsHelper.SetInt ("PlayerHp", PlayerHp);
		if (wasRepairable && PlayerHp < 25) {
			PlayerPrefsHelper.SetString ("RepairTimeSTR", DateTime.Now.AddMinutes (GCCconfigsHandler.GetParamConfigToInt ("RepairTime")).ToString ());
		}
	}
}
