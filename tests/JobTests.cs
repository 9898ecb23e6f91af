/*
 * Drives the game end to end through GameRun, as a player would reach each job. Each test boots a
 * run, clicks named objects, steps frames or edits saved data, then checks the scene, the UI
 * controls and PersistentData. The tests treat game.Start as a fresh boot, so values asserted
 * after it are expected to come back from the save file. Pop-ups are answered with game.Answer and
 * read through game.PopUpTitle.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

// One test a job of the game, each through host/ as a player would reach it.
public class JobTests {

	/// <summary>
	/// A fresh save is expected to open build index 1 with 10 diamonds and RobinHood. After the
	/// next boot, the saved 77 must show both in the data and in the DiamondCount text.
	/// </summary>
	[Fact]
	public void BootCreatesTheSaveFileThenReadsIt()
	{
		using GameRun game = new GameRun ();
		Assert.True (File.Exists ("ArcherDash2GameData.dat"));
		Assert.Equal (1, SceneManager.GetActiveScene ().buildIndex);
		Assert.Equal (10, game.Data.diaCount);
		Assert.Equal ("RobinHood", PersistentData.character);
		game.Data.diaCount = 77;
		game.Data.SaveGameData (0);

		game.Start ();
		Assert.Equal (77, game.Data.diaCount);
		Assert.Equal ("77", game.Get<Text> ("DiamondCount").text);
	}

	[Fact]
	public void SavingKeepsEverySettingAndCount()
	{
		using GameRun game = new GameRun ();
		// Sets one value of every kind the save keeps, both instance fields and statics. A field
		// left out of saving or loading then shows up as a mismatch below.
		PersistentData data = game.Data;
		data.diaCount = 1234;
		data.unlockedCharacters [4] = true;
		data.musicVolume = 0.5f;
		data.audioVolume = 0.25f;
		data.musicMuted = true;
		data.audioMuted = true;
		data.selectArrowPosition = 64;
		data.tutorial = false;
		data.tablet = true;
		data.bundlePurchased = true;
		data.ratedGame = true;
		data.gameStarts = 5;
		data.bossLvlSelect = 3;
		data.doubleDiamStart = new DateTime (2026, 1, 2);
		PersistentData.sens = 0.75f;
		PersistentData.character = "Knight";
		PersistentData.palette = "Ember";
		PersistentData.paletteNum = 2;
		// Two runs of 600 frames, each followed by a save, are expected below to add up to 20
		// seconds of totalPlayTime, which is 60 frames a second.
		game.Run ("frames 600");
		data.SaveGameData (0);
		game.Run ("frames 600");
		data.SaveGameData (0);

		game.Start ();
		data = game.Data;
		Assert.Equal ((1234, true, 0.5f, 0.25f, true, true, 64f, false), (data.diaCount, data.unlockedCharacters [4], data.musicVolume, data.audioVolume, data.musicMuted, data.audioMuted, data.selectArrowPosition, data.tutorial));
		Assert.Equal ((true, true, true, 5, 3, new DateTime (2026, 1, 2)), (data.tablet, data.bundlePurchased, data.ratedGame, data.gameStarts, data.bossLvlSelect, data.doubleDiamStart));
		Assert.Equal ((0.75f, "Knight", "Ember", 2), (PersistentData.sens, PersistentData.character, PersistentData.palette, PersistentData.paletteNum));
		Assert.Equal (20, data.totalPlayTime.TotalSeconds);
	}

	[Fact]
	public void EscapeSavesAndQuits()
	{
		using GameRun game = new GameRun ();
		// Escape is expected to save before quitting: the 42, set only in memory, is back after
		// the reboot.
		game.Data.diaCount = 42;
		game.Run ("key Escape");
		Assert.True (Application.hasQuit);

		game.Start ();
		Assert.Equal (42, game.Data.diaCount);
	}

	[Fact]
	public void MenuStartShowsTheSavedState()
	{
		using GameRun game = new GameRun ();
		Assert.False (game.Get<SpriteRenderer> ("BlackScreen").enabled);
		Assert.True (game.Get<Animator> ("Canvas").enabled);
		Assert.Equal (new[] { true, false, false, false, false }, new[] { AudioController.song1, AudioController.song2, AudioController.song3, AudioController.song4, AudioController.song5 }.Select (a => a.isPlaying));
		// The boot is expected to have signed the user in through Social.
		Assert.True (Social.localUser.authenticated);
		Assert.False (game.Data.doubleDiamActive);
		Assert.Equal (32, game.Get<RectTransform> ("SelectArrow").anchoredPosition.x);
		Assert.Equal (1, game.Get<Slider> ("Sensitivity").value);
		Assert.True (game.Get<Toggle> ("Toggle").isOn);
		// Bosses up to bossLvlReached take clicks. At the default of 0 only Boss0 does, and
		// raising it to 2 below opens Boss2 but not Boss3.
		Assert.True (game.Get<Image> ("Boss0").raycastTarget);
		Assert.False (game.Get<Image> ("Boss1").raycastTarget);

		// A double-diamond start 23 hours back is expected still to be active on the next boot.
		game.Data.doubleDiamStart = DateTime.Now.AddHours (-23);
		game.Data.bossLvlReached = 2;
		game.Data.tablet = true;
		PersistentData.palette = "Forest";
		game.Data.SaveGameData (0);
		game.Start ();
		Assert.True (game.Data.doubleDiamActive);
		Assert.True (game.Get<Toggle> ("TabletMode").isOn);
		Assert.True (game.Get<Image> ("Boss2").raycastTarget);
		Assert.False (game.Get<Image> ("Boss3").raycastTarget);
		// The saved palette must reach the player sprite on boot: Forest's swap texture is
		// expected to have a green of 0.4 in its first pixel.
		Assert.Equal (0.4f, game.Get<SpriteRenderer> ("Player").material.GetTexture ("_SwapTex").GetPixel (0, 0).g);
	}

	[Fact]
	public void PopUpsTypeTheirMessageAndPassTheAnswer()
	{
		using GameRun game = new GameRun ();
		// After 5 frames the title is shown but the message is still being typed. By 65 frames the
		// message is complete and the Exit button has grown to scale 2.
		PopUpManager.instance.NewPopUp ("Hello", "Typed out");
		game.Run ("frames 5");
		Assert.Equal ("Hello", game.PopUpTitle);
		Assert.NotEqual ("Typed out", game.Get<Text> ("Message").text);
		game.Run ("frames 60");
		Assert.Equal ("Typed out", game.Get<Text> ("Message").text);
		Assert.Equal (2, game.Get<RectTransform> ("Exit").localScale.x);

		bool? answer = null;
		// The interactive pop-up grows Yes and No instead. game.Answer(false) must reach the
		// callback as false, and the pop-up then shrinks to scale 0 within 20 frames.
		PopUpManager.instance.NewInterPopUp ("Sure?", "Yes or no", ans => answer = ans);
		game.Run ("frames 100");
		Assert.Equal (2, game.Get<RectTransform> ("Yes").localScale.x);
		Assert.Equal (2, game.Get<RectTransform> ("No").localScale.x);
		game.Answer (false);
		Assert.False (answer);
		game.Run ("frames 20");
		Assert.Equal (0, game.Get<RectTransform> ("PopUp").localScale.x);
	}

	[Fact]
	public void SettingsPagesTurnAndCloseSaves()
	{
		using GameRun game = new GameRun ();
		// Opening the settings is expected to copy PersistentData.paletteNum into the palette
		// dropdown.
		PersistentData.paletteNum = 2;
		game.Click ("SettingsMenu");
		Assert.Equal (2, game.Get<Dropdown> ("PaletteSelection").value);
		game.Run ("frames 30");
		Assert.Equal ("show_menu", game.State ("SettingsMenu"));
		// Pages cycle Soc, Aud and Gam and wrap both ways, with states named from page to page.
		// Starting at Aud, two steps back pass Soc and wrap to Gam, which gives SocToGam.
		game.Click ("NextSetting");
		Assert.Equal ("SocToAud", game.State ("SettingsMenu"));
		game.Click ("NextSetting");
		Assert.Equal ("AudToGam", game.State ("SettingsMenu"));
		game.Click ("PreviousSetting");
		Assert.Equal ("GamToAud", game.State ("SettingsMenu"));
		game.Click ("PreviousSetting");
		game.Click ("PreviousSetting");
		Assert.Equal ("SocToGam", game.State ("SettingsMenu"));

		// musicMuted is set only in memory, so finding it after the reboot shows that CloseSetting
		// saved.
		game.Data.musicMuted = true;
		game.Click ("CloseSetting");
		Assert.Equal ("hide_menu", game.State ("SettingsMenu"));
		game.Start ();
		Assert.True (game.Data.musicMuted);
	}

	[Fact]
	public void TouchSensitivityReachesThePlayer()
	{
		using GameRun game = new GameRun ();
		// The level, loaded two frames later, shows 0.5 on its slider, but the player gets 1,
		// double the slider, while tablet mode is on. Moving the slider to 0.7 likewise gives 1.4.
		game.Click ("TouchSens", "0.5");
		Assert.Equal (0.5f, PersistentData.sens);
		game.Click ("TabletMode", "true");
		LoadingScreenManager.LoadScene (2);
		game.Run ("frames 2");
		Assert.Equal (0.5f, game.Get<Slider> ("Sensitivity").value);
		Assert.Equal (1f, ArcherController.instance.sens);
		game.Run ("click Gameplay Sensitivity.TouchSens 0.7");
		Assert.Equal ((0.7f, 1.4f), (PersistentData.sens, ArcherController.instance.sens));
	}

	[Fact]
	public void TabletModeIsSavedFromMenuAndLevel()
	{
		using GameRun game = new GameRun ();
		// Tablet mode set in the menu must survive a reboot. Switched off in the level, it makes
		// the player's sens equal the slider's 0.5 with no doubling, and that change is saved as
		// well.
		game.Click ("TabletMode", "true");
		game.Start ();
		Assert.True (game.Get<Toggle> ("TabletMode").isOn);

		LoadingScreenManager.LoadScene (2);
		game.Run ("frames 2", "click Gameplay Sensitivity.TabletMode false", "click Gameplay Sensitivity.TouchSens 0.5");
		Assert.Equal ((false, 0.5f), (ArcherController.instance.tablet, ArcherController.instance.sens));
		game.Start ();
		Assert.False (game.Data.tablet);
	}

	[Fact]
	public void ResetTutorialIsSavedWithTheSettings()
	{
		using GameRun game = new GameRun ();
		// The ResetTutorial choice is expected to be saved by CloseSetting, so the reboot shows
		// the toggle off.
		game.Click ("ResetTutorial", "false");
		game.Click ("CloseSetting");
		game.Start ();
		Assert.False (game.Get<Toggle> ("Toggle").isOn);
	}

	[Fact]
	public void PaletteRecoloursTheSpritesAndIsKept()
	{
		using GameRun game = new GameRun ();
		// Palette 2 fills the swap texture on the UI material: pixel 0 is expected to be (0.6,
		// 0.1, 0.05) and pixel 3 transparent. Palette 0 leaves pixel 0 transparent as well.
		game.Click ("PaletteChanger", "2");
		Texture2D swap = game.Get<Image> ("GameServicesLogin").material.GetTexture ("_SwapTex");
		Assert.Equal (new Color (0.6f, 0.1f, 0.05f), swap.GetPixel (0, 0));
		Assert.Equal (0, swap.GetPixel (3, 0).a);
		game.Click ("PaletteChanger", "0");
		Assert.Equal (0, game.Get<Image> ("GameServicesLogin").material.GetTexture ("_SwapTex").GetPixel (0, 0).a);

		// Closing saves the choice as the name Ember and the number 2, and after the reboot the
		// player sprite takes the same colour.
		game.Click ("PaletteChanger", "2");
		game.Click ("CloseSetting");
		game.Start ();
		Assert.Equal (("Ember", 2), (PersistentData.palette, PersistentData.paletteNum));
		Assert.Equal (new Color (0.6f, 0.1f, 0.05f), game.Get<SpriteRenderer> ("Player").material.GetTexture ("_SwapTex").GetPixel (0, 0));
	}

	[Fact]
	public void ShopOpensOnDiamondsAndTurnsItsPages()
	{
		using GameRun game = new GameRun ();
		// Shop pages cycle dia, boss and char and wrap both ways. From boss_char, three steps back
		// go through char_boss and boss_dia to dia_char.
		game.Click ("Shop");
		game.Run ("frames 30");
		Assert.Equal ("show_menu", game.State ("ShopMenu"));
		game.Click ("NextMenu");
		Assert.Equal ("dia_boss", game.State ("ShopMenu"));
		game.Click ("NextMenu");
		Assert.Equal ("boss_char", game.State ("ShopMenu"));
		game.Click ("PreviousMenu");
		game.Click ("PreviousMenu");
		game.Click ("PreviousMenu");
		Assert.Equal ("dia_char", game.State ("ShopMenu"));
		// The count is only in memory here, so finding it after the reboot shows that CloseShop
		// saved it.
		game.Data.diaCount = 99;
		game.Click ("CloseShop");
		Assert.Equal ("hide_menu", game.State ("ShopMenu"));
		game.Start ();
		Assert.Equal (99, game.Data.diaCount);
	}

	[Fact]
	public void BossStartPaysAndLoadsTheLevel()
	{
		using GameRun game = new GameRun ();
		game.Data.diaCount = 1000;
		game.Data.SaveGameData (0);
		game.Click ("BossShop");
		Assert.Equal ("dia_boss", game.State ("ShopMenu"));
		// Boss 0 at rank 2 opens Rank2, with Rank2Button on and Rank3Button off. Within 20 frames
		// the rank menu closes to x 1000. Confirming then charges 400 of the 1000 diamonds, and
		// the level loads within 300 frames.
		game.Click ("BossLevel", "0");
		game.Click ("ShowBossRankMenu", "2");
		Assert.Equal ("Rank2", game.State ("RankMenu"));
		Assert.True (game.Get<Image> ("Rank2Button").raycastTarget);
		Assert.False (game.Get<Image> ("Rank3Button").raycastTarget);
		game.Click ("SetBossLevel", "1");
		Assert.Equal ("Boss Selected!", game.PopUpTitle);
		game.Run ("frames 20");
		Assert.Equal ("Rank2Close", game.State ("RankMenu"));
		Assert.Equal (1000, game.Get<RectTransform> ("RankMenu").anchoredPosition.x);
		game.Answer (true);
		Assert.Equal (600, game.Data.diaCount);
		game.Run ("frames 300");
		Assert.Equal ("Level", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void InfiniteAmmoPaysAndLoadsTheLevel()
	{
		using GameRun game = new GameRun ();
		// With 700 diamonds, confirming sets infiniteAmmo, charges 500 to leave 200 and loads the
		// level.
		game.Data.diaCount = 700;
		game.Click ("InfiniteAmmo");
		Assert.Equal ("Infinite Ammo!", game.PopUpTitle);
		game.Answer (true);
		Assert.True (game.Data.infiniteAmmo);
		game.Run ("frames 300");
		Assert.Equal ("Level", SceneManager.GetActiveScene ().name);
		Assert.Equal (200, game.Data.diaCount);
	}

	[Fact]
	public void AdForDiamondsGivesFiveHundred()
	{
		using GameRun game = new GameRun ();
		// With the default 10 diamonds the confirm leads to an ad offer. Accepting the ad adds
		// 500, so 10 + 500 gives 510, which shows at once and is saved.
		game.Click ("InfiniteAmmo");
		game.Answer (true);
		Assert.Equal ("Need more diamonds!", game.PopUpTitle);
		game.Answer (true);
		Assert.Equal ("510", game.Get<Text> ("DiamondCount").text);
		game.Start ();
		Assert.Equal (510, game.Data.diaCount);
	}

	[Fact]
	public void BundleUnpaidSaysSoAndUnlocksNothing()
	{
		using GameRun game = new GameRun ();
		// Next on Slot3 moves its pick to character 4. While unpaid, buying reports failure and
		// sets neither that character nor bundlePurchased.
		game.Click ("Bundle");
		Assert.Equal ("bundle_menu_enter", game.State ("BundleSalePanel"));
		game.Run ("click Slot3 NextCharacter.Next");
		Assert.Equal (4, game.Get<NextCharacter> ("Slot3").charNumber);
		game.Click ("BuyBundle");
		Assert.Equal ("Purchase Failed", game.PopUpTitle);
		Assert.False (game.Data.unlockedCharacters [4]);
		Assert.False (game.Data.bundlePurchased);
		game.Click ("CloseBundle");
		Assert.Equal ("bundle_menu_exit", game.State ("BundleSalePanel"));
	}

	[Fact]
	public void DifficultyLoadsItsOwnProgress()
	{
		using GameRun game = new GameRun ();
		// Progress is kept per difficulty in data.bossLvlReached and data.highScore. Choosing
		// difficulty 2 copies slot 2's 3 and 42 into the flat fields, so Boss3 takes clicks and
		// Boss4 does not.
		game.Data.data.bossLvlReached [2] = 3;
		game.Data.data.highScore [2] = 42;
		game.Data.SaveGameData (0);
		game.Click ("DMenuEnter");
		game.Run ("frames 40");
		Assert.Equal (0, game.Get<RectTransform> ("Difficulty").anchoredPosition.y);
		game.Click ("SetDifficulty", "2");
		Assert.Equal ((2, 3, 42f), (game.Data.difficulty, game.Data.bossLvlReached, game.Data.highScore));
		Assert.True (game.Get<Image> ("Boss3").raycastTarget);
		Assert.False (game.Get<Image> ("Boss4").raycastTarget);
		game.Run ("frames 60");
		Assert.Equal (0, game.Get<RectTransform> ("StartAtBeginning").anchoredPosition.x);
		game.Click ("SelectBossOrStart", "Boss");
		Assert.Equal ("dia_boss", game.State ("ShopMenu"));

		// The chosen difficulty and its progress are expected back after the reboot.
		game.Start ();
		Assert.Equal ((2, 3), (game.Data.difficulty, game.Data.bossLvlReached));
	}

	[Fact]
	public void NewGameFadesTheMusicCountsAndLoadsTheLevel()
	{
		using GameRun game = new GameRun ();
		// After 100 frames song1 is partway through its fade. By 300 frames the level has loaded,
		// song1 has stopped with its volume back at 0.3, and gameStarts has been saved as 1.
		game.Click ("SelectBossOrStart", "Start");
		game.Run ("frames 100");
		Assert.InRange (AudioController.song1.volume, 0.01f, 0.99f);
		game.Run ("frames 200");
		Assert.Equal ("Level", SceneManager.GetActiveScene ().name);
		Assert.False (AudioController.song1.isPlaying);
		Assert.Equal (0.3f, AudioController.song1.volume);
		game.Start ();
		Assert.Equal (1, game.Data.gameStarts);
	}

	[Fact]
	public void CharactersAreShownBoughtAndSelected()
	{
		using GameRun game = new GameRun ();
		// RobinHood, unlocked by default, gets its animator controller and all three animation
		// states. The locked Knight shows none. Closing the display moves it from x 0 to x 1200.
		game.Run ("click UIManager LoadLevel.SwitchCharactersOnDispaly RobinHood");
		Assert.Equal ("RobinHoodImage", game.Get<Animator> ("Run").runtimeAnimatorController.name);
		Assert.Equal (("Run", "Jump", "Idle"), (game.State ("Run"), game.State ("Jump"), game.State ("Idle")));
		Assert.Equal (0, game.Get<RectTransform> ("CharacterDisplay").anchoredPosition.x);
		game.Click ("CloseCharacterDisplay");
		Assert.Equal (1200, game.Get<RectTransform> ("CharacterDisplay").anchoredPosition.x);

		game.Data.diaCount = 1000;
		game.Click ("SwitchCharactersOnDispaly", "Knight");
		Assert.Null (game.Get<Animator> ("Run").runtimeAnimatorController);
		// Unlocking costs 300, so 1000 diamonds become 700.
		game.Click ("BuyCharacter");
		Assert.Equal ("Unlock Character?", game.PopUpTitle);
		game.Answer (true);
		Assert.Equal ("700", game.Get<Text> ("DiamondCount").text);
		// The unlock, the selected character, the arrow position and the count are all expected
		// back after the reboot.
		game.Click ("SelectCharacter", "Knight");
		game.Click ("SetArrowPosition", "48");
		Assert.Equal (48, game.Get<RectTransform> ("SelectArrow").anchoredPosition.x);

		game.Start ();
		Assert.True (game.Data.unlockedCharacters [1]);
		Assert.Equal (("Knight", 48f, 700), (PersistentData.character, game.Data.selectArrowPosition, game.Data.diaCount));
	}

	[Fact]
	public void SignInAndBoards()
	{
		using GameRun game = new GameRun ();
		game.Click ("LoginToGPG");
		Assert.Equal ("Logged in!", game.PopUpTitle);
		game.Click ("PlayLoginAnimation");
		Assert.Equal ("LoginSelect", game.State ("GameServicesLogin"));
		game.Data.difficulty = 1;
		// Difficulty 1 is expected to report to the board whose id ends in HARD. The Leaderboard
		// click returns the logged line that pairs it with 1234.
		game.Run ("click PersistentData PersistentData.ReportScoreToGooglePlay 1234");
		Assert.Contains ("YOUR_LEADERBOARD_ID_HARD, 1234", game.Click ("Leaderboard"));
		Assert.Contains ("Achievements", game.Click ("Achievements"));
	}

	[Fact]
	public void ShareOpensAndroidsShareSheetAndRateTheStorePage()
	{
		using GameRun game = new GameRun ();
		// Run returns the recorded output. It must hold a chooser intent titled Share Via that
		// wraps a plain-text SEND intent, and an OpenURL to the store details page for rating.
		string shared = game.Run ("click UIManager ShareAndRate.OnTextSharingClick", "frames 2");
		Assert.Contains ("startActivity android.content.Intent {action=android.intent.action.CHOOSER, android.intent.extra.TITLE=Share Via, android.intent.extra.INTENT=android.content.Intent {action=android.intent.action.SEND, type=text/plain, android.intent.extra.SUBJECT=Archer Dash 2, android.intent.extra.TEXT=Check out", shared);
		Assert.Contains ("OpenURL market://details?id=", game.Run ("click UIManager ShareAndRate.RateUs"));
	}

	[Fact]
	public void LevelStartsWithTheSavedSettingsAndThePopUpCamera()
	{
		using GameRun game = new GameRun ();
		// Settings set only in memory before the level loads are expected on its slider and
		// toggle. The pop-up canvas is expected to render with the level's Main Camera.
		PersistentData.sens = 0.3f;
		game.Data.tablet = true;
		LoadingScreenManager.LoadScene (2);
		game.Run ("frames 2");
		Assert.Equal ("Level", SceneManager.GetActiveScene ().name);
		Assert.Equal (0.3f, game.Get<Slider> ("Sensitivity").value);
		Assert.True (game.Get<Toggle> ("TabletMode").isOn);
		Assert.Same (game.Get<Camera> ("Main Camera"), game.Get<Canvas> ("PopUpManager").worldCamera);
	}
}
