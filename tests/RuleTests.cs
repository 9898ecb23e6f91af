/*
 * Checks the refusals and fallbacks the player jobs rest on: too few diamonds, bosses not reached,
 * skipped or failed ads, unpaid or already owned purchases, restore on each platform, prompts that
 * depend on the start count, pop-ups inside a level, per-difficulty saves and a refused score
 * report. Several tests flip a switch such as Advertisement.testResult,
 * UnityPurchasing.testPurchasesPay, Application.platform or Social.Active to force a branch.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

// The branches and failures that the jobs rest on.
public class RuleTests {

	[Fact]
	public void BossStartRefusesTooFewDiamondsAndBossesNotReached()
	{
		using GameRun game = new GameRun ();
		// With the default 10 diamonds, the message names the 500-diamond price. Confirming only
		// leads to the Need more diamonds offer, which is declined here.
		game.Click ("BossLevel", "1");
		game.Click ("SetBossLevel", "1");
		Assert.Contains ("500 diamonds", game.Run ("frames 200", "show Message"));
		game.Answer (true);
		Assert.Equal ("Need more diamonds!", game.PopUpTitle);
		game.Answer (false);

		// Enough diamonds do not help with boss 2, which is past the level reached. The start is
		// refused, nothing is charged and the menu stays loaded.
		game.Data.diaCount = 2000;
		game.Click ("SetBossLevel", "2");
		game.Answer (true);
		Assert.Equal ("Not unlocked!", game.PopUpTitle);
		Assert.Equal (2000, game.Data.diaCount);
		Assert.Equal ("MainMenu", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void SkippedAndFailedAdsGiveNothing()
	{
		using GameRun game = new GameRun ();
		// A skipped ad leaves the shop in AdSkipped and a failed one pops up Error!. Neither adds
		// to the default 10 diamonds.
		Advertisement.testResult = ShowResult.Skipped;
		game.Click ("InfiniteAmmo");
		game.Answer (true);
		game.Answer (true);
		Assert.Equal ("AdSkipped", game.State ("ShopMenu"));

		Advertisement.testResult = ShowResult.Failed;
		game.Click ("InfiniteAmmo");
		game.Answer (true);
		game.Answer (true);
		Assert.Equal ("Error!", game.PopUpTitle);
		Assert.Equal (10, game.Data.diaCount);
	}

	[Fact]
	public void BundleIsRefusedWhenAPickIsUnlockedAndUnlocksAllThreeWhenPaid()
	{
		using GameRun game = new GameRun ();
		// The sale is refused while one of its picks is already unlocked. After Slot3 moves to
		// character 4 and purchases pay, indexes 0 to 4 are expected unlocked after the reboot,
		// with 5 still locked.
		game.Data.unlockedCharacters [3] = true;
		game.Click ("BuyBundle");
		Assert.Equal ("Already Unlocked", game.PopUpTitle);

		game.Run ("click Slot3 NextCharacter.Next");
		UnityPurchasing.testPurchasesPay = true;
		game.Click ("BuyBundle");
		game.Start ();
		Assert.Equal (new[] { true, true, true, true, true, false }, game.Data.unlockedCharacters [..6]);
		Assert.True (game.Data.bundlePurchased);
	}

	[Fact]
	public void RestoreBuysAgainOnAndroidAndRestoresElsewhere()
	{
		using GameRun game = new GameRun ();
		// Off Android, restore only reports success and unlocks nothing. On Android it ends in
		// Purchase Failed while purchases do not pay.
		Assert.Contains ("Restore purchases finished: True", game.Click ("RestorePurchase"));
		Assert.False (game.Data.bundlePurchased);

		Application.platform = RuntimePlatform.Android;
		game.Click ("RestorePurchase");
		Assert.Equal ("Purchase Failed", game.PopUpTitle);
		Assert.False (game.Data.bundlePurchased);
	}

	[Fact]
	public void NewGamePromptsFromTheThirdStart()
	{
		using GameRun game = new GameRun ();
		// A saved count of 2 makes this the third start, which asks for a rating. The level waits
		// for the answer. Yes then opens the store, grants a shield and marks the game rated
		// before the level loads.
		game.Data.gameStarts = 2;
		game.Data.SaveGameData (0);
		game.Click ("StartGame");
		Assert.Equal ("Rate Archer Dash 2?", game.PopUpTitle);
		game.Run ("frames 50");
		Assert.Equal ("MainMenu", SceneManager.GetActiveScene ().name);
		Assert.Contains ("OpenURL market://", game.Run ("click PopUpManager PopUpManager.Yes", "frames 300"));
		Assert.Equal ("Level", SceneManager.GetActiveScene ().name);
		Assert.True (game.Data.startWithShield && game.Data.ratedGame);

		// Once the game is rated, later starts offer a shield for an ad instead, and a bundle
		// owner gets the shield with no ad shown.
		game.Start ();
		game.Data.startWithShield = false;
		game.Click ("StartGame");
		Assert.Equal ("Watch Ad?", game.PopUpTitle);
		Assert.Contains ("Ad rewardedVideo: Finished", game.Run ("click PopUpManager PopUpManager.Yes"));
		Assert.True (game.Data.startWithShield);

		game.Start ();
		game.Data.startWithShield = false;
		game.Data.bundlePurchased = true;
		game.Click ("StartGame");
		Assert.Equal ("Start With Shield?", game.PopUpTitle);
		Assert.DoesNotContain ("Ad ", game.Run ("click PopUpManager PopUpManager.Yes"));
		Assert.True (game.Data.startWithShield);
	}

	[Fact]
	public void CharacterPurchaseNeedsDiamondsAndALockedCharacter()
	{
		using GameRun game = new GameRun ();
		// With nothing on display there is no pop-up at all. RobinHood is refused as already
		// owned, and Knight with 10 diamonds ends in the diamond offer and stays locked.
		game.Click ("BuyCharacter");
		Assert.Null (game.PopUpTitle);
		game.Click ("SwitchCharactersOnDispaly", "RobinHood");
		game.Click ("BuyCharacter");
		Assert.Equal ("Already Unlocked", game.PopUpTitle);
		game.Click ("SwitchCharactersOnDispaly", "Knight");
		game.Click ("BuyCharacter");
		game.Answer (true);
		Assert.Equal ("Need more diamonds!", game.PopUpTitle);
		Assert.False (game.Data.unlockedCharacters [1]);
	}

	[Fact]
	public void PopUpsInTheLevelOnlyWhilePausedOrDead()
	{
		using GameRun game = new GameRun ();
		LoadingScreenManager.LoadScene (2);
		game.Run ("frames 2");
		// In the level, a pop-up stays at scale 0 until the menu is paused. While the pop-up is
		// shown the Menu canvas is off, and Hide turns it back on.
		PopUpManager.instance.NewPopUp ("Paused", "Not now");
		game.Run ("frames 20");
		Assert.Equal (0, game.Get<RectTransform> ("PopUp").localScale.x);

		game.Get<PauseGame> ("Menu").paused = true;
		PopUpManager.instance.NewPopUp ("Paused", "Now");
		game.Run ("frames 20");
		Assert.Equal (1, game.Get<RectTransform> ("PopUp").localScale.x);
		Assert.False (game.Get<Canvas> ("Menu").enabled);
		game.Run ("click PopUpManager PopUpManager.Hide", "frames 20");
		Assert.True (game.Get<Canvas> ("Menu").enabled);
	}

	[Fact]
	public void SavesInTheMenuKeepToTheSavedDifficulty()
	{
		using GameRun game = new GameRun ();
		// A save made while on difficulty 2 keeps reached boss 3 with that difficulty, so
		// switching to 0 after the reboot reads 0.
		game.Click ("SetDifficulty", "2");
		game.Data.bossLvlReached = 3;
		game.Data.SaveGameData (2);

		game.Start ();
		game.Click ("CloseShop");
		game.Click ("SetDifficulty", "0");
		Assert.Equal (0, game.Data.bossLvlReached);
	}

	[Fact]
	public void AFailedScoreReportSaysSo()
	{
		using GameRun game = new GameRun ();
		// The refusing platform fails the report's callback, which is expected to pop up Error!.
		Social.Active = new RefusingPlatform ();
		game.Data.ReportScoreToGooglePlay (10);
		Assert.Equal ("Error!", game.PopUpTitle);
	}

	/// <summary>
	/// Reports a signed-in user but passes false to every callback, which drives the failure
	/// branches.
	/// </summary>
	class RefusingPlatform : ISocialPlatform, ILocalUser {
		public bool authenticated { get { return true; } }
		public ILocalUser localUser { get { return this; } }
		public void Authenticate(Action<bool> callback) { callback (false); }
		public void ReportScore(long score, string board, Action<bool> callback) { callback (false); }
		public void ShowLeaderboardUI() { }
		public void ShowAchievementsUI() { }
	}
}
