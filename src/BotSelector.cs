using UnityEngine;

/// <summary>
/// Shows the model of the chosen bot; at start, the one the bots shop stored as equipped.
/// </summary>
public class BotSelector : MonoBehaviour
{
	public static BotSelector Instance;

	public GameObject[] Bots;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		SetBot (PlayerPrefsHelper.GetInt ("EquipedBotsBots", 0));
	}

	public void SetBot(int index)
	{
		for (int i = 0; i < Bots.Length; i++) {
			Bots [i].SetActive (i == index);
		}
	}
}
