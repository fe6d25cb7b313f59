// One test a job of the jobs list, run through the example's scenes as a player would, then the rules they rest on.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// Debug.Log writes to Console, so the ad, store, sound and tween lines land here.
	/// </summary>
	readonly StringWriter log = new StringWriter();

	/// <summary>
	/// xUnit makes a new instance for each test, so this resets the static state that tests share:
	/// prefs, time scale, network, game mode and UnityIAPShop; the assembly attribute keeps tests
	/// from running at the same time on that state.
	/// </summary>
	public GameTests()
	{
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		LoginToServer.GameMode = LoginToServer.GameModes.Offline;
		UnityIAPShop.Instance.Purchased = new bool[4];
		UnityIAPShop.Instance.disableInAppPurchase = false;
		Console.SetOut(log);
	}

	/// <summary>
	/// Exceptions are not caught here, unlike in Main, so a failing command fails the test.
	/// </summary>
	static void Run(params string[] lines)
	{
		foreach (var line in lines)
			Program.Run(line);
	}

	static bool On(string name) => Program.Find(name).activeSelf;
	static string Text(string name) => Program.Find(name).GetComponent<Text>().text;
	static Image Image(string name) => Program.Find(name).GetComponent<Image>();

	// Game menu

	[Fact]
	public void Panels_follow_the_menu_state_and_win_is_raised_once()
	{
		int wins = 0;
		// The win event is static, so the handler is removed before the asserts and is not counted
		// in later tests.
		Action counted = () => wins++;
		GameMenuControl.win += counted;
		// set writes State without a callback; the panels are read after that command's one step.
		Run("load game2", "set NGameMenu State Pause");
		Assert.True(On("GameMenuControl.PausePanel"));
		Assert.False(On("GameMenuControl.UserControll"));
		Run("set NGameMenu State Game");
		Assert.False(On("GameMenuControl.PausePanel"));
		Assert.True(On("GameMenuControl.UserControll"));
		Run("set NGameMenu State Loss");
		Assert.True(On("GameMenuControl.LoseContainer"));
		Assert.False(On("GameMenuControl.UserControll"));
		// One second is 50 steps, and the win must be raised only once over all of them.
		Run("set NGameMenu State Win", "wait 1");
		GameMenuControl.win -= counted;
		Assert.True(On("GameMenuControl.WinContainer"));
		Assert.Equal(1, wins);
		// Outside the tutorial its events change nothing.
		Run("call JoystickTutor OnJoystickDrag", "wait 4");
		// The empty text is the Text default, so nothing was written to it.
		Assert.Equal("", Text("GameMenuControl.ManualText"));
		Assert.False(On("LoadEnemys.TutorBot"));
	}

	[Fact]
	public void Shop_shows_the_normal_shop_online_and_the_no_internet_panel_offline()
	{
		Run("load game2", "call GameMenuControl OnShopButtonClick");
		Assert.True(On("GameMenuControl.ShopWindow"));
		Assert.False(On("GameMenuControl.UserControll"));
		Assert.True(On("GameMenuControl.Normals"));
		Assert.False(On("GameMenuControl.NoInternet"));
		Run("net off", "wait 0.1");
		Assert.True(On("GameMenuControl.NoInternet"));
		Assert.False(On("GameMenuControl.Normals"));
		Run("call GameMenuControl OnBackButtonClick");
		Assert.False(On("GameMenuControl.ShopWindow"));
		Assert.True(On("GameMenuControl.UserControll"));
	}

	[Fact]
	public void Joystick_tutorial_runs_its_texts_in_order_and_wins_after_the_balloon()
	{
		// Loaded twice, as when the player left the tutorial and came back.
		Run("pref GameTutorial 1", "load game2", "load game2");
		string[] manual = GameMenuControl.Instance.Manual;
		Assert.Equal(manual[0], Text("GameMenuControl.ManualText"));
		Assert.False(On("GameMenuControl.AttackButton"));
		// Counting from the drag: text 1 appears by about 1 s, the bot by 3.5 s and text 2 by 5 s.
		Run("call JoystickTutor OnJoystickDrag", "wait 1");
		Assert.Equal(manual[1], Text("GameMenuControl.ManualText"));
		Run("wait 2.5");
		Assert.True(On("LoadEnemys.TutorBot"));
		Run("wait 1.5");
		Assert.Equal(manual[2], Text("GameMenuControl.ManualText"));
		Run("call tutorColliderBot OnPlayerReached", "wait 1");
		Assert.Equal(manual[3], Text("GameMenuControl.ManualText"));
		Assert.True(On("GameMenuControl.AttackButton"));
		Run("call TutorBotHP OnKilled", "wait 1");
		Assert.Equal(manual[4], Text("GameMenuControl.ManualText"));
		Run("call TutorLight OnBoxSmashed", "wait 1");
		Assert.Equal(manual[5], Text("GameMenuControl.ManualText"));
		Run("call TutorLight OnBalloonSmashed", "wait 1");
		Assert.Equal(manual[6], Text("GameMenuControl.ManualText"));
		Assert.False(On("GameMenuControl.WinContainer"));
		// The win comes more than 1 s and at most 5.5 s after the balloon, and the tutorial flag
		// is cleared.
		Run("wait 4.5");
		Assert.True(On("GameMenuControl.WinContainer"));
		Assert.False(PlayerPrefsHelper.GetBool("GameTutorial"));
	}

	[Fact]
	public void Pedal_tutorial_starts_at_text_7_then_8_and_2()
	{
		// JoystickState 0 makes GlobalStats.JoystickState false, as its Awake treats only 1 as
		// true.
		Run("pref GameTutorial 1", "pref JoystickState 0", "load game2");
		string[] manual = GameMenuControl.Instance.Manual;
		Assert.Equal(manual[7], Text("GameMenuControl.ManualText"));
		// The pedal tutorial ignores the joystick; a screen touch moves it on to 8, then the pedal
		// to 2, with the bot shown within 3 s.
		Run("call JoystickTutor OnJoystickDrag", "wait 1");
		Assert.Equal(manual[7], Text("GameMenuControl.ManualText"));
		Run("call GUIControl OnScreenTouch", "wait 1");
		Assert.Equal(manual[8], Text("GameMenuControl.ManualText"));
		Run("call GUIControl OnPedalTouch", "wait 3");
		Assert.Equal(manual[2], Text("GameMenuControl.ManualText"));
		Assert.True(On("LoadEnemys.TutorBot"));
	}

	[Fact]
	public void Skip_tutorial_marks_it_complete_and_loads_the_menu()
	{
		Run("pref GameTutorial 1", "load game2", "call GameMenuControl OnSkipTutorialButtonCkick");
		Assert.True(PlayerPrefsHelper.GetBool("GameTutorialComplete"));
		Assert.False(PlayerPrefsHelper.GetBool("GameTutorial"));
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void Menu_button_skips_the_main_menu_only_after_two_completions_and_keeps_GirlTutor()
	{
		// After one completion no SkipMainMenu key is written and an interstitial is logged; after
		// two it is 1 and GirlTutor is set to 1, while a stored 0 for GirlTutor is kept.
		Run("pref ComplateLevel0 1", "load game2", "call GameMenuControl OnMenuButtonClick");
		Assert.False(PlayerPrefs.HasKey("SkipMainMenu"));
		Assert.Contains("interstitial", log.ToString());
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
		Run("pref ComplateLevel0 2", "load game2", "call GameMenuControl OnMenuButtonClick");
		Assert.Equal(1, PlayerPrefs.GetInt("SkipMainMenu"));
		Assert.Equal(1, PlayerPrefs.GetInt("GirlTutor"));
		Run("pref GirlTutor 0", "load game2", "call GameMenuControl OnMenuButtonClick");
		Assert.Equal(0, PlayerPrefs.GetInt("GirlTutor"));
	}

	[Fact]
	public void Losing_focus_pauses_only_offline()
	{
		// Online, losing focus must leave the state at Game; "false" is converted to the bool
		// parameter.
		LoginToServer.GameMode = LoginToServer.GameModes.Online;
		Run("load game2", "call GameMenuControl OnApplicationFocus false");
		Assert.Equal(NGameMenu.NGameMenuState.Game, NGameMenu.Instance.State);
		LoginToServer.GameMode = LoginToServer.GameModes.Offline;
		Run("call GameMenuControl OnApplicationFocus false");
		Assert.Equal(NGameMenu.NGameMenuState.Pause, NGameMenu.Instance.State);
		// With timeScale 0 a step adds no game time, so WaitForSeconds routines stall; the
		// constructor restores 1 for the next test.
		Assert.Equal(0, Time.timeScale);
		Assert.True(On("GameMenuControl.PausePanel"));
	}

	// Sound settings

	[Fact]
	public void Sliders_store_volumes_and_buttons_mute_and_restore()
	{
		// Music starts at 0, so the panel shows it as disabled.
		UserSettings.SetMusicVolume(0);
		Run("load menu");
		Assert.True(On("GameSettingPanel.MusicDisable"));
		Assert.True(On("GameSettingPanel.SoundEnable"));
		// The slider callback wired in Build stores 0.4 through SetSoundVolume.
		Run("slide GameSettingPanel Sound 0.4");
		Assert.Equal(0.4f, UserSettings.SoundVolume);
		Run("call GameSettingPanel SoundButtonClick");
		// Muting stores 0 and SoundEnabled false; a second click puts 0.4 back.
		Assert.Equal(0, UserSettings.SoundVolume);
		Assert.False(PlayerPrefsHelper.GetBool("SoundEnabled"));
		Assert.True(On("GameSettingPanel.SoundDisable"));
		Run("call GameSettingPanel SoundButtonClick");
		Assert.Equal(0.4f, UserSettings.SoundVolume);
		Assert.True(On("GameSettingPanel.SoundEnable"));
		Run("slide GameSettingPanel Music 0.5", "call GameSettingPanel MusicButtonClick");
		Assert.Equal(0, UserSettings.MusicVolume);
		Run("call GameSettingPanel MusicButtonClick");
		Assert.Equal(0.5f, UserSettings.MusicVolume);
		Assert.True(PlayerPrefsHelper.GetBool("MusicEnabled"));
		Assert.Contains("play click at volume 0.4", log.ToString());
	}

	// Health and repair

	[Theory]
	[InlineData(100, "Green", 0, "NormalColor", "NormalColor", false)]
	[InlineData(80, "Green", 0, "Yellow", "Yellow", false)]
	[InlineData(60, "Yellow", 1, "Red", "Yellow", false)]
	[InlineData(30, "Yellow", 1, "Red", "Red", false)]
	[InlineData(10, "Red", 2, "Red", "Red", true)]
	public void Hp_bands_colour_the_slider_armour_and_status(int hp, string slider, int status, string armour1, string armour2, bool repair)
	{
		// The free repair is still some time off, so a low HP stays shown.
		PlayerPrefs.SetString("RepairTimeSTR", DateTime.Now.AddMinutes(1).ToString());
		// PlayerHp is stored as an int, which GlobalStats.Awake reads on load.
		Run($"pref PlayerHp {hp}", "load menu");
		var menu = HealthMenu.Instance;
		// Reads the colour field named in the case, so each case names colours by field.
		Color32 Colour(string name) => (Color32)typeof(HealthMenu).GetField(name).GetValue(menu);
		Assert.Equal(hp / 100f, menu.PlayerHpSlider.value);
		Assert.Equal(Colour(slider), Image("HealthMenu.SliderImage").color);
		Assert.Equal(menu.AllStatusImage[status], Image("HealthMenu.StatusImage").sprite);
		Assert.Equal(Colour(armour1), Image("HealthMenu.AllArmorsImages[1]").color);
		Assert.Equal(Colour(armour2), Image("HealthMenu.AllArmorsImages[2]").color);
		Assert.Equal(repair, On("HealthMenu.RepairButton"));
	}

	[Fact]
	public void Repair_counts_down_and_is_paid_only_with_enough_gold()
	{
		// SetPlayerHp 80 takes HP from 100 to 20, below 25, so GlobalStats saves the free repair
		// time; the second load shows it.
		Run("pref Gold 40", "load menu", "call GlobalStats SetPlayerHp 80", "load menu");
		Assert.True(On("HealthMenu.RepairButton"));
		Assert.Matches("^29:5[0-9]$", Text("HealthMenu.RepairTimeText"));
		// 40 gold is too little, so HP stays 20; with 60 gold the repair costs 50, leaves 10 and
		// restores HP to 100.
		Run("call HealthMenu OnRepairButtonClick false");
		Assert.Equal(20, GlobalStats.Instance.PlayerHp);
		Run("set GlobalStats Gold 60", "call HealthMenu OnRepairButtonClick false");
		Assert.Equal(100, PlayerPrefs.GetInt("PlayerHp"));
		Assert.Equal(10, PlayerPrefs.GetInt("Gold"));
		Assert.False(On("HealthMenu.RepairButton"));
		Run("call HealthMenu ShowRepairPanel", "call HealthMenu TweenIfNeedRepair");
		Assert.True(On("HealthMenu.RepairPanel"));
		Assert.Contains("tween HealthMenu.AllScalersElements[1] plays", log.ToString());
	}

	[Fact]
	public void Repair_is_free_once_the_repair_time_has_passed()
	{
		// Saved with DateTime.ToString, as GlobalStats saves it, one second in the past.
		PlayerPrefs.SetString("RepairTimeSTR", DateTime.Now.AddSeconds(-1).ToString());
		// Within one second HP is restored to 100 for free and the button is hidden.
		Run("pref PlayerHp 10", "load menu", "wait 1");
		Assert.Equal(1, HealthMenu.Instance.PlayerHpSlider.value);
		Assert.Equal(100, PlayerPrefs.GetInt("PlayerHp"));
		Assert.False(On("HealthMenu.RepairButton"));
		// A repair time that was never saved counts as passed.
		PlayerPrefs.DeleteKey("RepairTimeSTR");
		Run("pref PlayerHp 10", "load menu", "wait 1");
		Assert.Equal(100, PlayerPrefs.GetInt("PlayerHp"));
	}

	// In-app store

	[Fact]
	public void Labels_come_from_the_store_once_initialised_and_owned_items_show_checks()
	{
		Run("net off", "load menu", "wait 1");
		// Offline the prices stay empty, while the reward and restore labels are set anyway.
		Assert.Equal("", Text("InappController.Prices[0]"));
		Assert.Equal("+10", Text("InappController.GoldForRewardedVideo"));
		Assert.Equal("Restore purchases", Text("InappController.RestoreText"));
		Run("net on", "wait 1");
		// Online, labels come from UnityIAPShop: price 0 is consumable 0, title 2 is
		// non-consumable 0 and title 3 is consumable 2.
		Assert.Equal("$0.99", Text("InappController.Prices[0]"));
		Assert.Equal("No Ads", Text("InappController.Titles[2]"));
		Assert.Equal("Enormous Gold Pack", Text("InappController.Titles[3]"));
		Assert.True(On("InappController.BuyButtons[1]"));
		// Ownership of non-consumable 1 is set by hand; a second later its buy button hides and
		// its check shows.
		UnityIAPShop.Instance.Purchased[1] = true;
		Run("wait 1");
		Assert.False(On("InappController.BuyButtons[1]"));
		Assert.True(On("InappController.GreenOk[1]"));
		Assert.DoesNotContain("banner disabled", log.ToString());
		// A stored NoAds of 1 disables the banner, which is logged.
		Run("pref NoAds 1", "wait 1");
		Assert.Contains("banner disabled", log.ToString());
	}

	[Fact]
	public void Buying_offline_opens_the_store_panel_with_no_network_and_closing_it_shows_an_ad_outside_game2()
	{
		Run("net off", "load menu", "call InappController BuyRarePack1");
		Assert.True(On("MenuController.InappScreen"));
		Assert.True(On("InappController.NoNet"));
		Assert.False(On("InappController.NormalsInnap"));
		Run("call InappController closeNetFail");
		Assert.False(On("InappController.NoNet"));
		Assert.Contains("interstitial", log.ToString());
		Run("load game2", "call InappController BuySmallGoldPack");
		Assert.True(On("GameMenuControl.ShopWindow"));
		Assert.True(On("GameMenuControl.NoInternet"));
		// Cleared so the menu's earlier interstitial does not count.
		log.GetStringBuilder().Clear();
		Run("call InappController closeNetFail");
		Assert.DoesNotContain("interstitial", log.ToString());
		// BuyRarePack3 reaches non-consumable 3, whose title UnityIAPShop logs when the purchase
		// fails.
		Run("net on", "call InappController BuyRarePack3");
		Assert.Contains("purchase of Exclusive Bot Set failed", log.ToString());
	}

	[Fact]
	public void Failed_purchase_shows_one_ad_outside_game2_and_clears_the_key()
	{
		// The failure sets fail_inapp; in game2 it is cleared within about 5 s with no ad.
		Run("load game2", "call InappController BuyNoAds", "wait 5");
		Assert.False(PlayerPrefs.HasKey("fail_inapp"));
		Assert.DoesNotContain("interstitial", log.ToString());
		Run("load menu", "call InappController BuyMediumGoldPack");
		Assert.True(PlayerPrefs.HasKey("fail_inapp"));
		Run("wait 10");
		Assert.False(PlayerPrefs.HasKey("fail_inapp"));
		// Exactly one interstitial line in the whole log, from the failure in menu.
		Assert.Single(log.ToString().Split('\n'), line => line.Contains("interstitial"));
	}

	[Fact]
	public void Restore_asks_the_store_and_refreshes_the_labels_4_s_later()
	{
		Run("load menu", "call InappController RestreClick");
		Assert.Contains("nothing to restore", log.ToString());
		// Blanked by hand so the refresh shows: 3.9 s is 195 steps with no change, and 0.2 s more
		// passes the 4 s mark.
		Program.Find("InappController.RestoreText").GetComponent<Text>().text = "";
		Run("wait 3.9");
		Assert.Equal("", Text("InappController.RestoreText"));
		Run("wait 0.2");
		Assert.Equal("Restore purchases", Text("InappController.RestoreText"));
	}

	// Item shop

	[Fact]
	public void Tabs_list_prices_currency_and_stats_with_item_0_owned_and_equipped()
	{
		Run("load menu");
		var armor = Program.Find("ArmorShop").GetComponent<ItemsShop>();
		// Build gives item 1 a PaidPrice of 200, yet 300 is expected, so with in-app purchases on
		// the label is not that price.
		Assert.Equal("300", Text("ArmorShop.Items[1].PriceText"));
		Assert.Equal(armor.Silver, Image("ArmorShop.Items[1].PriceImage").sprite);
		Assert.Equal(armor.Gold, Image("ArmorShop.Items[2].PriceImage").sprite);
		// Item 0 counts as owned and equipped: its equip image has the equip colour and its model
		// is shown.
		Assert.Equal(armor.EquipStatusColor, Image("ArmorShop.Items[0].EquipedImage").color);
		Assert.False(On("ArmorShop.Items[1].EquipedImage"));
		Assert.True(On("ArmorShop.Items[0].ItemObject"));
		Assert.False(On("ArmorShop.Items[1].ItemObject"));
		Assert.Equal(new[] { "25", "0", "25" }, new[] { "Armor", "Weapon", "Weight" }.Select(s => Text($"ArmorShop.Items[1].{s}Stats")));
		Assert.Equal(new[] { "0", "30", "0" }, new[] { "Armor", "Weapon", "Weight" }.Select(s => Text($"WeaponShop.Items[1].{s}Stats")));
		Assert.Equal(new[] { "60", "45", "105" }, new[] { "Armor", "Weapon", "Weight" }.Select(s => Text($"BotsShop.Items[1].{s}Stats")));
		// BotSelector.Start shows the bot stored under EquipedBotsBots, or bot 0 when that key is
		// unset.
		Assert.Equal(new[] { true, false, false }, new[] { 0, 1, 2 }.Select(i => On($"BotSelector.Bots[{i}]")));
	}

	[Fact]
	public void Selecting_equips_an_owned_item_and_opens_the_buy_window_of_another()
	{
		// Unowned items open their buy window; only the last one selected stays open.
		Run("load menu", "call ArmorShop SelectItem 2", "call ArmorShop SelectItem 1");
		Assert.True(On("ArmorShop.Items[1].SelectedWindow"));
		Assert.False(On("ArmorShop.Items[2].SelectedWindow"));
		// Once item 1 is bought, selecting owned item 0 equips it and saves 0 under
		// EquipedArmorArmor.
		Run("set GlobalStats Silver 300", "call ArmorShop BuyItem 1", "call ArmorShop SelectItem 0");
		Assert.True(On("ArmorShop.Items[0].ItemObject"));
		Assert.False(On("ArmorShop.Items[1].ItemObject"));
		Assert.Equal(0, PlayerPrefs.GetInt("EquipedArmorArmor"));
	}

	[Fact]
	public void Buying_takes_silver_or_gold_and_too_little_opens_the_inapp_screen()
	{
		// Bot item 1 costs 500 silver, taking 800 down to 300, and is equipped and shown at once.
		Run("pref Silver 800", "pref Gold 70", "load menu", "call BotsShop BuyItem 1");
		Assert.Equal(300, PlayerPrefs.GetInt("Silver"));
		Assert.True(PlayerPrefsHelper.GetBool("ItemEquipedBots1"));
		Assert.Equal(new[] { false, true, false }, new[] { 0, 1, 2 }.Select(i => On($"BotSelector.Bots[{i}]")));
		// Too little currency for bot item 2 opens the in-app screen and leaves the item unopened.
		Run("call BotsShop BuyItem 2");
		Assert.True(On("MenuController.InappScreen"));
		Assert.False(PlayerPrefsHelper.GetBool("ItemOpenedBots2"));
		// Armour item 2 costs 40 gold, taking 70 down to 30.
		Run("call ArmorShop BuyItem 2");
		Assert.Equal(30, PlayerPrefs.GetInt("Gold"));
		Assert.True(On("ArmorShop.Items[2].ItemObject"));
		// A reload keeps bot 1 and the silver, both read back from prefs.
		Run("load menu");
		Assert.True(On("BotSelector.Bots[1]"));
		Assert.Equal(300, GlobalStats.Instance.Silver);
	}

	[Fact]
	public void With_inapp_purchases_disabled_every_item_costs_its_paid_price_in_silver()
	{
		UnityIAPShop.Instance.disableInAppPurchase = true;
		// Weapon item 2 costs its PaidPrice, 100 × 3 = 300, in silver: silver goes from 300 to 0
		// and gold is untouched.
		Run("pref Silver 300", "pref Gold 100", "load menu", "call WeaponShop BuyItem 2");
		Assert.Equal(0, PlayerPrefs.GetInt("Silver"));
		Assert.Equal(100, PlayerPrefs.GetInt("Gold"));
		Assert.Equal("300", Text("WeaponShop.Items[2].PriceText"));
	}
}
