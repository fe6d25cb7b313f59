using UnityEngine;

/// <summary>
/// The in-game menu state that GameMenuControl shows.
/// </summary>
public class NGameMenu : MonoBehaviour
{
	public static NGameMenu Instance;

	public enum NGameMenuState
	{
		Game,
		Pause,
		Win,
		Loss
	}

	public NGameMenuState State;

	void Awake()
	{
		Instance = this;
	}

	public void OnPauseButton_Click()
	{
		State = NGameMenuState.Pause;
	}
}
