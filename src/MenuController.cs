using UnityEngine;

/// <summary>
/// The main menu's screens; the in-app screen is shown while it is the menu type.
/// </summary>
public class MenuController : MonoBehaviour
{
	public static MenuController Instance;

	public enum enMenuType
	{
		main,
		inapp
	}

	public enMenuType MenuType;
	public GameObject InappScreen;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		InappScreen.SetActive (MenuType == enMenuType.inapp);
	}

	public void OnInappButtonClick()
	{
		MenuType = enMenuType.inapp;
	}
}
