/*
 * Runs the main-menu scene. On load it shows a black overlay, restores settings, the selection
 * arrow and the menu music from PersistentData, then fades the overlay out. Button handlers open
 * and cycle the shop, settings, bundle, difficulty and boss-rank panels by playing Animator states
 * and moving RectTransforms, with currentMenu and currentMenuS tracking the visible page. Boss
 * starts and infinite ammo go through PopUpManager yes/no pop-ups whose callbacks spend diamonds
 * and start LoadNewLevel, which fades out, saves and loads scene 2. Static members let other
 * scripts call AdSkipped, SetArrowPosition and SwitchCharactersOnDispaly without a reference to
 * this component.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Purchasing;
using System.Timers;
using System.Collections;

public class LoadLevel : MonoBehaviour {

	/// <summary>
	/// Static so the static SetArrowPosition can move it; its x is kept in
	/// PersistentData.instance.selectArrowPosition and restored in Start.
	/// </summary>
	static RectTransform selectArrow;
	Animator playerAnim, canvasAnim, bundleAnim, plBtn, exBtn, title, ldrBrdBtn, shpBtn, closeShop, upperAnim, lowerAnim, settingsMenu, closeSettings;
	Animator upperAnimS, lowerAnimS;
	/// <summary>
	/// Static so the static AdSkipped can play a state on the shop panel.
	/// </summary>
	static Animator shopMenu;
	static Animator bossRank;
	Animator loginButton;
	Dropdown paletteSelection;
	public GameObject player;
	GameObject canvas, shop, settings;
	GameObject audioSettings, gameSettings;
	public Sprite diaBnnr, charBnnr, bossBnnr;
	SpriteRenderer blckrend;
	Color blck;
	/// <summary>
	/// currentMenu holds "Diamonds", "Bosses" or "Characters" and currentMenuS holds "Soc", "Aud"
	/// or "Gam"; the ShowNext and ShowPrevious coroutines branch only on these exact strings, so
	/// any other value makes them play just the selection sound.
	/// </summary>
	string currentMenu, currentMenuS;
	/// <summary>
	/// Written by the static SwitchCharactersOnDispaly and read by BuyCharacter; null means no
	/// character is on display.
	/// </summary>
	static string selectedCharacter;
	Slider sensitivity;
	Toggle tutorial, tabletMd;
	GameObject rank1, rank2, rank3, rank4, rankMenu;
	public Sprite gameCenterIcon, playGamesIcon;
	Dropdown diffSelect;
	/// <summary>
	/// This is the difficulty whose data every SaveGameData and LoadGameData call in this class
	/// uses. It is static, so it keeps its value across reloads of this scene. Awake takes it from
	/// the save.
	/// </summary>
	static int difficulty;
	/// <summary>
	/// Set by StartAtBoss and read later by the OnBossResponse callback, so the answer is checked
	/// against the price the pop-up showed.
	/// </summary>
	int bossCost;
	/// <summary>
	/// Set by BossLevel before SetBossLevel adds the rank offset to it.
	/// </summary>
	public int bossLevel;
	/// <summary>
	/// The rank the rank menu was opened with; CloseRankMn uses it to pick the "Rank{n}Close"
	/// state.
	/// </summary>
	public int bRank;
	/// <summary>
	/// Set true by StartNewGame before its pop-up and cleared by OnRateGameResponse or
	/// OnShieldResponse; StartNewGame polls it every frame.
	/// </summary>
	bool waitForResponse;

	static Action<bool> kk;

	void Awake () {
		
		difficulty = PersistentData.instance.difficulty;
		selectArrow = GameObject.Find("SelectArrow").GetComponent<RectTransform>();
		currentMenu = "Bosses";
		currentMenuS = "SocialMedia";
		blckrend = GameObject.Find("BlackScreen").GetComponent<SpriteRenderer>();
		// The overlay starts fully opaque; FadeIn, started in Start, lowers its alpha to reveal
		// the menu.
		blckrend.color = new Color(blckrend.color.r, blckrend.color.g, blckrend.color.b, 1);
		blckrend.enabled = true;

		//Checks whether less than 24 hours have passed since the double diamond period started.
		if((DateTime.Now - PersistentData.instance.doubleDiamStart).TotalHours < 24)
		{
			PersistentData.instance.doubleDiamActive = true;
		}
		else
		{
			PersistentData.instance.doubleDiamActive = false;
		}

		// Sign-in is attempted only when not yet authenticated, because LoginToGPG would otherwise
		// show its "already logged in" pop-up.
		if(!Social.localUser.authenticated)
		{
			LoginToGPG();
		}



	}


	void Start () {

		// All five tracks are stopped so only song1 plays here; LoadNewLevel later fades song1
		// out.
		AudioController.song1.Stop();
		AudioController.song2.Stop();
		AudioController.song3.Stop();
		AudioController.song4.Stop();
		AudioController.song5.Stop();
		AudioController.song1.Play();
		loginButton = GameObject.Find("GameServicesLogin").GetComponent<Animator>();
		playerAnim = player.GetComponent<Animator>();
		bundleAnim = GameObject.Find("BundleSalePanel").GetComponent<Animator>();
		bossRank = GameObject.Find("RankMenu").GetComponent<Animator>();
		rankMenu = GameObject.Find("RankMenu");
		rank1 = GameObject.Find("Rank1Button");
		rank2 = GameObject.Find("Rank2Button");
		rank3 = GameObject.Find("Rank3Button");
		rank4 = GameObject.Find("Rank4Button");

		canvas = GameObject.Find("Canvas");
		canvasAnim = canvas.GetComponent<Animator>();
		plBtn = canvas.transform.FindChild("Play").GetComponent<Animator>();
		exBtn = canvas.transform.FindChild("Settings").GetComponent<Animator>();
		ldrBrdBtn = canvas.transform.FindChild("Leaderboard").GetComponent<Animator>();
		title = canvas.transform.FindChild("Title").GetComponent<Animator>();
		shpBtn = canvas.transform.FindChild("Shop").GetComponent<Animator>();
		shop = GameObject.Find("ShopMenu");
		shopMenu = shop.GetComponent<Animator>();
		settings = GameObject.Find("SettingsMenu");
		settingsMenu = settings.GetComponent<Animator>();
		upperAnim = shop.transform.FindChild("UpperBanner").GetComponent<Animator>();
		lowerAnim = shop.transform.FindChild("LowerBanner").GetComponent<Animator>();
		upperAnimS = settings.transform.FindChild("UpperBanner").GetComponent<Animator>();
		lowerAnimS = settings.transform.FindChild("LowerBanner").GetComponent<Animator>();
		audioSettings = GameObject.Find("AudioSettings");
		gameSettings = GameObject.Find("Gameplay");
		tutorial = GameObject.Find("Toggle").GetComponent<Toggle>();
		// Settings controls are set from saved values so they open showing the current state.
		tutorial.isOn = PersistentData.instance.tutorial;
		tabletMd = GameObject.Find("TabletMode").GetComponent<Toggle>();
		tabletMd.isOn = PersistentData.instance.tablet;
		// FadeIn also runs CheckBossUnlocks and the palette setup before the overlay clears.
		StartCoroutine("FadeIn");
		playerAnim.Play("Idle");
		// Only x is restored; y keeps its scene value.
		selectArrow.anchoredPosition = new Vector3 (PersistentData.instance.selectArrowPosition, selectArrow.anchoredPosition.y);
		upperAnim.Play("CharacterNormal");
		lowerAnim.Play("DiamondNormal");
		upperAnimS.Play("AudNorm");
		lowerAnimS.Play("GamNorm");
		sensitivity = gameSettings.transform.FindChild("Sensitivity").GetComponent<Slider>();
		sensitivity.value = PersistentData.sens;
		
		// iPhone swaps in the gameCenterIcon sprite; Android keeps the scene sprite with the
		// "LoginIdle" state; every other platform uses the iOS idle state without the sprite swap.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			GameObject.Find("GameServicesLogin").GetComponent<Image>().sprite = gameCenterIcon;
			Animator loginButtonAnim = GameObject.Find("GameServicesLogin").GetComponent<Animator>();
			loginButtonAnim.Play("iOSLoginIdle");
			GameObject.Find("GameServicesLogin").GetComponent<SpriteSwapper>().InitColorSwapTex();

		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			Animator loginButtonAnim = GameObject.Find("GameServicesLogin").GetComponent<Animator>();
			loginButtonAnim.Play("LoginIdle");
			GameObject.Find("GameServicesLogin").GetComponent<SpriteSwapper>().InitColorSwapTex();
		}
		else
		{
			Animator loginButtonAnim = GameObject.Find("GameServicesLogin").GetComponent<Animator>();
			loginButtonAnim.Play("iOSLoginIdle");
			GameObject.Find("GameServicesLogin").GetComponent<SpriteSwapper>().InitColorSwapTex();
		}
	}

	public void PaletteChanger(int input)
	{
		SpritePaletteSetter.instance.PaletteInput(input);
	}


	public void Achievements()
	{
		AudioController.selection.Play();
		Social.ShowAchievementsUI();
	}


	// DESCRIPTION: Sets the touch sensitivity to corresponding user input value on the settings menu. Static variable for easy access of the value.
	public void TouchSens(float sens)
	{
		PersistentData.sens = sens;
	}

	// DESCRIPTION: Sets the Tablet Mode to corresponding user input value on the settings menu and saves the value to persistent data.
	public void TabletMode(bool ans)
	{
		PersistentData.instance.tablet = ans;
		PersistentData.instance.SaveGameData(PersistentData.instance.difficulty);
	}

	public static void AdSkipped ()
	{
		// Static entry point so other scripts can play the "AdSkipped" state on the shop panel.
		shopMenu.Play("AdSkipped");
	}

	void CheckBossUnlocks ()
	{
		// Saved data for the current difficulty is reloaded first so each BossUnlock.CheckLock
		// reads fresh values.
		PersistentData.instance.LoadGameData(difficulty);
		BossUnlock[] bosses = FindObjectsOfType<BossUnlock>();
		foreach (BossUnlock boss in bosses)
		{
			boss.CheckLock();
		}
	}

	public void PlayLoginAnimation()
	{
		// Only iPhone uses the iOS select state; Android and all other platforms play
		// "LoginSelect".
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			loginButton.Play("iOSLoginSelect");
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			loginButton.Play("LoginSelect");
		}
		else
		{
			loginButton.Play("LoginSelect");
		}
	}


	public void LoginToGPG()
	{
		// authenticate user:
		AudioController.selection.Play();
		// When already signed in this shows a pop-up and returns without calling Authenticate.
		if(Social.localUser.authenticated)
		{
			PopUpManager.instance.NewPopUp("Logged in!", "You are already logged in!");
			
			return;
		}
		// Authenticate reports back through the callback, which only logs the outcome; nothing
		// else in this class changes on success or failure.
		Social.localUser.Authenticate((bool success) => {
			if (success) {
				Debug.Log("Login Successful");
			} else {
				Debug.Log("Login Failed");
			}
		});

	}

	public void SelectCharacter(string name)
	{
		AudioController.selection.Play();
		// Stored in the static PersistentData.character and saved under the current difficulty.
		PersistentData.character = name;
		PersistentData.instance.SaveGameData(difficulty);
	}

	public static void SetArrowPosition(int i)
	{
		// Static, so it relies on selectArrow having been found in Awake.
		selectArrow.anchoredPosition = new Vector3 (i,selectArrow.anchoredPosition.y);
		PersistentData.instance.selectArrowPosition = i;
		PersistentData.instance.SaveGameData(difficulty);
	}

	/// <summary>
	/// Shows rank buttons 1 through rank stacked from top to bottom, with raycasts on, and parks
	/// the rest at y = -200. For rank 3, buttons 1 to 3 sit at y 26, 1 and -23, button 4 at -200,
	/// then "Rank3" plays.
	/// </summary>
	public void ShowBossRankMenu(int rank)
	{
		AudioController.selection.Play();
		// Brings the panel back to the origin from x = 1000, where CloseRankMn parks it.
		rankMenu.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0); 
		rankMenu.GetComponent<Image>().enabled = true;
		if(rank == 1)
		{
			bRank = 1;
			rank1.GetComponent<Image>().raycastTarget = true;
			rank1.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
			rank2.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-200);
			rank3.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-200);
			rank4.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-200);


		}
		else if(rank == 2)
		{
			bRank = 2;
			rank1.GetComponent<Image>().raycastTarget = true;
			rank1.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,13);
			rank2.GetComponent<Image>().raycastTarget = true;
			rank2.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-11);
			rank3.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-200);
			rank4.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-200);
		}
		else if(rank == 3)
		{
			bRank = 3;
			rank1.GetComponent<Image>().raycastTarget = true;
			rank1.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,26);
			rank2.GetComponent<Image>().raycastTarget = true;
			rank2.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,1);
			rank3.GetComponent<Image>().raycastTarget = true;
			rank3.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-23);
			rank4.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-200);
		}
		else if(rank == 4)
		{
			bRank = 4;
			rank1.GetComponent<Image>().raycastTarget = true;
			rank1.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,38);
			rank2.GetComponent<Image>().raycastTarget = true;
			rank2.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,14);
			rank3.GetComponent<Image>().raycastTarget = true;
			rank3.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-11);
			rank4.GetComponent<Image>().raycastTarget = true;
			rank4.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-36);
		}
		bossRank.Play(string.Format("Rank{0}",rank));
	}

	public void SetBossLevel(int rank)
	{
		// Each rank adds 5 to bossLevel, so rank r starts at bossLevel + 5(r - 1); bossLevel 2
		// with rank 3 calls StartAtBoss(12), a price of 1600. Other rank values skip StartAtBoss
		// but still close the menu.
		if(rank == 1)
		{
			StartAtBoss(bossLevel);
		}
		else if(rank == 2)
		{
			StartAtBoss(bossLevel + 5);
		}
		else if(rank == 3)
		{
			StartAtBoss(bossLevel + 10);
		}
		else if(rank == 4)
		{
			StartAtBoss(bossLevel + 15);
		}
		// Closes with bRank, the rank the menu was opened with, not the rank pressed.
		StartCoroutine (CloseRankMn(bRank));
	}

	public void BossLevel(int i)
	{
		bossLevel = i;
	}

	public void CloseRankMenu() //close rank menu from X button
	{
		StartCoroutine (CloseRankMn(bRank));
	}

	IEnumerator CloseRankMn(int rank)
	{
		AudioController.selection.Play();
		// Every BossUnlock gets AssignedPosition before the rank buttons are hidden.
		BossUnlock[] bosses = FindObjectsOfType<BossUnlock>();
		foreach (BossUnlock boss in bosses)
		{
			boss.AssignedPosition();
		}
		rank1.GetComponent<Image>().raycastTarget = false;
		rank2.GetComponent<Image>().raycastTarget = false;
		rank3.GetComponent<Image>().raycastTarget = false;
		rank4.GetComponent<Image>().raycastTarget = false;
		rank1.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-200);
		rank2.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-200);
		rank3.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-200);
		rank4.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-200);
		bossRank.Play(string.Format("Rank{0}Close",rank));

		// After 0.2 s for the close state, the panel image is hidden and the panel parked at x =
		// 1000.
		yield return new WaitForSeconds(0.2f);
		rankMenu.GetComponent<Image>().enabled = false;
		rankMenu.GetComponent<RectTransform>().anchoredPosition = new Vector2(1000,0);
		GameObject.Find("BossInstructions").GetComponent<Text>().enabled = true;
	}


	// DESC - BuyAmmo
	public void InfiniteAmmo()
	{
		
		// The yes/no answer arrives in OnInfiniteAmmoResponse.
		PopUpManager.instance.NewInterPopUp("Infinite Ammo!", "Play your next game with infinite ammo for 500 diamonds?", OnInfiniteAmmoResponse);
		
	}

	void OnInfiniteAmmoResponse(bool ans)
	{
		
		if(ans)
		{
			// Costs 500 diamonds; the deduction is saved by CloseShop at once and again by
			// LoadNewLevel before the scene change.
			if(PersistentData.instance.diaCount >= 500)
			{
				PersistentData.instance.diaCount -= 500;
				PersistentData.instance.infiniteAmmo = true;
				StartCoroutine("LoadNewLevel");
				CloseShop();
			}
			else if(PersistentData.instance.diaCount < 500)
			{
				// Without enough diamonds the player is offered an ad through OnWatchAdResponse.
				PopUpManager.instance.NewInterPopUp("Need more diamonds!", "Unfortunately, you don't have enough diamonds! Would you like to watch an ad to get 500 diamonds?", OnWatchAdResponse);
			}
		}
		else
		{
			Debug.Log("Did not start at boss");
		}
		
	}

	public void StartAtBoss(int i)
	{
		AudioController.selection.Play();
		// Price is 400 plus 100 per boss index: index 0 costs 400, index 3 costs 700.
		bossCost = i * 100 + 400;
		PopUpManager.instance.NewInterPopUp("Boss Selected!", "Starting at this boss costs " + bossCost + " diamonds, are you sure?", OnBossResponse);
	}

	void OnBossResponse(bool ans)
	{
		if(ans)
		{
			// Needs enough diamonds and an index (bossCost - 400) / 100 not above bossLvlReached;
			// a price of 700 gives index 3, so bossLvlReached must be at least 3.
			if(PersistentData.instance.diaCount >= bossCost && ((bossCost - 400)/100) <= PersistentData.instance.bossLvlReached)
			{
				PersistentData.instance.diaCount -= bossCost;
				// A nonzero bossLvlSelect also makes LoadNewLevel turn the tutorial off.
				PersistentData.instance.bossLvlSelect = (bossCost - 400)/100;
				shopMenu.Play("hide_menu");
				StartCoroutine("LoadNewLevel");
			}
			else if(PersistentData.instance.diaCount < bossCost)
			{
                PopUpManager.instance.NewInterPopUp("Need more diamonds!", "Unfortunately, you don't have enough diamonds! Would you like to watch an ad to get 500 diamonds?", OnWatchAdResponse);
			}
			else if((bossCost / 100) > PersistentData.instance.bossLvlReached)
			{
				PopUpManager.instance.NewPopUp("Not unlocked!", "You have not beaten this boss on this difficulty yet! You can't start here!");
			}
		}
		else
		{
			Debug.Log("Did not start at boss");
		}
	}
	void OnWatchAdResponse(bool ans)
	{
        // Looks up ShowAds on the "UIManager" object each call; that object must exist in the
        // scene.
        ShowAds ads = GameObject.Find("UIManager").GetComponent<ShowAds>();
		if(ans)
		{
			ads.ShowRewardedAd();
			PJarCountMM.ChangeCount();
		}
		else
		{
			Debug.Log("Opted to not watch an ad.");
		}
	}

	public void Bundle()
	{
		AudioController.selection.Play();
		canvasAnim.Play("MainMenuExit");
		blckrend.enabled = true;
		// The overlay is set to 0.75 alpha to dim the menu behind the bundle panel; CloseBundle
		// disables it.
		blckrend.color = new Color(blckrend.color.r, blckrend.color.g, blckrend.color.b, .75f);
		bundleAnim.enabled = true;
		bundleAnim.Play("bundle_menu_enter");

	}

	public void CloseBundle()
	{
		AudioController.selection.Play();
		bundleAnim.Play("bundle_menu_exit");
		blckrend.enabled = false;
		canvasAnim.Play("MainMenuEnter");
	}
		

	public void BuyBundle()
	{
		int char1, char2, char3;
		// Expects at least three NextCharacter objects; FindObjectsOfType order is not fixed, but
		// all three are checked, so the order does not change the result.
		NextCharacter[] chars = FindObjectsOfType<NextCharacter>();
		char1 = chars[0].charNumber;
		char2 = chars[1].charNumber;
		char3 = chars[2].charNumber;
		if(PersistentData.instance.unlockedCharacters[char1] || PersistentData.instance.unlockedCharacters[char2] || PersistentData.instance.unlockedCharacters[char3])
		{
			PopUpManager.instance.NewPopUp("Already Unlocked", "One of character you selected has already been unlocked! Select a new character!");
		}
		else
		{
			// The purchase starts only when none of the three characters is unlocked.
			FindObjectOfType<IAPController>().BuyProduct("promo_bundle");
		}
	}

	public void RestorePurchase()
	{	
		int char1, char2, char3;
		NextCharacter[] chars = FindObjectsOfType<NextCharacter>();
		char1 = chars[0].charNumber;
		char2 = chars[1].charNumber;
		char3 = chars[2].charNumber;
		if(PersistentData.instance.unlockedCharacters[char1] || PersistentData.instance.unlockedCharacters[char2] || PersistentData.instance.unlockedCharacters[char3])
		{
			PopUpManager.instance.NewPopUp("Already Unlocked", "One of character you selected has already been unlocked! Select a new character!");
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			FindObjectOfType<IAPController>().BuyProduct("promo_bundle");
		}
		else
		{
			FindObjectOfType<IAPController>().RestorePurchases();
		}
	}

	public void StartGame()
	{
		StartCoroutine("StartNewGame");
	}


	IEnumerator StartNewGame()
	{
		// Resetting to 0 makes a normal start begin at the first boss and keeps the tutorial
		// setting in LoadNewLevel.
		PersistentData.instance.bossLvlSelect = 0;
		AudioController.selection.Play();
		shopMenu.Play("hide_menu");

		// No pop-up for gameStarts 0 or 1. The rate prompt appears only when gameStarts is exactly
		// 2 and the game is unrated; otherwise the player is offered an ad, or, with the bundle
		// bought, a free shield.
		if (PersistentData.instance.gameStarts > 1)
		{
			
			waitForResponse = true;
			if(PersistentData.instance.ratedGame == false && PersistentData.instance.gameStarts < 3)
			{
				PopUpManager.instance.NewInterPopUp("Rate Archer Dash 2?", "Rate the game and start your next run with a bonus shield!", OnRateGameResponse);
			}
			else if(!PersistentData.instance.bundlePurchased)
			{
				PopUpManager.instance.NewInterPopUp("Watch Ad?", "Watch an ad and start your next run with a bonus shield!", OnShieldResponse);
			}
			else
			{
				PopUpManager.instance.NewInterPopUp("Start With Shield?", "Start this run with a bonus shield?", OnShieldResponse);
			}

			// The level loads only after one of the callbacks clears waitForResponse.
			while(waitForResponse)
			{
				yield return 0;
			}
		}
		StartCoroutine("LoadNewLevel");
	}

	void OnRateGameResponse(bool ans)
	{
		if(ans)
		{
			Application.OpenURL ("market://details?id=com.VelleDor.ArcherDashII");
			// The shield is granted as soon as the player answers yes and the store page opens.
			PersistentData.instance.startWithShield = true;
			PersistentData.instance.ratedGame = true;
		}
		else
		{
			Debug.Log("Did not rate.");
		}
		waitForResponse = false;
	}

	void OnShieldResponse(bool ans)
	{
        ShowAds ads = GameObject.Find("UIManager").GetComponent<ShowAds>();
		if(ans)
		{
			// Bundle owners get the shield directly; everyone else goes through ShowShieldAd.
			if(PersistentData.instance.bundlePurchased == true)
			{
				PersistentData.instance.startWithShield = true;
			}
			else
			{
				ads.ShowShieldAd();
			}
		}
		else
		{
			Debug.Log("No shield.");
		}
		// Cleared on every answer so StartNewGame can go on to LoadNewLevel.
		waitForResponse = false;
	}

	IEnumerator LoadNewLevel()
	{
		if(PersistentData.instance.bossLvlSelect != 0)
		{
			PersistentData.instance.tutorial = false;
		}
		// Each pass lowers volume by 0.3 per second and, while the overlay alpha is below 1,
		// raises alpha by 3 per second. From volume 1 the loop takes about 3.3 s and alpha reaches
		// 1 in about 0.33 s; passes that raise alpha yield twice, halving the volume rate
		// meanwhile.
		while (AudioController.song1.volume > 0)
		{
			AudioController.song1.volume -= .3f * Time.deltaTime;
			float i = blckrend.color.a;
			if(i < 1)
			{
				i += 3 * Time.deltaTime;
				blckrend.color = new Color(blckrend.color.r, blckrend.color.g, blckrend.color.b, i);
			yield return 0;
			}
			yield return 0;
		}
		AudioController.song1.Stop();
		// gameStarts is what StartNewGame reads to pick its pop-up.
		PersistentData.instance.gameStarts += 1;
		// Volume is restored after Stop so song1 next plays at the saved music volume rather than
		// at zero.
		AudioController.song1.volume = PersistentData.instance.musicVolume;
		PersistentData.instance.SaveGameData(difficulty);

		// Scene index 2 is loaded through LoadingScreenManager.
		LoadingScreenManager.LoadScene(2);
	}



	public void SettingsMenu()
	{
		paletteSelection = GameObject.Find("PaletteSelection").GetComponent<Dropdown>();
		// The dropdown is looked up on each opening and set to the saved palette number.
		paletteSelection.value = PersistentData.paletteNum;
		StartCoroutine("LoadSettings");
	}

	IEnumerator LoadSettings()
	{
		// The Animator is enabled before Play so the pop state runs.
		if(!exBtn.enabled)
		{
			exBtn.enabled = true;
		}
		AudioController.selection.Play();
		exBtn.Play("ex_btn_pop");
		title.Play("Close");

		yield return new WaitForSeconds(.3f);
		canvasAnim.Play("MainMenuExit");
		upperAnimS.Play("AudNorm");
		lowerAnimS.Play("GamNorm");
		// Every opening resets the page to "Soc" and the banners to their normal states.
		currentMenuS = "Soc";

		blckrend.color = new Color(blckrend.color.r, blckrend.color.g, blckrend.color.b, .75f);
		blckrend.enabled = true;
		settingsMenu.enabled = true;
		settingsMenu.Play("show_menu");
	}

	public void NextSetting()
	{
		// These coroutines are started by name so they can be stopped by name; each runs its body
		// up to its single yield during StartCoroutine.
		StopCoroutine("ShowPreviousSettings");
		StartCoroutine("ShowNextSettings");
	}

	public void PreviousSetting()
	{
		StopCoroutine("ShowNextSettings");
		StartCoroutine("ShowPreviousSettings");
	}

	IEnumerator ShowNextSettings()
	{
		AudioController.selection.Play();
		// Pages cycle Soc, Aud, Gam, Soc; after each step the upper banner shows the next page and
		// the lower banner the previous one.
		if(currentMenuS == "Soc")
		{
			settingsMenu.Play("SocToAud");
			currentMenuS = "Aud"; 
			upperAnimS.Play("AudToGam");
			lowerAnimS.Play("GamToSoc");
		}
		else if(currentMenuS == "Aud")
		{
			settingsMenu.Play("AudToGam");
			currentMenuS = "Gam";
			upperAnimS.Play("GamToSoc");
			lowerAnimS.Play("SocToAud");
		}
		else if(currentMenuS == "Gam")
		{
			settingsMenu.Play("GamToSoc");
			currentMenuS = "Soc";
			upperAnimS.Play("SocToAud");
			lowerAnimS.Play("AudToGam");
		}
		yield return 0;
	}

	IEnumerator ShowPreviousSettings()
	{
		AudioController.selection.Play();
		// Reverse cycle: Soc, Gam, Aud, Soc, with the banners updated to the same next/previous
		// pattern.
		if(currentMenuS == "Soc")
		{
			settingsMenu.Play("SocToGam");
			currentMenuS = "Gam"; 
			upperAnimS.Play("AudToSoc");
			lowerAnimS.Play("GamToAud");
		}
		else if(currentMenuS == "Gam")
		{
			settingsMenu.Play("GamToAud");
			currentMenuS = "Aud";
			upperAnimS.Play("SocToGam");
			lowerAnimS.Play("AudToSoc");
		}
		else if(currentMenuS == "Aud")
		{
			settingsMenu.Play("AudToSoc");
			currentMenuS = "Soc";
			upperAnimS.Play("GamToAud");
			lowerAnimS.Play("SocToGam");
		}
		yield return 0;
	}

	public void CloseSetting()
	{
		// Returns the main-menu buttons to their idle states and saves under the current
		// difficulty.
		plBtn.Play("pl_btn_anim");
        shpBtn.Play("shp_btn_stay");
        exBtn.Play("ex_btn_stay");
        ldrBrdBtn.Play("ldr_brd_btn_stay");
		canvasAnim.Play("MainMenuEnter");
		title.Play("Open");
		blckrend.enabled = false;
		AudioController.selection.Play();
		settingsMenu.Play("hide_menu");
		PersistentData.instance.SaveGameData(difficulty);
	}

	public void Leaderboard()
	{
		if(!ldrBrdBtn.enabled)
		{
			ldrBrdBtn.enabled = true;
		}
		AudioController.selection.Play();
		// Pop and stay are played in the same call, around opening the leaderboard UI.
		ldrBrdBtn.Play("ldr_brd_btn_pop");
		UnityEngine.Social.ShowLeaderboardUI();
		ldrBrdBtn.Play("ldr_brd_btn_stay");
	}

	public void DMenuEnter() //mode selection
	{
		StartCoroutine("DifficultyMenuEnter");
	}

	public IEnumerator DifficultyMenuEnter()
	{

		// Difficulty buttons go back to x = 0 and start-choice buttons to x = 800, since
		// ShowStartSelectionMenu leaves them swapped.
		RectTransform easy = GameObject.Find("Easy").GetComponent<RectTransform>();
		RectTransform hard = GameObject.Find("Hard").GetComponent<RectTransform>();
		RectTransform ridiculous = GameObject.Find("Ridiculous").GetComponent<RectTransform>();
		RectTransform startAtBeginning = GameObject.Find("StartAtBeginning").GetComponent<RectTransform>();
		RectTransform selectBoss = GameObject.Find("SelectBoss").GetComponent<RectTransform>();
		easy.anchoredPosition = new Vector2(0, easy.anchoredPosition.y); //fixing position
		hard.anchoredPosition = new Vector2(0, hard.anchoredPosition.y);
		ridiculous.anchoredPosition = new Vector2(0, ridiculous.anchoredPosition.y);
		startAtBeginning.anchoredPosition = new Vector2(800, startAtBeginning.anchoredPosition.y);
		selectBoss.anchoredPosition = new Vector2(800, selectBoss.anchoredPosition.y);
		if(!plBtn.enabled)
		{
			plBtn.enabled = true;
		}
		plBtn.Play("pl_btn_pop");
		title.Play("Close");
		AudioController.selection.Play();

		yield return new WaitForSeconds(.3f);
		canvasAnim.Play("MainMenuExit");
		blckrend.color = new Color(blckrend.color.r, blckrend.color.g, blckrend.color.b, .75f);
		blckrend.enabled = true;
		RectTransform rect = GameObject.Find("Difficulty").GetComponent<RectTransform>();
		rect.anchoredPosition = new Vector2(0, -350);

		// At 2000 units per second the climb from -350 takes about 0.175 s; the last step can
		// overshoot, so y is clamped to 0.
		while (rect.anchoredPosition.y < 0)
		{
			rect.anchoredPosition = new Vector2(0, rect.anchoredPosition.y + (2000 * Time.deltaTime));
			yield return 0;
		}
		rect.anchoredPosition = new Vector2(0, 0);
	}
		

	public void SetDifficulty(int i)
	{
		StartCoroutine(DifficultySetting(i));
	}

	public IEnumerator DifficultySetting (int i)
	{
		AudioController.selection.Play();
		// Both the static and the persisted difficulty change before that difficulty's high score
		// and boss unlocks are loaded and saved.
		difficulty = i;
		PersistentData.instance.difficulty = i;
		PersistentData.instance.LoadHighScore(i);
		PersistentData.instance.LoadBossUnlocks(i);
		PersistentData.instance.SaveGameData(i);
		Debug.Log(PersistentData.instance.bossLvlReached.ToString());
		Debug.Log(PersistentData.instance.highScore.ToString());
		// CheckBossUnlocks reloads data for the new difficulty so the boss locks match it.
		CheckBossUnlocks();
		StartCoroutine("ShowStartSelectionMenu");
		yield return 0;
	}

	public IEnumerator ShowStartSelectionMenu()
	{
		RectTransform easy = GameObject.Find("Easy").GetComponent<RectTransform>();
		RectTransform hard = GameObject.Find("Hard").GetComponent<RectTransform>();
		RectTransform ridiculous = GameObject.Find("Ridiculous").GetComponent<RectTransform>();
		RectTransform startAtBeginning = GameObject.Find("StartAtBeginning").GetComponent<RectTransform>();
		RectTransform selectBoss = GameObject.Find("SelectBoss").GetComponent<RectTransform>();

		// Easy slides right at 2000 units per second until x reaches 800, with hard and ridiculous
		// copying its x; then the start buttons slide from 800 to 0 and are clamped there.
		while(easy.anchoredPosition.x < 800)
		{
			easy.anchoredPosition = new Vector2(easy.anchoredPosition.x + 2000 * Time.deltaTime, easy.anchoredPosition.y);
			hard.anchoredPosition = new Vector2(easy.anchoredPosition.x, hard.anchoredPosition.y);
			ridiculous.anchoredPosition = new Vector2(easy.anchoredPosition.x, ridiculous.anchoredPosition.y);
			yield return 0;
		}
		while(startAtBeginning.anchoredPosition.x > 0)
		{
			startAtBeginning.anchoredPosition = new Vector2(startAtBeginning.anchoredPosition.x - 2000 * Time.deltaTime, startAtBeginning.anchoredPosition.y);
			selectBoss.anchoredPosition = new Vector2(startAtBeginning.anchoredPosition.x, selectBoss.anchoredPosition.y);
			yield return 0;
		}
			startAtBeginning.anchoredPosition = new Vector2(0, startAtBeginning.anchoredPosition.y);
			selectBoss.anchoredPosition = new Vector2(0, selectBoss.anchoredPosition.y);
	}
	public void SelectBossOrStart(string selection)
	{
		RectTransform rect = GameObject.Find("Difficulty").GetComponent<RectTransform>();
		// Both choices drop the difficulty panel back to y = -350; any other string does nothing.
		if(selection == "Start")
		{
			rect.anchoredPosition = new Vector2(0, -350);
			StartGame();
		}
		else if(selection == "Boss")
		{
			rect.anchoredPosition = new Vector2(0, -350);
			BossShop();
		}
	}

	public void Shop()
	{
		CheckBossUnlocks();
		StartCoroutine("LoadShop");
	}
		
	public void BossShop()
	{
		CheckBossUnlocks();
		StartCoroutine("LoadBossShop");
	}
	IEnumerator LoadBossShop()
	{
		// The boss page is placed at the origin and the diamond page at y = -730 before the shop
		// shows.
		RectTransform bMenu = GameObject.Find("Bosses").GetComponent<RectTransform>();
		RectTransform dMenu = GameObject.Find("Diamonds").GetComponent<RectTransform>();
		bMenu.anchoredPosition = new Vector2(0, 0);
		dMenu.anchoredPosition = new Vector2(0, -730);

		shopMenu.enabled = true;
		blckrend.color = new Color(blckrend.color.r, blckrend.color.g, blckrend.color.b, .75f);
		blckrend.enabled = true;
		shopMenu.Play("show_menu");
		shopMenu.Play("dia_boss");
		// Matches currentMenu to the boss page so NextMenu and PreviousMenu cycle from there.
		currentMenu = "Bosses";
		upperAnim.Play("CharacterNormal");
		lowerAnim.Play("DiamondNormal");
		yield return 0;
	}

	public void ResetTutorial(bool reset)
	{
		PersistentData.instance.tutorial = reset;
	}

	IEnumerator LoadShop()
	{
		if(!shpBtn.enabled)
		{
			shpBtn.enabled = true;
		}
		AudioController.selection.Play();
		shpBtn.Play("shp_btn_pop");
		title.Play("Close");
		// The main shop opens on Diamonds, with the banners showing Bosses as next and Characters
		// as previous.
		upperAnim.Play("BossesNormal");
		lowerAnim.Play("CharacterNormal");
		currentMenu = "Diamonds";

		yield return new WaitForSeconds(.3f);
		canvasAnim.Play("MainMenuExit");
		blckrend.color = new Color(blckrend.color.r, blckrend.color.g, blckrend.color.b, .75f);
		blckrend.enabled = true;
		shopMenu.enabled = true;
		shopMenu.Play("show_menu");
	}

	public void NextMenu()
	{
		StopCoroutine("ShowPreviousMenu");
		StartCoroutine("ShowNextMenu");
	}

	public void PreviousMenu()
	{
		StopCoroutine("ShowNextMenu");
		StartCoroutine("ShowPreviousMenu");
	}

	public void CloseShop()
	{
		// Saves first so shop spending is stored even if the closing animation is interrupted.
		PersistentData.instance.SaveGameData(difficulty);
		plBtn.Play("pl_btn_anim");
        shpBtn.Play("shp_btn_stay");
        exBtn.Play("ex_btn_stay");
        ldrBrdBtn.Play("ldr_brd_btn_stay");
		canvasAnim.Play("MainMenuEnter");
		title.Play("Open");
		blckrend.enabled = false;
		AudioController.selection.Play();
		shopMenu.Play("hide_menu");
	}
		
	IEnumerator ShowNextMenu()
	{
		AudioController.selection.Play();
		// Pages cycle Diamonds, Bosses, Characters, Diamonds; the upper banner shows the next page
		// and the lower one the previous.
		if(currentMenu == "Diamonds")
		{
			shopMenu.Play("dia_boss");
			currentMenu = "Bosses";
			upperAnim.Play("BossToChar");
			lowerAnim.Play("CharToDia");
		}
		else if(currentMenu == "Bosses")
		{
			shopMenu.Play("boss_char");
			currentMenu = "Characters";
			upperAnim.Play("CharToDia");
			lowerAnim.Play("DiaToBoss");
		}
		else if(currentMenu == "Characters")
		{
			shopMenu.Play("char_dia");
			currentMenu = "Diamonds";
			upperAnim.Play("DiaToBoss");
			lowerAnim.Play("BossToChar");
		}
		yield return 0;
	}

	IEnumerator ShowPreviousMenu()
	{
		AudioController.selection.Play();
		// Reverse cycle: Diamonds, Characters, Bosses, Diamonds.
		if(currentMenu == "Diamonds")
		{
			shopMenu.Play("dia_char");
			currentMenu = "Characters";
			upperAnim.Play("BossToDia");
			lowerAnim.Play("CharToBoss");
		}
		else if(currentMenu == "Bosses")
		{
			shopMenu.Play("boss_dia");
			currentMenu = "Diamonds";
			upperAnim.Play("CharToBoss");
			lowerAnim.Play("DiaToChar");
		}
		else if(currentMenu == "Characters")
		{
			shopMenu.Play("char_boss");
			currentMenu = "Bosses";
			upperAnim.Play("DiaToChar");
			lowerAnim.Play("BossToDia");
		}
		yield return 0;
	}


	IEnumerator FadeIn()
	{
		// Boss locks and the palette are set before the overlay fades, so the menu appears already
		// updated.
		CheckBossUnlocks();
		SpritePaletteSetter.instance.SetPalette();
		float i = 1;
		// Alpha falls from 1 at 3 per second, about 0.33 s; the final value can dip just below 0
		// before the renderer is disabled.
		while(i > 0)
		{
			i -= 3 * Time.deltaTime;
			blckrend.color = new Color(blckrend.color.r, blckrend.color.g, blckrend.color.b, i);
			yield return 0;
		}
		blckrend.color = new Color(blckrend.color.r, blckrend.color.g, blckrend.color.b, i);
		blckrend.enabled = false;
		// Canvas and title animators are enabled only once the fade ends.
		canvasAnim.enabled = true;
		title.enabled = true;

	}

	public static void SwitchCharactersOnDispaly(string charString)
	{
		AudioController.selection.Play();
		// The controller comes from the Resources path "{charString}Image", so "Archer" loads
		// "ArcherImage", and the same controller goes on the Run, Jump and Idle displays.
		GameObject.Find("Run").GetComponent<Animator>().runtimeAnimatorController = Resources.Load(string.Format("{0}Image", charString)) as RuntimeAnimatorController;
		GameObject.Find("Jump").GetComponent<Animator>().runtimeAnimatorController = Resources.Load(string.Format("{0}Image", charString)) as RuntimeAnimatorController;
		GameObject.Find("Idle").GetComponent<Animator>().runtimeAnimatorController = Resources.Load(string.Format("{0}Image", charString)) as RuntimeAnimatorController;
		JumpAnimation.StartAnimation();
		RunAnimation.StartAnimation();
		IdleAnimation.StartAnimation();
		GameObject.Find("CharacterDisplay").GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0); 
		// BuyCharacter later uses this string as a GameObject name, so it must match an object
		// carrying UnlockScript.
		selectedCharacter = charString;

	}
	public void BuyCharacter()
	{
		// Does nothing when no character is on display.
		if(selectedCharacter != null)
		{
			GameObject.Find(selectedCharacter).GetComponent<UnlockScript>().BuyCharacter();
			
			
		}
	}

	public void CloseCharacterDisplay()
	{
		// Clearing the selection makes BuyCharacter a no-op until another character is shown; the
		// display is parked at x = 1200.
		selectedCharacter = null;
		GameObject.Find("CharacterDisplay").GetComponent<RectTransform>().anchoredPosition = new Vector2(1200,0); 
		AudioController.selection.Play();
	}
}
