/*
 * OnWin switches the shared NGameMenu instance, set in its Awake, to Win.
 */
using UnityEngine;

public class WinLost : MonoBehaviour
{
	public static WinLost Instance;

	void Awake()
	{
		Instance = this;
	}

	public void OnWin()
	{
		NGameMenu.Instance.State = NGameMenu.NGameMenuState.Win;
	}
}
