/*
 * Drives the in-game overlay every frame from the shop flag and the pause, loss or win state read
 * from NGameMenu. Each frame it switches the shop, pause, win and lose panels and the player
 * controls, and it raises the static win event once, when the win panel first opens. When the
 * GameTutorial preference is set, Start subscribes lambdas to static tutorial events raised by
 * other scripts. Each lambda fades the instruction text to a new Manual entry and may schedule a
 * tutor bot spawn, the attack button or a delayed win. The lambdas are kept in fields so OnDestroy
 * can remove the same delegates, and Manual needs entries at indices 0 to 8.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class GameMenuControl : MonoBehaviour
{
	#region Singleton
	/// <summary>
	/// Set in Awake to the latest instance; the purchase controller uses it to open the shop when
	/// the store is unavailable.
	/// </summary>
	public static GameMenuControl Instance;
	#endregion

	#region memberVariables
	const float TUTOR_TIME_SCALE = 0.0000001f;

	public GameObject PausePanel;

	public GameObject UserControll;

	public GameObject WinContainer;

	public GameObject LoseContainer;

	public GameObject ShopWindow;
	public GameObject NoInternet;
	public GameObject Normals;
	/// <summary>
	/// While true, Update keeps the shop window open and the player controls hidden, whatever the
	/// game state is.
	/// </summary>
	public bool shop;

	[Header("Tutorial")]
	public TutorInfo[] TutorialInfo;
	public GameObject AttackButton;
	public string[] Manual;
	public Text ManualText;
	public CanvasGroup ManualTextCanvasGroup;
	public TweenScale PedalTweener;
	/// <summary>
	/// One 0.01 s wait, built in Start and reused by every fade step so changeManualText does not
	/// allocate a yield object per step.
	/// </summary>
	WaitForSeconds delay;
	/// <summary>
	/// Fields for the control mode whose branch Start skipped stay null.
	/// </summary>
	Action onJoystickDrag, onPedalTouch, onScreenTouch, onPlayerRoadUp, onBoxSmashed, onBotKilled, onBalloonSmashed;

	/// <summary>
	/// Starts with an empty delegate so it can be invoked without a null check.
	/// </summary>
	public static event Action win = delegate() { };
	/// <summary>
	/// Raised by changeManualText after each text swap, between the fade-out and the fade-in.
	/// </summary>
	public static event Action manualTextChanged = delegate () { };
	#endregion

	#region monoBehaviourMethods
	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		delay = new WaitForSeconds(0.01f);
		if (PlayerPrefsHelper.GetBool("GameTutorial")) {
			// for isn't dublicated menu to fail tutor compleate
			PlayerPrefsHelper.SetBool("GameTutorialComplete", true);
			// Joystick players start from Manual[0] and pedal players from Manual[7]; each mode
			// then follows its own sequence of steps below.
			if (GlobalStats.Instance.JoystickState) {
				ManualText.text = Manual [0];
			} else {
				ManualText.text = Manual [7];
			}
			// turn off attack button during tutorial
			if (AttackButton && AttackButton.activeSelf) {
				AttackButton.SetActive (false);
			}
 
			// Joystick sequence: the first drag shows text 1, which moves on to text 2 four
			// seconds later, and the tutor bot spawns 3 s after the drag.
			if (GlobalStats.Instance.JoystickState) {
				// These lambdas are kept so that OnDestroy takes them off the static events again
				// when the scene unloads.
				JoystickTutor.firstJoystickDrag += onJoystickDrag = () => {
					StartCoroutine (changeManualText (1));
					StartCoroutine (spawnTutorBot ());
				};
			} else {
				// Pedal sequence: the first pedal touch shows text 2 and removes the pedal
				// tweener; the first screen touch shows text 8, spawns the bot after 3 s and
				// re-enables the tweener if it still exists.
				GUIControl.firstPedalTouch += onPedalTouch = () => {
					StartCoroutine (changeManualText (2));
					if (PedalTweener) {
						Destroy (PedalTweener);
					}
				};
				GUIControl.firstScreenTouch += onScreenTouch = () => {
					StartCoroutine (changeManualText (8));
					StartCoroutine (spawnTutorBot ());
					if (PedalTweener) {
						PedalTweener.enabled = true;
					}
				};
			}
			// Used by both control modes: reaching the tutor bot shows text 3 and brings the
			// attack button back after half a real-time second.
			tutorColliderBot.playerRoadUp += onPlayerRoadUp = () => {
				StartCoroutine (EnableAttackButtonTutor());
				StartCoroutine (changeManualText (3));
			};
			TutorLight.firstBoxSmashed += onBoxSmashed = () => {
				StartCoroutine (changeManualText (5));
			};
			TutorBotHP.tutorBotKilled += onBotKilled = () => {
				StartCoroutine (changeManualText (4));
			};
			// Smashing the balloon shows text 6 at once, and the win follows 5 s later.
			TutorLight.firstBalloonSmashed += onBalloonSmashed = () => {
				// go win
				StartCoroutine (tutorWin());
				StartCoroutine (changeManualText (6));
			};
		}

		// Runs whenever Update raises win, clearing GameTutorial so that later sessions skip the
		// tutorial branch.
		if (PlayerPrefsHelper.GetBool("GameTutorial")) {
			// end TUT event
			win += () => {
				PlayerPrefsHelper.SetBool("GameTutorialComplete", true);
				PlayerPrefsHelper.SetBool("GameTutorial", false);
			};
		}

		if (!PlayerPrefsHelper.GetBool("GameTutorial") && PedalTweener) {
			Destroy(PedalTweener);
		}
	}


	/// <summary>
	/// WaitForSeconds counts scaled time, so a time scale of 0 holds the spawn back.
	/// </summary>
	IEnumerator spawnTutorBot()
	{
		yield return new WaitForSeconds(3f);
		LoadEnemys.Instance.SpawnTutorBot ();
	}

	IEnumerator tutorWin()
	{
		yield return new WaitForSeconds(5f);
		WinLost.Instance.OnWin ();
	}

	/// <summary>
	/// The alpha changes by 5 per second of frame time. At 60 fps a step is about 0.083, so fading
	/// from 1 to below 0.05 takes about 12 frames. The 0.01 s yield still resumes at most once per
	/// frame.
	/// </summary>
	IEnumerator changeManualText(int idx)
	{
		// fade out
		while (ManualTextCanvasGroup.alpha > 0.05f) {
			ManualTextCanvasGroup.alpha -= Time.deltaTime * 5f;
			yield return delay;
		}
		// change text
		ManualText.text = Manual [idx];
		manualTextChanged ();
		// fade in
		while (ManualTextCanvasGroup.alpha < 0.95) {
			ManualTextCanvasGroup.alpha += Time.deltaTime * 5f;
			yield return delay;
		}
		// show hide text
		if (idx == 1) {
			// Step 1 chains itself, so the text moves on to Manual[2] without any further player
			// input.
			yield return new WaitForSeconds (4f);
			StartCoroutine (changeManualText (2));
		}
	}

	IEnumerator EnableAttackButtonTutor()
	{
		// Uses a real-time wait, so the button appears even while the time scale is 0.
		yield return new WaitForSecondsRealtime (0.5f);
		AttackButton.SetActive (true);
	}

	void Update()
	{
		if (shop) {
			ShopWindow.SetActive (true);
			UserControll.SetActive (false);
			// Only LAN or carrier reachability counts as online; any other value shows the
			// no-internet panel.
			if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
			   Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
				Normals.SetActive (true);
				NoInternet.SetActive (false);
			} else if (NoInternet != null) {
				NoInternet.SetActive (true);
				Normals.SetActive (false);
			}
		} else {
			ShopWindow.SetActive (false);
			if (NGameMenu.Instance.State == NGameMenu.NGameMenuState.Pause) {
				// Switches only once, on entering Pause, and keeps the controls hidden until the
				// state changes.
				if (!PausePanel.activeSelf) {
					PausePanel.SetActive (true);
					UserControll.SetActive (false);
				}
			} else if (NGameMenu.Instance.State == NGameMenu.NGameMenuState.Loss) {
				UserControll.SetActive (false);
				LoseContainer.SetActive (true);
			} else if (NGameMenu.Instance.State == NGameMenu.NGameMenuState.Win) {
				// The activeSelf guard limits win to the frame on which the win panel opens.
				if (!WinContainer.activeSelf) {
					UserControll.SetActive (false);
					WinContainer.SetActive (true);
					win ();
				}
			} else {
				// Any other state restores the time scale to 1, undoing the 0 that
				// OnApplicationFocus sets.
				Time.timeScale = 1;
				PausePanel.SetActive (false);
				UserControll.SetActive (true);
				WinContainer.SetActive (false);
				LoseContainer.SetActive (false);
			}
		}
	}

	void OnDestroy()
	{
		JoystickTutor.firstJoystickDrag -= onJoystickDrag;
		GUIControl.firstPedalTouch -= onPedalTouch;
		GUIControl.firstScreenTouch -= onScreenTouch;
		tutorColliderBot.playerRoadUp -= onPlayerRoadUp;
		TutorLight.firstBoxSmashed -= onBoxSmashed;
		TutorBotHP.tutorBotKilled -= onBotKilled;
		TutorLight.firstBalloonSmashed -= onBalloonSmashed;
	}
	#endregion

	#region publicMethods
	public void OnSkipTutorialButtonCkick()
	{
		PlayerPrefsHelper.SetBool ("GameTutorialComplete", true);
		PlayerPrefsHelper.SetBool ("GameTutorial", false);
		CustomLevelLoader.LoadLevel ("menu");
	}

	public void OnMenuButtonClick()
	{
		// Once ComplateLevel0 reaches 2, the next menu load skips the main menu. GirlTutor is set
		// to 1 only if no value was ever stored, so an existing value is kept.
		if (PlayerPrefsHelper.GetInt ("ComplateLevel0", 0) >= 2) {
			PlayerPrefsHelper.SetInt ("SkipMainMenu", 1);
			if (!PlayerPrefsHelper.HasKey ("GirlTutor"))
				PlayerPrefsHelper.SetInt ("GirlTutor", 1);
		}
		AMEvents.Ad.Interstitial.ShowInterstitial ();
		CustomLevelLoader.LoadLevel ("menu");
	}


	public void OnShopButtonClick()
	{
		shop = true;
	}

	public void OnBackButtonClick()
	{
		shop = false;
	}

	void OnApplicationFocus(bool hasFocus)
	{
		// Losing focus only pauses in offline mode. Regaining focus leaves time stopped until
		// Update sees a state other than pause, loss or win.
		if (!hasFocus && LoginToServer.GameMode == LoginToServer.GameModes.Offline) {
			NGameMenu.Instance.OnPauseButton_Click ();
			Time.timeScale = 0;
			Debug.Log ("testPause1");
		} else {
			Debug.Log ("testPause2");
		}
	}
	#endregion

	#region NestedStructures
	/// <summary>
	/// Serializable so TutorialInfo entries can be edited in the Inspector.
	/// </summary>
	[Serializable]
	public struct TutorInfo
	{
		public Text text;
		public Slider slider;
		public Image image;
	}
	#endregion
}
