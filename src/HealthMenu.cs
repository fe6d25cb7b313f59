/*
 * Shows the player's HP from GlobalStats as a slider value of HP/100, with a status sprite and
 * armour part colours in four bands. Below 25 HP it offers a repair. Refresh sets needRepair
 * through ShowRepairButton, and Start then calls CheckRepair every second while repair is needed.
 * CheckRepair counts down to the stored RepairTimeSTR and repairs for free once that time has
 * passed. OnRepairButtonClick sets HP to 100, stores the current time, charges gold unless the
 * repair is free, and refreshes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HealthMenu : MonoBehaviour
{
	public static HealthMenu Instance;

	// for slider
	public Slider PlayerHpSlider;
	public Image SliderImage;

	/// <summary>
	/// The middle bands colour indices 0 to 4 directly, so at least five images must be assigned.
	/// </summary>
	public Image[] AllArmorsImages;
	public Image StatusImage;
	/// <summary>
	/// Index 0 is used for HP 75 and above, index 1 for 25 to 74, and index 2 for below 25.
	/// </summary>
	public Sprite[] AllStatusImage;

	// color
	public Color32 Green;
	public Color32 NormalColor;
	public Color32 Yellow;
	public Color32 Red;

	public GameObject RepairPanel;
	public GameObject RepairButton;
	public Text RepairTimeText;
	/// <summary>
	/// Written only through ShowRepairButton and OnRepairButtonClick; Start reads it once to decide
	/// whether to begin polling.
	/// </summary>
	public bool needRepair;

	public TweenScale[] AllScalersElements;

	void Awake()
	{
		Instance = this;
	}

	void CheckRepair()
	{
		// A repair time that was never saved reads as long past, so the repair is free.
		if (DateTime.Parse (PlayerPrefsHelper.GetString("RepairTimeSTR", DateTime.MinValue.ToString ())) < DateTime.Now) {
			if (needRepair) {
				OnRepairButtonClick (true);
			}
		} else {
			// The stored string is parsed back with the same default culture that
			// DateTime.ToString wrote it in. Example: 125 seconds left gives floor(2.08)=02 and
			// 125%60=05, so the text shows 02:05.
			TimeSpan diff = DateTime.Parse (PlayerPrefsHelper.GetString ("RepairTimeSTR", string.Empty)).Subtract (DateTime.Now);
			string minutes = Mathf.Floor((float)diff.TotalSeconds / 60f).ToString ("00");
			string sec = Mathf.Floor ((float)diff.TotalSeconds % 60f).ToString ("00");
			RepairTimeText.text = minutes + ":" + sec;
		}

	}

	void Start()
	{
		Refresh ();

		RepairPanel.SetActive (false);
		if (needRepair) {
			// Polling starts only if HP is already critical at Start. A later drop below 25 does
			// not start it from here.
			InvokeRepeating ("CheckRepair", 0, 1);
		}
	}

	public void Refresh()
	{
		int displayHp = GlobalStats.Instance.PlayerHp;
		// Example: HP 60 gives slider 0.6, a yellow bar, sprite 1, part 1 red and parts 0, 2, 3
		// and 4 yellow.
		PlayerHpSlider.value = displayHp / 100f;
		if (displayHp >= 100f) {
			SliderImage.color = Green;
			for (int i = 0; i < AllArmorsImages.Length; i++) {
				AllArmorsImages [i].color = NormalColor;
			}
			ShowRepairButton (false);
			StatusImage.sprite = AllStatusImage [0];
		} else if ((displayHp < 100f) && (displayHp >= 75f)) {
			SliderImage.color = Green;
			StatusImage.sprite = AllStatusImage [0];
			for (int i = 0; i < AllArmorsImages.Length; i++) {
				switch (i) {
				 
				case 1:
					AllArmorsImages [i].color = Yellow;
					break;
				case 2:
					AllArmorsImages [i].color = Yellow;
					break;
				default:
					AllArmorsImages [i].color = NormalColor;
					break;
				}
			}
			ShowRepairButton (false);
		} else if (displayHp < 75 && displayHp >= 50) {
			SliderImage.color = Yellow;
			StatusImage.sprite = AllStatusImage [1];
			AllArmorsImages [0].color = Yellow;
			AllArmorsImages [1].color = Red;
			AllArmorsImages [2].color = Yellow;
			AllArmorsImages [3].color = Yellow;
			AllArmorsImages [4].color = Yellow;
			ShowRepairButton (false);
		} else if (displayHp < 50 && displayHp >= 25) {
			SliderImage.color = Yellow;
			StatusImage.sprite = AllStatusImage [1];
			AllArmorsImages [0].color = Yellow;
			AllArmorsImages [1].color = Red;
			AllArmorsImages [2].color = Red;
			AllArmorsImages [3].color = Red;
			AllArmorsImages [4].color = Yellow;
			ShowRepairButton (false);
		} else {
			SliderImage.color = Red;
			StatusImage.sprite = AllStatusImage [2];
			for (int i = 0; i < AllArmorsImages.Length; i++) {
				AllArmorsImages [i].color = Red;
			}
			ShowRepairButton (true);
		}
	}

	void ShowRepairButton(bool show)
	{
		RepairButton.SetActive (show);
		needRepair = show;
	}

	public void ShowRepairPanel()
	{
		RepairPanel.SetActive (true);
	}

	/// <summary>
	/// CheckRepair passes free as true once the timer has passed. Without free, the repair needs at
	/// least the configured RepairPrice in gold; if the gold is short, nothing happens.
	/// </summary>
	public void OnRepairButtonClick(bool free)
	{
		if ((GlobalStats.Instance.Gold >= GCCconfigsHandler.GetParamConfigToInt("RepairPrice")) || free) {
			needRepair = false;
			RepairButton.SetActive (false);
			GlobalStats.Instance.PlayerHp = 100;
			GlobalStats.Instance.SetPlayerHp (0);
			PlayerPrefsHelper.SetString ("RepairTimeSTR", DateTime.Now.ToString ());
			if (!free) {
				GlobalStats.Instance.GetGold (-GCCconfigsHandler.GetParamConfigToInt("RepairPrice"));
			}
			Refresh ();
		}
	}

	/// <summary>
	/// Enables and replays every scaler, whether or not a repair is needed.
	/// </summary>
	public void TweenIfNeedRepair()
	{
		for (int i = 0; i < AllScalersElements.Length; i++) {
			AllScalersElements [i].enabled = true;
			AllScalersElements [i].Play ();
		}
	}
}
