/*
 * Shares its instance statically; SpawnTutorBot makes the wired TutorBot object active.
 */
using UnityEngine;

public class LoadEnemys : MonoBehaviour
{
	public static LoadEnemys Instance;

	public GameObject TutorBot;

	void Awake()
	{
		Instance = this;
	}

	public void SpawnTutorBot()
	{
		TutorBot.SetActive (true);
	}
}
