/*
 * Drives the main menu scene by showing and hiding a fixed set of panel GameObjects in response to
 * button clicks and the Escape key, and keeps the sound, music and notification switches in step
 * with PlayerPrefs integers. Gem and coin balances, the chosen character and the user identity are
 * read from and written to the PlayerData shared object, while character unlocks live in
 * "UnlockCharacter"+index PlayerPrefs keys. Purchases take two steps: BuyPowerUp or BuyCharacter
 * checks the gem balance and stages the result, then a delayed Invoke (BuyIt) or the confirmation
 * panel (BuyCharacterConfirm) completes it. Registration and profile updates go through the web
 * service's static events, which Awake subscribes and OnDisable removes. Races start by loading
 * the loading screen scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using easy;

/**
 * This is the main menu manager.
 * This Script manages all the menu.
 * */



//! This class is used to manage all the menu stuff
public class MenuManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake to whichever MenuManager woke last, and read through Instance; nothing in this
	/// class clears it.
	/// </summary>
	private static MenuManager instance;



	/// <summary>
	/// Panel roots that the navigation methods switch between; most of them hide several of these
	/// and show one.
	/// </summary>
	public GameObject playerSelectionMenu;
	public GameObject powerUps;
	public GameObject mainMenu;
	public GameObject categoryPanel;

	/// <summary>
	/// Character display shown alongside mainMenu; almost every place that hides or shows mainMenu
	/// does the same to this object.
	/// </summary>
	public GameObject karacters;


	public GameObject settingMenu;
	public GameObject loginPanel;
	public GameObject NotEnoughGemsPanel;
	public GameObject ConfirmationPanel;
	public GameObject LoadingPanel;
	public GameObject leaderBoardPanel;
	public GameObject InAppPanel;
	public GameObject FriendListPanel;
	public GameObject AchievementPanel;
	public GameObject QuitPanel;

	/// <summary>
	/// Toggled as a pair: the character display methods show BuyButton while the selected character
	/// is locked and RaceButton once it is unlocked.
	/// </summary>
	public GameObject RaceButton;
	public GameObject BuyButton;

	/// <summary>
	/// Header text: "sign up" for a guest, otherwise the user name; set in Start, LogOut and after
	/// a successful registration.
	/// </summary>
	public Text userNameText;

	/// <summary>
	/// Used for Facebook login in PlayGameMultiplayerWithFriends and for logout in LogOut.
	/// </summary>
	public Fbmanager facebook;

	public Text NumberOfCoins;
	public Text NumberOfDiamonds;


	/// <summary>
	/// Read by SignUpAndGoBack; warningText is reused for both the empty-name message and the
	/// connection-error message.
	/// </summary>
	public Text userNameFieldText;
	public Text emailFieldText;
	public GameObject warningText;

	/// <summary>
	/// Swapped onto the sound, music and notification buttons: the off sprite for a stored 0, the
	/// on sprite for any other value.
	/// </summary>
	public Sprite switchOnImage;
	public Sprite switchOffImage;

	public Button soundButton;
	public Button musicButton;

	public Button notification;

	public Button signInButton;
	public Button logOutButton;
	public Button playAsGuestButton;

	/// <summary>
	/// Parallel arrays indexed by character number; characters, charactersMainMenu,
	/// charactersButtons, charactersBlack and charactersColored are walked with the length of
	/// characters, so each must be at least that long. Child 0 of each characters entry is shown
	/// while that character is locked.
	/// </summary>
	public GameObject[] characters;
	public GameObject[] charactersMainMenu;
	public Sprite[] charactersThumbnail;
	public Image characterThumbnail;
	public Button[] charactersButtons;
	public Sprite[] charactersBlack;
	public Sprite[] charactersColored;
	/// <summary>
	/// Filled in Awake with 5 and 2 in dev mode or 500 and 20 otherwise, matching the gem prices
	/// that BuyCharacter and BuyPowerUp check.
	/// </summary>
	public Text[] characterCostText;
	public Text[] PowerUpCostText;


	/// <summary>
	/// Recorded by SelectCategory so that GoBack from the category panel returns to player
	/// selection (true) or to the main menu (false).
	/// </summary>
	bool cameFromPlayerSelection;

	/// <summary>
	/// When set, Awake wipes all PlayerPrefs and resets PlayerData before Start reads any of them.
	/// </summary>
	public bool resetUserDefauls;
	/// <summary>
	/// Staged by BuyPowerUp and committed by BuyIt 1.25 s later: the gem balance after paying, and
	/// the index of the bought power-up.
	/// </summary>
	int gemsAfterPowerUp;
	int powerIndex;
	/// <summary>
	/// Set when a guest asks for the leaderboard, so that a successful registration opens the
	/// leaderboard instead of restoring the previous panel; it is cleared once used.
	/// </summary>
	bool showLeaderBoardAfterLoginPanel;

	/// <summary>
	/// Index of the character on display. It can point at a locked character; PlayerData receives
	/// it only when the character is unlocked, or when a race starts.
	/// </summary>
	public int currentCharacter;


	/// <summary>
	/// Its "animState" integer is set to the power-up index on purchase and back to -1 in BuyIt;
	/// the "characterBuy" trigger plays for character purchases.
	/// </summary>
	public Animator gemDeductAnimator; 

	public SoundManager soundmanager;


	/// <summary>
	/// Reward amounts passed to the incentive video calls in ShowLowCoinAd and ShowLowGemsAd.
	/// </summary>
	public int lowCoinReward = 10;
	public int lowGemReward = 10;
	/// <summary>
	/// Lowers every price: characters cost 5 instead of 500 gems and power-ups 2 instead of 20. It
	/// also stops BuyPowerUp from firing its purchase event.
	/// </summary>
	public bool devModeOn = false;

	/// <summary>
	/// Set to true when PlayGameMultiplayerWithFriends has to start a Facebook login; this class
	/// never resets it.
	/// </summary>
	public bool cameFromMainMenu = false;

	public GameObject coinAnim;
	public GameObject gemAnim;

	public static MenuManager Instance{
		
		get{ return instance; }

	}
	void Awake(){
		Resources.UnloadUnusedAssets ();

		PlayerPrefs.SetInt("NMA_2_TutorialPlayed", 1);
		NMA2GameState _GameStateObj = NMA2GameState.GetInstance();
		// Assigned before the handlers are subscribed, so Instance already points here when any
		// web-service callback arrives.
		instance = this;

		if (resetUserDefauls) {
			PlayerPrefs.DeleteAll ();
			PlayerData.SharedObject ().ResetToDefault ();
		}



		// These are static events, so every subscription here is matched by a removal in
		// OnDisable; without it the events would keep referencing this component after it goes
		// away.
		NMA2_WebServices.onRegisterUserComplete += NMA2_WebServices_onRegisterUserComplete;
		NMA2_WebServices.onRegisterUserFailed += NMA2_WebServices_onRegisterUserFailed;
		NMA2_WebServices.onUpdateUserComplete += NMA2_WebServices_onUpdateUserComplete;
		NMA2_WebServices.onUpdateUserFailed += NMA2_WebServices_onUpdateUserFailed;




		// Only the label text changes here. The prices are hard-coded again in BuyPowerUp,
		// BuyCharacter and BuyCharacterConfirm, so all of them must change together.
		if (devModeOn) {
			for (int i = 0; i < characterCostText.Length; i++) {
				characterCostText [i].text = 5.ToString ();
			}

			for (int i = 0; i < PowerUpCostText.Length; i++) {
				PowerUpCostText [i].text = 2.ToString ();
			}

		} else {

			for (int i = 0; i < characterCostText.Length; i++) {
				characterCostText [i].text = 500.ToString ();
			}

			for (int i = 0; i < PowerUpCostText.Length; i++) {
				PowerUpCostText [i].text = 20.ToString ();
			}

		}



	}




	/// <summary>
	/// Removes the four handlers that Awake added.
	/// </summary>
	void OnDisable(){
		NMA2_WebServices.onRegisterUserComplete -= NMA2_WebServices_onRegisterUserComplete;
		NMA2_WebServices.onRegisterUserFailed -= NMA2_WebServices_onRegisterUserFailed;
		NMA2_WebServices.onUpdateUserComplete -= NMA2_WebServices_onUpdateUserComplete;
		NMA2_WebServices.onUpdateUserFailed -= NMA2_WebServices_onUpdateUserFailed;
	}


	// Use this for initialization
	void Start () {
		
		// PlayerPrefs.GetInt returns 0 for a missing key, so on a first launch the sound, music
		// and notification switches all show the off sprite.
		if (PlayerPrefs.GetInt ("sound") == 0) {

			soundButton.image.sprite = switchOffImage;

		

		} else {

			soundButton.image.sprite = switchOnImage;


		}


		if (PlayerPrefs.GetInt ("music") == 0) {

			musicButton.image.sprite = switchOffImage;


		} else {

			musicButton.image.sprite = switchOnImage;


		}


		if (PlayerPrefs.GetInt ("notification") == 0) {

			notification.image.sprite = switchOffImage;


		} else {

			notification.image.sprite = switchOnImage;


		}


		// The literal "Guest" marks a player who has not registered: sign-in stays enabled and
		// logout is disabled.
		if (PlayerData.SharedObject ().GetUserName ().Equals ("Guest")) {

			signInButton.interactable = true;

			userNameText.text = "sign up";

			logOutButton.interactable = false;

		} else {

			signInButton.interactable = false;

			userNameText.text = PlayerData.SharedObject ().GetUserName ();

			logOutButton.interactable = true;

			// The profile update runs only until its success handler writes "onesiglenupdated".
			// After that HasKey is true and later starts skip this call.
			if (!PlayerPrefs.HasKey ("onesiglenupdated")) {
				UpdateUserFBInfo ();
			}
		}

	


		// Restores the saved character and its Buy/Race buttons before the balances are drawn.
		YourCharacterAppearence ();

		UpdateCoinsAndGemsUI ();



	}




	//! This method updates the UI of coins and gems according to the current state of player data 
	public void UpdateCoinsAndGemsUI(){

		
		// Reads both balances fresh from PlayerData on each call; BuyIt and BuyCharacterConfirm
		// call this after changing the gem count.
		NumberOfCoins.text = PlayerData.SharedObject ().GetNumberOfCoins ().ToString ();
		NumberOfDiamonds.text = PlayerData.SharedObject ().GetNumberOfGems ().ToString ();
	}



	//! Called after Update() for all objects was already called
	void LateUpdate(){
		// Escape is ignored while the loading panel is up, so a pending registration stays on
		// screen. On the bare main menu, with no shop or login on top, Escape opens the quit
		// prompt; anywhere else it closes the prompt and defers to GoBack.
		if (Input.GetKeyDown (KeyCode.Escape) && !LoadingPanel.activeInHierarchy) {
			if (mainMenu.activeInHierarchy && !InAppPanel.activeInHierarchy && !loginPanel.activeInHierarchy) {

				QuitPanel.SetActive (true);
				mainMenu.SetActive (false);
				karacters.SetActive (false);
				AchievementPanel.SetActive (false);
				categoryPanel.SetActive(false);
			} else {
				QuitPanel.SetActive (false);
				GoBack ();
			}

		}
	}



	//! This method is called on category panel select button click and check the first timer . By default it will start the quick race if it's a first timer
	public void SelectCategory(){

		// A first-timer skips category selection and goes straight to a single-player race. In
		// both branches firstTimer is cleared below, so the shortcut happens at most once.
		if (PlayerData.SharedObject ().firstTimer) {
			QuickRace ();
		}else {
			// If neither menu is active, cameFromPlayerSelection keeps its previous value.
			if (playerSelectionMenu.activeInHierarchy) {
				cameFromPlayerSelection = true;
			}else if(mainMenu.activeInHierarchy){
				cameFromPlayerSelection = false;
			}
			categoryPanel.SetActive (true);
			QuitPanel.SetActive (false);
			playerSelectionMenu.SetActive (false);
			mainMenu.SetActive (false);
			karacters.SetActive (false);
			// Entering the category panel this way always clears the playing-with-friend flag.
			PlayerData.SharedObject ().IsPlayingwithFriend = false;
		}
		PlayerData.SharedObject ().firstTimer = false;
	}

	//! This method call on music button click and switch the background music on or off.
	public void SwitchMusicOnOff(){

		// Toggle: a stored 0 (or a missing key) becomes 1 and shows the on sprite; any other value
		// becomes 0.
		if (PlayerPrefs.GetInt ("music") == 0) {

			PlayerPrefs.SetInt ("music", 1);
			musicButton.image.sprite = switchOnImage;


		} else {

			PlayerPrefs.SetInt ("music", 0);
			musicButton.image.sprite = switchOffImage;


		}

		soundmanager.PlayButtonMusic ();
	}

	//! This method call on sound button click and switch the button sound effect on or off.
	public void SwitchSoundOnOff(){

		// Unlike the music switch, no sound manager call follows; only the pref and the sprite
		// change.
		if (PlayerPrefs.GetInt ("sound") == 0) {

			PlayerPrefs.SetInt ("sound", 1);
			soundButton.image.sprite = switchOnImage;


		} else {

			PlayerPrefs.SetInt ("sound", 0);
			soundButton.image.sprite = switchOffImage;


		}
	}

	//! This method call on notification button click and switch the notification on or off.
	public void SwitchNotificationOnOff(){

		if (PlayerPrefs.GetInt ("notification") == 0) {

			PlayerPrefs.SetInt ("notification", 1);
			notification.image.sprite = switchOnImage;


		} else {

			PlayerPrefs.SetInt ("notification", 0);
			notification.image.sprite = switchOffImage;


		}

	}


	//! This method is called on log in button click and just simple open the panel of login
	public void ShowLoginPanel(){
		
		loginPanel.SetActive (true);
	}


	//! This method quits the game
	public void QuitGame(){
		Application.Quit ();
	}




	//! This method opens the app's store page to rate this App
	public void RateUs(){

		// Chooses the store link by runtime platform; the editor and desktop builds fall through
		// to otherURL.
		if (Application.platform == RuntimePlatform.Android) {
			Application.OpenURL (PlayerData.SharedObject ().googlePlayURL);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL (PlayerData.SharedObject ().appleAppStoreURL);
		} else {

			Application.OpenURL (PlayerData.SharedObject ().otherURL);


		}

	}


	//! This method opens the app's publisher page to download more Apps
	public void MoreGames(){

		if (Application.platform == RuntimePlatform.Android) {
			Application.OpenURL (PlayerData.SharedObject ().googlePlayMoreGamesURL);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL (PlayerData.SharedObject ().appleAppStoreMoreGamesURL);
		} else {

			Application.OpenURL (PlayerData.SharedObject ().otherMoreGamesURL);


		}

	}

	//! This method opens InApp Panel to buy Gems and Coins
	public void OpenShop(){
		InAppPanel.SetActive (true);
	}


	//! This method will call to open leder board and check that player is logged in or not.
	public void ShowLeaderBoard(){
		// Guests are sent to the login panel first, and the flag makes the registration success
		// handler open the leaderboard afterwards.
		if (PlayerData.SharedObject ().GetUserName ().Equals ("Guest")) {
			ShowLoginPanel ();
			showLeaderBoardAfterLoginPanel = true;
		} else {
			mainMenu.SetActive (false);
			karacters.SetActive (false);

			loginPanel.SetActive (false);
			leaderBoardPanel.SetActive (true);
		}
	}


	//! This method will open setting panel where player can turn on and off their's background music , sound fx and notification.
	public void Settings(){
		// Opens settings over the hidden main menu and character display, then decides whether
		// logout is allowed.
		mainMenu.SetActive (false);
		karacters.SetActive (false);
		settingMenu.SetActive (true);

		// Logout is enabled if any one of three conditions holds: the raw "username" pref is not
		// "Guest", PlayerData has a non-empty Facebook name, or the Facebook SDK reports a
		// session. GetString returns "" for a missing key, so when "username" was never written
		// the first test is already true and logout is enabled.
		if (!PlayerPrefs.GetString ("username").Equals ("Guest") || !PlayerData.SharedObject ().GetFacebookUserName ().Equals (string.Empty) || Facebook.Unity.FB.IsLoggedIn) {
			logOutButton.interactable = true;
		} else {
			logOutButton.interactable = false;
		}

	}



	//! This method is called to open the acheivements panel where player can see his acheivements
	public void OpenAchievement(){
		mainMenu.SetActive (false);
		karacters.SetActive (false);

		AchievementPanel.SetActive (true);
		// Rebuilds the scroll view contents each time the panel opens.
		AchievementManager.achievementManager.PopulateScrollView ();
	}


	//! This method will open powerUps carousal when player plays multiplayer as guest.
	public void PlayMultiplayerASGuest(){
		// Unlike PlayGameMultiplayer, there is no user-name check here: the mode is set to
		// multiplayer even for "Guest".
		powerUps.SetActive (true);
		mainMenu.SetActive (false);

		karacters.SetActive (false);
		loginPanel.SetActive (false);

		categoryPanel.SetActive (false);


		NMA2GameState.GetInstance().currentGameMode = NMA2GameState.GameMode.k_Multiplayer;

	}


	//! This method will open friends list carousal when player intractt with multiplayer button and only permit player as fb if he has no fb account than it will log in first with FB account and than show friendslist
	public void PlayGameMultiplayerWithFriends(){

		// With a Facebook session the friend list opens directly. Otherwise login is started and
		// cameFromMainMenu records it, with no panel change here.
		if (Facebook.Unity.FB.IsLoggedIn) {
			FriendListPanel.SetActive (true);
			categoryPanel.SetActive (false);
		} else {
			Debug.Log ("Facebook not loged in");
			cameFromMainMenu = true;
			facebook.LoginWithFB ();
		}

	}


	//! This method will open powerUps carousal when player intractt with multiplayer button and player has logged in.
	public void PlayGameMultiplayer(){

		

		// A guest is shown the login panel with the play-as-guest button revealed. A registered
		// user goes straight to power-ups in multiplayer mode.
		if (PlayerData.SharedObject ().GetUserName ().Equals ("Guest")) {
			playerSelectionMenu.SetActive (false);
			ShowLoginPanel ();
			playAsGuestButton.gameObject.SetActive (true);
		} else {
			NMA2GameState.GetInstance().currentGameMode = NMA2GameState.GameMode.k_Multiplayer;
			powerUps.SetActive (true);
			mainMenu.SetActive (false);

			karacters.SetActive (false);
			categoryPanel.SetActive (false);
		}

	}

	//! This method will open powerUps carousal when player will press PLAY button.
	public void PlayGame(){

		// Setting the mode here makes LetsRace later report the race as "Quick" rather than
		// "Multiplayer".
		NMA2GameState.GetInstance().currentGameMode = NMA2GameState.GameMode.k_SinglePlayer;
		powerUps.SetActive (true);
		mainMenu.SetActive (false);

		karacters.SetActive (false);
	}


	//! This method will call when player has to select his character and user already bought it so color will be restore of that character.
	public void YourCharacterAppearence(){
		// Rebuilds the character display from the saved index. The arrays are indexed directly, so
		// a saved index outside them throws here.
		currentCharacter = PlayerData.SharedObject ().GetCurrentCharacter ();
		characterThumbnail.sprite = charactersThumbnail [currentCharacter];

		for (int i = 0; i < characters.Length; i++) {
			if (i == currentCharacter) {
				characters [i].SetActive (true);
				charactersMainMenu [i].SetActive (true);
				charactersButtons [i].image.sprite = charactersColored [i];
				// GetInt returns 0 for a missing key, so a character with no "UnlockCharacter"+i
				// entry counts as locked: child 0 and BuyButton show and RaceButton hides. Only
				// the unlocked branch writes the index back to PlayerData.
				if (PlayerPrefs.GetInt ("UnlockCharacter" + i) == 0) {

					characters [i].transform.GetChild (0).gameObject.SetActive (true);
					BuyButton.SetActive (true);
					RaceButton.SetActive (false);
				} else {
					characters [i].transform.GetChild (0).gameObject.SetActive (false);
					BuyButton.SetActive (false);
					RaceButton.SetActive (true);
					PlayerData.SharedObject ().SetCurrentCharacter (currentCharacter);
				}
			} else {

				characters [i].SetActive (false);
				charactersMainMenu [i].SetActive (false);
				charactersButtons [i].image.sprite = charactersBlack [i];
			}
		}

	}

	//! This method opens player selection panel to select the player
	public void OpenPlayerSelectionScreen() {
		// Forces a single visible screen: every panel this class holds is hidden except player
		// selection.
		powerUps.SetActive (false);
		settingMenu.SetActive (false);

		AchievementPanel.SetActive (false);

		playerSelectionMenu.SetActive (true);
		loginPanel.SetActive (false);
		leaderBoardPanel.SetActive (false);
		FriendListPanel.SetActive (false);
		mainMenu.SetActive (false);
		karacters.SetActive (false);
		QuitPanel.SetActive (false);
		InAppPanel.SetActive (false);
		categoryPanel.SetActive (false);

	}


	//! This method will call when player click on back button.
	public void GoBack(){

		// Back closes the topmost layer first. With the shop and login both open, it closes only
		// login; the shop alone closes the shop; login alone closes login. When none of these is
		// up it moves between screens: power-ups go to the category panel, the category panel goes
		// to player selection or the main menu (per cameFromPlayerSelection), the friend list goes
		// to the category panel, and anything else goes to the main menu.
		if (InAppPanel.activeInHierarchy) {
			if (loginPanel.activeInHierarchy) {
				loginPanel.SetActive (false);
			}else{
			InAppPanel.SetActive(false);
			}
		} else if (loginPanel.activeInHierarchy) {
			loginPanel.SetActive (false);
		}else if (powerUps.activeInHierarchy) {
			powerUps.SetActive (false);
			settingMenu.SetActive (false);

			AchievementPanel.SetActive (false);

			playerSelectionMenu.SetActive (false);
			loginPanel.SetActive (false);
			leaderBoardPanel.SetActive (false);
			FriendListPanel.SetActive (false);
			mainMenu.SetActive (false);
			karacters.SetActive (false);
			QuitPanel.SetActive (false);
			InAppPanel.SetActive (false);
			categoryPanel.SetActive (true);
		} else if (categoryPanel.activeInHierarchy) {
			powerUps.SetActive (false);
			settingMenu.SetActive (false);

			AchievementPanel.SetActive (false);

			playerSelectionMenu.SetActive (false);
			loginPanel.SetActive (false);
			leaderBoardPanel.SetActive (false);
			FriendListPanel.SetActive (false);
			InAppPanel.SetActive (false);
			QuitPanel.SetActive (false);

			// Refreshing first resets the display to the saved character, so a locked character
			// that was only browsed is replaced by the last saved one.
			YourCharacterAppearence ();
			categoryPanel.SetActive (false);

			if (cameFromPlayerSelection) {
				playerSelectionMenu.SetActive (true);
				mainMenu.SetActive (false);
				karacters.SetActive (false);
			}else {
				playerSelectionMenu.SetActive (false);
				mainMenu.SetActive (true);
				karacters.SetActive (true);
			}


		} else if (FriendListPanel.activeInHierarchy) {
			powerUps.SetActive (false);
			settingMenu.SetActive (false);

			AchievementPanel.SetActive (false);

			playerSelectionMenu.SetActive (false);
			loginPanel.SetActive (false);
			leaderBoardPanel.SetActive (false);
			FriendListPanel.SetActive (false);
			InAppPanel.SetActive (false);
			QuitPanel.SetActive (false);

			YourCharacterAppearence ();
			categoryPanel.SetActive (true);
			mainMenu.SetActive (false);
			karacters.SetActive (false);
		}
		else {
			powerUps.SetActive (false);
			settingMenu.SetActive (false);

			AchievementPanel.SetActive (false);

			playerSelectionMenu.SetActive (false);
			loginPanel.SetActive (false);
			leaderBoardPanel.SetActive (false);
			FriendListPanel.SetActive (false);
			InAppPanel.SetActive (false);
			QuitPanel.SetActive (false);

			YourCharacterAppearence ();
			categoryPanel.SetActive (false);
			mainMenu.SetActive (true);
			karacters.SetActive (true);
		}

	}


	//! This method will call when player clicks on sign up panel button.
	public void SignUpAndGoBack(){
		

		// Only an empty user name is rejected; the email is sent as typed. The call returns at
		// once, and the loading panel stays up until the register complete or failed handler hides
		// it.
		if (!userNameFieldText.text.Equals (string.Empty)) {
			NMA2_WebServices.Api.ResgisterUser (userNameFieldText.text, emailFieldText.text, PlayerData.playerData.GetCurrentGameLevel (), PlayerData.SharedObject ().GetFacebookUserName (), PlayerData.SharedObject ().GetFacebookUserEmail (), PlayerData.SharedObject ().GetFacebookUserId (),PlayerData.SharedObject().GetFacebookUserMobile());
			LoadingPanel.SetActive (true);
		} else {

			warningText.GetComponent<Text> ().text = "Note: Please Insert the valid username";
			warningText.SetActive (true);

		}



	}


	//! This method will call when player swipe the character carousal and moves next.
	/*!
	 The logic is sample that it open second player and deactive first.
	 */
	public void NextCharacter(){

		// Wraps past the last index back to 0; with 4 characters the sequence is 3 → 4 → 0. The
		// display is then rebuilt the same way as in YourCharacterAppearence.
		currentCharacter++;
		if(currentCharacter > characters.Length - 1 ){
			currentCharacter = 0;
		}


		characterThumbnail.sprite = charactersThumbnail [currentCharacter];

		for (int i = 0; i < characters.Length; i++) {
			if (i == currentCharacter) {
				characters [i].SetActive (true);
				charactersMainMenu [i].SetActive (true);
				charactersButtons [i].image.sprite = charactersColored [i];
				if (PlayerPrefs.GetInt ("UnlockCharacter" + i) == 0) {

					characters [i].transform.GetChild (0).gameObject.SetActive (true);
					BuyButton.SetActive (true);
					RaceButton.SetActive (false);
				} else {
					characters [i].transform.GetChild (0).gameObject.SetActive (false);
					BuyButton.SetActive (false);
					RaceButton.SetActive (true);
					// Browsing onto an unlocked character saves it as current right away; a locked
					// character is shown but not saved.
					PlayerData.SharedObject ().SetCurrentCharacter (currentCharacter);
				}
			} else {

				characters [i].SetActive (false);
				charactersMainMenu [i].SetActive (false);
				charactersButtons [i].image.sprite = charactersBlack [i];
			}
		}

		characterThumbnail.sprite = charactersThumbnail [currentCharacter];


	}


	//! This method will call when player swipe the character carousal and moves previous.
	/*!
        The logic is sample that it open last player and deactive first.
        
       */

	public void PreviousCharacter(){

		// Wraps below zero to the last index; with 4 characters the sequence is 0 → -1 → 3.
		currentCharacter--;
		if(currentCharacter < 0 ){
			currentCharacter = characters.Length - 1;
		}
		characterThumbnail.sprite = charactersThumbnail [currentCharacter];

		for (int i = 0; i < characters.Length; i++) {
			if (i == currentCharacter) {
				characters [i].SetActive (true);
				charactersMainMenu [i].SetActive (true);
				charactersButtons [i].image.sprite = charactersColored [i];

				if (PlayerPrefs.GetInt ("UnlockCharacter" + i) == 0) {

					characters [i].transform.GetChild (0).gameObject.SetActive (true);
					BuyButton.SetActive (true);
					RaceButton.SetActive (false);
				} else {
					characters [i].transform.GetChild (0).gameObject.SetActive (false);
					BuyButton.SetActive (false);
					RaceButton.SetActive (true);
					PlayerData.SharedObject ().SetCurrentCharacter (currentCharacter);
				}
			} else {

				characters [i].SetActive (false);
				charactersMainMenu [i].SetActive (false);
				charactersButtons [i].image.sprite = charactersBlack [i];
			}
		}
		characterThumbnail.sprite = charactersThumbnail [currentCharacter];


	}



	//! This method will call when player press RACE button to open powerUps panel
	public void PowerUpPanel(){

		// Closes the screens that can lead here (main, characters, selection, login, settings) but
		// leaves the category panel unchanged.
		powerUps.SetActive (true);
		mainMenu.SetActive (false);

		karacters.SetActive (false);
		playerSelectionMenu.SetActive (false);
		loginPanel.SetActive (false);
		settingMenu.SetActive (false);

	}

	//! This method reports the race start and loads the loading screen scene
	public void LetsRace(){
		// The category for the race-start event follows the game mode: "Multiplayer" in
		// multiplayer, otherwise "Quick".
		string category = "Quick";
		if (NMA2GameState.GetInstance ().currentGameMode == NMA2GameState.GameMode.k_Multiplayer) {
			category = "Multiplayer";
		}

		PlayerData.SharedObject ().FireEvent_RaceStart(category);

		// Stores the displayed character index in PlayerData just before the scene switch replaces
		// this menu.
		PlayerData.SharedObject ().SetCurrentCharacter (currentCharacter);
		SceneManager.LoadScene ("LoadingScreenScene");

	}


	//! This method starts the quick game with AI
	public void QuickRace(){

		string category = "Quick";
		if (powerUps.activeSelf) {
			category = "Quick";
		}

		PlayerData.SharedObject ().FireEvent_RaceStart(category);
		// Forces single-player mode whatever was chosen before, then loads the same scene as
		// LetsRace.
		NMA2GameState.GetInstance ().currentGameMode = NMA2GameState.GameMode.k_SinglePlayer;
		PlayerData.SharedObject ().SetCurrentCharacter (currentCharacter);
		SceneManager.LoadScene ("LoadingScreenScene");

	}


	//! This method hides the poups to inappropriate buy
	public void CancelBuying(){
		// Only hides the two purchase popups; balances and unlock flags are not touched.
		NotEnoughGemsPanel.SetActive (false);
		ConfirmationPanel.SetActive (false);
	}


	//! This method is used to buy power up
	public void BuyIt(){


		// Setting animState to -1 and hiding the animator ends the deduction animation that
		// BuyPowerUp started.
		gemDeductAnimator.SetInteger ("animState",-1);

		gemDeductAnimator.gameObject.SetActive (false);

		NotEnoughGemsPanel.SetActive (false);
		ConfirmationPanel.SetActive (false);


		// Commits the values that BuyPowerUp staged; the balance written is the one computed at
		// click time. For example, with 25 gems and a 20-gem power-up, 5 is stored. The race then
		// starts immediately.
		PlayerData.SharedObject ().SetPowerUpId (powerIndex);
		PlayerData.SharedObject ().SetNumberOfGems (gemsAfterPowerUp);
		UpdateCoinsAndGemsUI ();
		LetsRace ();
	}

	//! This method shows the not enough gems panel
	private void ShowNotEnoughGemsWindow(){
		// Child 2 of the panel must hold a Button; it is made interactable only when an incentive
		// video is available.
		NotEnoughGemsPanel.SetActive (true);

		if (AdsManager.Instance.IncentiveVideoAvailable ()) {
			NotEnoughGemsPanel.transform.GetChild (2).GetComponent<Button> ().interactable = true;
		} else {
			NotEnoughGemsPanel.transform.GetChild (2).GetComponent<Button> ().interactable = false;
		}
	}

	//! This method is called on power up buy button click.
	public void BuyPowerUp(int powerUpIndex){
		// Cases 0 to 5 all do the same thing and differ only in price (2 in dev mode, 20
		// otherwise) and, outside dev mode, in the event category name. Any other index matches no
		// case, and nothing happens.
		string powerUpCategory = string.Empty;
		if (devModeOn) {
			switch (powerUpIndex) {

			case 0:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 2) {
					ShowNotEnoughGemsWindow ();
				} else {
					gemDeductAnimator.gameObject.SetActive (true);
					gemDeductAnimator.SetInteger ("animState", powerUpIndex);
					// Only stages the balance after paying; nothing is written until BuyIt runs.
					// For example, 7 gems minus a price of 2 stages 5.
					gemsAfterPowerUp = PlayerData.SharedObject ().GetNumberOfGems () - 2;
					powerIndex = powerUpIndex;

				}

				break;


			case 1:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 2) {
					ShowNotEnoughGemsWindow ();
				} else {
					gemDeductAnimator.gameObject.SetActive (true);
					gemDeductAnimator.SetInteger ("animState", powerUpIndex);
					gemsAfterPowerUp = PlayerData.SharedObject ().GetNumberOfGems () - 2;
					powerIndex = powerUpIndex;


				}

				break;
			case 2:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 2) {
					ShowNotEnoughGemsWindow ();
				} else {
					gemDeductAnimator.gameObject.SetActive (true);
					gemDeductAnimator.SetInteger ("animState", powerUpIndex);
					gemsAfterPowerUp = PlayerData.SharedObject ().GetNumberOfGems () - 2;
					powerIndex = powerUpIndex;

				}

				break;
			case 3:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 2) {
					ShowNotEnoughGemsWindow ();
				} else {
					gemDeductAnimator.gameObject.SetActive (true);
					gemDeductAnimator.SetInteger ("animState", powerUpIndex);
					gemsAfterPowerUp = PlayerData.SharedObject ().GetNumberOfGems () - 2;
					powerIndex = powerUpIndex;

				}

				break;
			case 4:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 2) {
					ShowNotEnoughGemsWindow ();
				} else {
					gemDeductAnimator.gameObject.SetActive (true);
					gemDeductAnimator.SetInteger ("animState", powerUpIndex);
					gemsAfterPowerUp = PlayerData.SharedObject ().GetNumberOfGems () - 2;
					powerIndex = powerUpIndex;

				}

				break;
			case 5:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 2) {
					ShowNotEnoughGemsWindow ();
				} else {
					gemDeductAnimator.gameObject.SetActive (true);
					gemDeductAnimator.SetInteger ("animState", powerUpIndex);
					gemsAfterPowerUp = PlayerData.SharedObject ().GetNumberOfGems () - 2;
					powerIndex = powerUpIndex;

				}

				break;
			}

		} else {
			switch (powerUpIndex) {

			case 0:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 20) {
					ShowNotEnoughGemsWindow ();
					
				} else {
					gemDeductAnimator.gameObject.SetActive (true);
					gemDeductAnimator.SetInteger ("animState", powerUpIndex);
					gemsAfterPowerUp = PlayerData.SharedObject ().GetNumberOfGems () - 20;
					powerIndex = powerUpIndex;
					powerUpCategory = "Rocket";

				}






				break;


			case 1:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 20) {
					ShowNotEnoughGemsWindow ();
				} else {
					gemDeductAnimator.gameObject.SetActive (true);
					gemDeductAnimator.SetInteger ("animState", powerUpIndex);
					gemsAfterPowerUp = PlayerData.SharedObject ().GetNumberOfGems () - 20;
					powerIndex = powerUpIndex;
					powerUpCategory = "Shield";

				}

				break;
			case 2:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 20) {
					ShowNotEnoughGemsWindow ();
				} else {
					gemDeductAnimator.gameObject.SetActive (true);
					gemDeductAnimator.SetInteger ("animState", powerUpIndex);
					gemsAfterPowerUp = PlayerData.SharedObject ().GetNumberOfGems () - 20;
					powerIndex = powerUpIndex;
					powerUpCategory = "Booster";

				}

				break;
			case 3:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 20) {
					ShowNotEnoughGemsWindow ();
				} else {
					gemDeductAnimator.gameObject.SetActive (true);
					gemDeductAnimator.SetInteger ("animState", powerUpIndex);
					gemsAfterPowerUp = PlayerData.SharedObject ().GetNumberOfGems () - 20;
					powerIndex = powerUpIndex;
					powerUpCategory = "Bubble";

				}

				break;
			case 4:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 20) {
					ShowNotEnoughGemsWindow ();
				} else {
					gemDeductAnimator.gameObject.SetActive (true);
					gemDeductAnimator.SetInteger ("animState", powerUpIndex);
					gemsAfterPowerUp = PlayerData.SharedObject ().GetNumberOfGems () - 20;
					powerIndex = powerUpIndex;
					powerUpCategory = "Smoke";

				}

				break;
			case 5:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 20) {
					ShowNotEnoughGemsWindow ();
				} else {
					gemDeductAnimator.gameObject.SetActive (true);
					gemDeductAnimator.SetInteger ("animState", powerUpIndex);
					gemsAfterPowerUp = PlayerData.SharedObject ().GetNumberOfGems () - 20;
					powerIndex = powerUpIndex;
					powerUpCategory = "Ice";


				}

				break;
			}
		}
		// Only the non-dev branch sets a category, so the purchase event fires only outside dev
		// mode and only when the balance covered the price.
		if (!powerUpCategory.Equals (string.Empty)) {
			PlayerData.SharedObject ().FireEvent_BuyPowerUp1(powerUpCategory);
		}
		// Repeats the range and price test so that BuyIt is scheduled only when a case above
		// succeeded. The 1.25 s delay lets the gem animation play before BuyIt commits the
		// purchase and loads the race.
		if (powerUpIndex >= 0 && powerUpIndex <= 5 && PlayerData.SharedObject ().GetNumberOfGems () >= (devModeOn ? 2 : 20)) {
			Invoke ("BuyIt", 1.25f);
		}
	}

	//! This method buy the character.
	public void BuyCharacter(){

		// Only indices 0 to 3 are handled; any other currentCharacter leaves both popups as they
		// were. The price is checked here but not charged: with enough gems the confirmation panel
		// opens, and BuyCharacterConfirm does the deduction.
		if (devModeOn) {
			switch (currentCharacter) {

			case 0:
				if (PlayerData.SharedObject ().GetNumberOfGems () < 5) {
					ShowNotEnoughGemsWindow ();
					ConfirmationPanel.SetActive (false);

				} else {
					NotEnoughGemsPanel.SetActive (false);
					ConfirmationPanel.SetActive (true);
				}

				break;
			case 1:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 5) {
					ShowNotEnoughGemsWindow ();
					ConfirmationPanel.SetActive (false);
				} else {
					NotEnoughGemsPanel.SetActive (false);
					ConfirmationPanel.SetActive (true);
				}

				break;
			case 2:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 5) {
					ShowNotEnoughGemsWindow ();
					ConfirmationPanel.SetActive (false);
				} else {
					NotEnoughGemsPanel.SetActive (false);
					ConfirmationPanel.SetActive (true);
				}

				break;
			case 3:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 5) {
					ShowNotEnoughGemsWindow ();
					ConfirmationPanel.SetActive (false);
				} else {
					NotEnoughGemsPanel.SetActive (false);
					ConfirmationPanel.SetActive (true);
				}

				break;
			}




		} else {

			switch (currentCharacter) {

			case 0:
				if (PlayerData.SharedObject ().GetNumberOfGems () < 500) {
					ShowNotEnoughGemsWindow ();
					ConfirmationPanel.SetActive (false);

				} else {
					NotEnoughGemsPanel.SetActive (false);
					ConfirmationPanel.SetActive (true);
				}

				break;
			case 1:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 500) {
					ShowNotEnoughGemsWindow ();
					ConfirmationPanel.SetActive (false);
				} else {
					NotEnoughGemsPanel.SetActive (false);
					ConfirmationPanel.SetActive (true);
				}

				break;
			case 2:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 500) {
					ShowNotEnoughGemsWindow ();
					ConfirmationPanel.SetActive (false);
				} else {
					NotEnoughGemsPanel.SetActive (false);
					ConfirmationPanel.SetActive (true);
				}

				break;
			case 3:

				if (PlayerData.SharedObject ().GetNumberOfGems () < 500) {
					ShowNotEnoughGemsWindow ();
					ConfirmationPanel.SetActive (false);
				} else {
					NotEnoughGemsPanel.SetActive (false);
					ConfirmationPanel.SetActive (true);
				}

				break;
			}
		}


		
	}

	//! This method confirms the buy action.
	public void BuyCharacterConfirm(){
		// Deducts 5 or 500 gems for indices 0 to 3 without checking the balance again. For
		// example, outside dev mode 620 gems become 120.
		if (devModeOn) {
			switch (currentCharacter) {

			case 0:
				PlayerData.SharedObject ().SetNumberOfGems (PlayerData.SharedObject ().GetNumberOfGems () - 5);
				break;
			case 1:
				PlayerData.SharedObject ().SetNumberOfGems (PlayerData.SharedObject ().GetNumberOfGems () - 5);
				break;
			case 2:
				PlayerData.SharedObject ().SetNumberOfGems (PlayerData.SharedObject ().GetNumberOfGems () - 5);
				break;
			case 3:
				PlayerData.SharedObject ().SetNumberOfGems (PlayerData.SharedObject ().GetNumberOfGems () - 5);
				break;
			}
		} else {

			switch (currentCharacter) {

			case 0:
				PlayerData.SharedObject ().SetNumberOfGems (PlayerData.SharedObject ().GetNumberOfGems () - 500);
				break;
			case 1:
				PlayerData.SharedObject ().SetNumberOfGems (PlayerData.SharedObject ().GetNumberOfGems () - 500);
				break;
			case 2:
				PlayerData.SharedObject ().SetNumberOfGems (PlayerData.SharedObject ().GetNumberOfGems () - 500);
				break;
			case 3:
				PlayerData.SharedObject ().SetNumberOfGems (PlayerData.SharedObject ().GetNumberOfGems () - 500);
				break;
			}
		}
		// Maps the index to the name reported in the purchase event; index 0 and any index above 3
		// keep the default name.
		string characterName = "Javed";
		if (currentCharacter == 1) {
			characterName = "Sheikh";
		}
		if (currentCharacter == 2) {
			characterName = "Mohsin";
		}
		if (currentCharacter == 3) {
			characterName = "Fahad";
		}
		PlayerData.SharedObject ().FireEvent_BuyCharacter (characterName);
		UpdateCoinsAndGemsUI ();

		RaceButton.SetActive (true);
		BuyButton.SetActive (false);
		ConfirmationPanel.SetActive (false);

		// Stores the unlock flag that every display method and CharacterBought read.
		PlayerPrefs.SetInt ("UnlockCharacter" + currentCharacter, 1);


		gemDeductAnimator.gameObject.SetActive (true);
		gemDeductAnimator.SetTrigger ("characterBuy");




		// The delay lets the "characterBuy" animation play before CharacterBought hides the
		// animator and updates child 0.
		Invoke ("CharacterBought", 1.25f);

	}

	void CharacterBought(){

		gemDeductAnimator.gameObject.SetActive (false);
		// Child 0 stays visible only while the character is locked, so after the unlock it is
		// hidden. currentCharacter is read when the call runs, so it acts on whichever character
		// is displayed at that moment.
		characters [currentCharacter].transform.GetChild (0).gameObject.SetActive (PlayerPrefs.GetInt ("UnlockCharacter" + currentCharacter) == 0);

	}

	//! This set the character appearance as selected.
	public void SelectCharacter(int id){

		// Same display logic as NextCharacter, with id as the target. An id outside the arrays
		// hides every character in the loop and then throws on the thumbnail lookup.
		for (int i = 0; i < characters.Length; i++) {
			if (i == id) {
				characters [i].SetActive (true);
				charactersMainMenu [i].SetActive (true);
				charactersButtons [i].image.sprite = charactersColored [i];

				if (PlayerPrefs.GetInt ("UnlockCharacter" + i) == 0) {

					characters [i].transform.GetChild (0).gameObject.SetActive (true);
					BuyButton.SetActive (true);
					RaceButton.SetActive (false);
				} else {
					characters [i].transform.GetChild (0).gameObject.SetActive (false);
					BuyButton.SetActive (false);
					RaceButton.SetActive (true);
					PlayerData.SharedObject ().SetCurrentCharacter (id);
				}
			} else {

				characters [i].SetActive (false);
				charactersMainMenu [i].SetActive (false);
				charactersButtons [i].image.sprite = charactersBlack [i];
			}
		}

		currentCharacter = id;
		characterThumbnail.sprite = charactersThumbnail [id];
	}

	//! Sets the user name.
	public void SetUserName(string name){
		PlayerData.SharedObject ().SetUserName (name);

	}

	//! Sets the user email.
	public void SetEmail(string email){
		PlayerData.SharedObject ().SetUserEmail (email);

	}

	//! This method logouts the player from fb or Guest.
	public void LogOut(){

		// Logs out of Facebook and deletes the stored email and user name first. The buttons and
		// header then follow whatever name PlayerData returns after the deletion.
		facebook.LogoutFromFB ();

		PlayerData.SharedObject ().DeleteEmail ();
		PlayerData.SharedObject ().DeleteUserName ();

		if (PlayerData.SharedObject ().GetUserName ().Equals ("Guest")) {

			signInButton.interactable = true;

			userNameText.text = "sign up";

			logOutButton.interactable = false;

		} else {

			signInButton.interactable = false;

			userNameText.text = PlayerData.SharedObject ().GetUserName ();

			logOutButton.interactable = true;

		}
	}

	//! This method updates the server user information after fb login.
	public void UpdateUserFBInfo(){
		// Sends the stored profile together with the Facebook fields; the result arrives through
		// the update complete or failed handlers.
		NMA2_WebServices.Api.UpdateUser (PlayerData.SharedObject ().GetUserName (), PlayerData.SharedObject ().GetUserEmail (), PlayerData.SharedObject ().GetUserMobileNumber (), PlayerData.SharedObject ().GetCurrentGameLevel (), PlayerData.SharedObject ().GetFacebookUserName (), PlayerData.SharedObject ().GetFacebookUserEmail (), PlayerData.SharedObject ().GetFacebookUserId (), PlayerData.SharedObject ().GetFacebookUserMobile ());
	}

	//! This method handles the successfull call of register user from the server.
	void NMA2_WebServices_onRegisterUserComplete (string responce)
	{
		Debug.Log ("Response: " + responce);

		// Expects a JSON object containing payload.user and user.current_level_race_positions. A
		// missing object or a missing count makes a lookup or cast throw before the loading panel
		// is hidden.
		Hashtable decodedValue = (Hashtable)easy.JSON.JsonDecode (responce);

		string message = (string)decodedValue ["message"];
		Hashtable decodedPaylaod = (Hashtable)decodedValue ["payload"];
		Hashtable user = (Hashtable)decodedPaylaod ["user"];
		Hashtable current_level_race_positions = (Hashtable)user ["current_level_race_positions"];


		PlayerData.SharedObject ().SetUserId ((string)user ["user_id"]);
		PlayerData.SharedObject ().SetUserName ((string)user ["user_name"]);
		PlayerData.SharedObject ().SetUserEmail((string)user["email"]);

		// Race-position counts are stored by place number, 1 to 4.
		PlayerData.SharedObject ().SetNumberOfPos (1, (int)current_level_race_positions ["first_pos_count"]);
		PlayerData.SharedObject ().SetNumberOfPos (2, (int)current_level_race_positions ["second_pos_count"]);
		PlayerData.SharedObject ().SetNumberOfPos (3, (int)current_level_race_positions ["third_pos_count"]);
		PlayerData.SharedObject ().SetNumberOfPos (4, (int)current_level_race_positions ["fourth_pos_count"]);

		PlayerData.SharedObject ().SetNumberOfRaces ((int)user ["current_level_total_races"]);
		PlayerData.SharedObject ().SetCurrentGameLevel ((string)user ["user_game_level"]);

		PlayerPrefs.Save ();
		LoadingPanel.SetActive (false);

		playerSelectionMenu.SetActive (false);
		loginPanel.SetActive (false);
		// On success the leaderboard opens if it was the reason for logging in. Otherwise
		// whichever of the category panel or main menu is visible stays, and the leaderboard is
		// hidden.
		if (showLeaderBoardAfterLoginPanel) {
			
			showLeaderBoardAfterLoginPanel = false;

			mainMenu.SetActive (false);
			karacters.SetActive (false);

			leaderBoardPanel.SetActive (true);

		} else {

			if (categoryPanel.activeInHierarchy) {
				mainMenu.SetActive (false);
				karacters.SetActive (false);
				categoryPanel.SetActive (true);
				leaderBoardPanel.SetActive (false);
			} else if (mainMenu.activeInHierarchy) {
				mainMenu.SetActive (true);
				karacters.SetActive (true);
				categoryPanel.SetActive (false);
				leaderBoardPanel.SetActive (false);
			}


		}




		SetUserName (PlayerData.SharedObject ().GetUserName ());
		SetEmail (PlayerData.SharedObject ().GetUserEmail ());

		// The header shows the registered name and sign-in is disabled, matching the non-guest
		// state that Start sets.
		userNameText.text = PlayerData.SharedObject ().GetUserName ();

		signInButton.interactable = false;
		warningText.SetActive (false);

	}


	//! This method handles the unsuccessfull call of register user from the server.
	void NMA2_WebServices_onRegisterUserFailed (string error)
	{
		// Every failure shows the same message; the error text passed in is not displayed.
		LoadingPanel.SetActive (false);
		warningText.SetActive (true);


		warningText.GetComponent<Text> ().text = "Connection Error!";
	}



	//! This method handles the successfull call of update user service.
	void NMA2_WebServices_onUpdateUserComplete (string responce)
	{
		// What matters is that the key now exists: Start only checks HasKey, so the stored 0 still
		// stops later update calls.
		PlayerPrefs.SetInt ("onesiglenupdated", 0);
	}

	//! This method handles the unsuccessfull call of update user service.
	void NMA2_WebServices_onUpdateUserFailed (string error)
	{
	}



	//! This method shows an incentive video to get the low coin reward
	public void ShowLowCoinAd(){
		// The coins variant leaves the panels as they are; only the gems variant below also closes
		// the not-enough-gems panel.
		AdsManager.AdRewardType incentiveType = AdsManager.AdRewardType.coins;
		AdsManager.Instance.ShowIncentiveVideo (incentiveType, lowCoinReward);
	}


	//! This method shows an incentive video to get the low gem reward
	public void ShowLowGemsAd(){
		AdsManager.AdRewardType incentiveType = AdsManager.AdRewardType.gems;
		AdsManager.Instance.ShowIncentiveVideo (incentiveType, lowGemReward);
		// Hidden right after the video is requested; the reward amount is passed to AdsManager in
		// the call above.
		NotEnoughGemsPanel.SetActive (false);
	}

}
