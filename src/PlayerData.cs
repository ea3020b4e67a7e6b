/*
 * Keeps one shared, lazily created player object that holds session state in public fields and
 * saves the player's profile, currencies, level progress and power-up counters in PlayerPrefs
 * keys. Each persisted value has a Set/Get pair around one fixed key. The getters supply a default
 * when the key is absent, such as "Guest", "1", 0 or -1. The Delete and Reset methods either write
 * those defaults back or remove keys so the defaults apply again. Only some setters call
 * PlayerPrefs.Save; the rest are flushed whenever a later Save runs. The FireEvent methods send
 * Unity Analytics custom events and echo them to the console.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon;

public class PlayerData
{
	/// <summary>
	/// Holds the single shared instance. It is null until SharedObject is first called, and because
	/// it is public, other code can replace or clear it.
	/// </summary>
	public static PlayerData playerData = null;

	public string OneSignelPlayerId = string.Empty;
	public string ChallangeRoomId = string.Empty;

	/// <summary>
	/// Kept only in memory. SetCurrentGameLevel and GetCurrentGameLevel work on the "currentLevel"
	/// key and never read or update this field.
	/// </summary>
	public string gameLevel;

	public bool IsPlayingwithFriend;
	public bool IsJustPlayed;

	/// <summary>
	/// These per-position counts are in-memory only. The stored per-position counts go through
	/// SetNumberOfPos and GetNumberOfPos.
	/// </summary>
	public int numberOfSecondPositions;
	public int numberOfThirdPositions;
	public int numberOfFourthPositions;

	public int numberOfCharactersOpened;

	public int currentCharacter;	// selected Character in character selection screen
	public int powerUpsId;	// selected power in power up selection screen

	public bool lastGameWon;
	// this bool value is use to manage camera transtion when Character change,
	// cameFromGame: true when player select character from game, false when play from character selection screen
	public bool cameFromGame;
	public bool firstTimer;

	// list of friends of player
	public List<FBFriendsData> FriendList;
	public bool dialogueSound;

	//Rate
	[Header("Rate")]
	public string googlePlayURL = "https://store.example/android/apps/racegame";
	/// <summary>
	/// RatePopUpScript.RateYesPressed opens googlePlayURL on Android, this one on iPhone, and
	/// otherURL on every other platform.
	/// </summary>
	public string appleAppStoreURL = "https://store.example/ios/apps/racegame";
	public string otherURL = "https://store.example/ios/apps/racegame";


	//MoreGames
	[Header("More Games")]
	public string googlePlayMoreGamesURL = "https://store.example/android/developer/gamestudio";
	public string appleAppStoreMoreGamesURL = "https://store.example/ios/developer/gamestudio";
	public string otherMoreGamesURL = "https://store.example/android/developer/gamestudio";
	public string supportEmail="support@gamestudio.example";

	public ArrayList SelectedFriendList=new ArrayList ();

	// constructor to initialise FriendList
	private PlayerData ()
	{
		// Creating the list here means GetFriendList returns an empty list rather than null until
		// the list is filled or the public field is reassigned.
		FriendList = new List<FBFriendsData> ();

	}

	// return sigle object of player
	public static PlayerData SharedObject ()
	{
		// The first call builds the instance and every later call returns that same object. The
		// constructor is private, so other classes have no other way to create one.
		if (playerData == null) {
			playerData = new PlayerData ();
		}
		return playerData;
	}

	public List<FBFriendsData> GetFriendList ()
	{
		// Returns the field's own list, not a copy, so a caller that adds or removes entries
		// changes the shared state.
		return FriendList;
	}

	public void SetUserName (string UserName)
	{
		PlayerPrefs.SetString ("username", UserName);
	}

	public string GetUserName ()
	{
		// Returns "Guest" when the key is missing. The key can go missing after DeleteAll, while
		// DeleteUserName writes "Guest" explicitly, so both paths read back the same name.
		return PlayerPrefs.GetString ("username", "Guest");           // we are using key instead of userName
	}

	public void SetUserId (string UserId)
	{
		PlayerPrefs.SetString ("userid", UserId);
	}

	public string GetUserId ()
	{
		return PlayerPrefs.GetString ("userid", string.Empty);
	}

	public void SetUserEmail (string UserEmail)
	{
		PlayerPrefs.SetString ("email", UserEmail);
	}

	public string GetUserEmail ()
	{
		return PlayerPrefs.GetString ("email", string.Empty);
	}

	public void SetCurrentCharacter (int id)
	{
		PlayerPrefs.SetInt ("CurrentCharacter", id);
	}

	public int GetCurrentCharacter ()
	{
		return PlayerPrefs.GetInt ("CurrentCharacter", 0);
	}

	public void SetCurrentGameLevel (string _gameLevel)
	{
		PlayerPrefs.SetString ("currentLevel", _gameLevel);
	}

	public string GetCurrentGameLevel ()
	{
		// The level is stored as a string, and "1" is the default when nothing has been saved yet.
		return PlayerPrefs.GetString ("currentLevel", "1");
	}

	// for Adaptive loading of maps, increments with every single race in last map, and resets when there is a promotion to next map
	public void SetNumberOfRaces (int numberofRaces)
	{
		// Saves right away, unlike the profile and currency setters above.
		PlayerPrefs.SetInt ("racecount_currentLevel", numberofRaces);
		PlayerPrefs.Save ();
	}

	public int GetNumberOfRaces ()
	{
		return PlayerPrefs.GetInt ("racecount_currentLevel", 0);
	}

	// Wins, increments with every single win in an entire level
	public void SetNumberOfWins (int NumberOfWins)
	{
		PlayerPrefs.SetInt ("wins_currentLevel", NumberOfWins);
		PlayerPrefs.Save ();
	}

	public int GetNumberOfWins ()
	{
		return PlayerPrefs.GetInt ("wins_currentLevel", 0);
	}


	public void SetNumberOfPos (int pos, int positionCount)
	{
		// The key is built from the position number. For example, pos 3 gives
		// "pos_3_currentLevel".
		PlayerPrefs.SetInt ("pos_" + pos + "_currentLevel", positionCount);
		PlayerPrefs.Save ();
	}

	public int GetNumberOfPos (int pos)
	{
		// No default is passed, so an unsaved position reads back as PlayerPrefs' own 0.
		return PlayerPrefs.GetInt ("pos_" + pos + "_currentLevel");
	}


	public void SetNumberOfCoins (int coins)
	{
		PlayerPrefs.SetInt ("coins", coins);

		// Writing first and then reading back clamps negative balances. SetNumberOfCoins(-20)
		// stores -20, reads -20, and overwrites it with 0. No Save is called here.
		if (PlayerPrefs.GetInt ("coins") < 0) {
			PlayerPrefs.SetInt ("coins", 0);
		}
	}

	public int GetNumberOfCoins ()
	{
		return PlayerPrefs.GetInt ("coins", 0);
	}

	// ##################################################################################################################################
	//PowerUp Tracking:

	// Rocket
	public void SetRocketCollectCount ()
	{
		// Each call adds one to the stored count, starting from 0 when the key is absent, so the
		// first call stores 1. The caller passes no value, and every other Collect and Use setter
		// below repeats this read-increment-write pattern on its own key.
		int result = PlayerPrefs.GetInt ("rocketCollectCount", 0);
		PlayerPrefs.SetInt ("rocketCollectCount", ++result);
	}

	public int GetRocketCollectCount ()
	{
		return PlayerPrefs.GetInt ("rocketCollectCount", 0);
	}

	//Shield
	public void SetShieldCollectCount ()
	{
		int result = PlayerPrefs.GetInt ("shieldCollectCount", 0);
		PlayerPrefs.SetInt ("shieldCollectCount", ++result);
	}

	public int GetShieldCollectCount ()
	{
		return PlayerPrefs.GetInt ("shieldCollectCount", 0);
	}

	//Boost
	public void SetBoostCollectCount ()
	{
		int result = PlayerPrefs.GetInt ("boostCollectCount", 0);
		PlayerPrefs.SetInt ("boostCollectCount", ++result);
	}

	public int GetBoostCollectCount ()
	{
		return PlayerPrefs.GetInt ("boostCollectCount", 0);
	}

	//Bubble
	public void SetBubbleCollectCount ()
	{
		int result = PlayerPrefs.GetInt ("bubbleCollectCount", 0);
		PlayerPrefs.SetInt ("bubbleCollectCount", ++result);
	}

	public int GetBubbleCollectCount ()
	{
		return PlayerPrefs.GetInt ("bubbleCollectCount", 0);
	}

	//Smoke
	public void SetSmokeCollectCount ()
	{
		int result = PlayerPrefs.GetInt ("smokeCollectCount", 0);
		PlayerPrefs.SetInt ("smokeCollectCount", ++result);
	}

	public int GetSmokeCollectCount ()
	{
		return PlayerPrefs.GetInt ("smokeCollectCount", 0);
	}

	//IceCubes

	public void SetIceCubeCollectCount ()
	{
		int result = PlayerPrefs.GetInt ("icecubeCollectCount", 0);
		PlayerPrefs.SetInt ("icecubeCollectCount", ++result);
	}

	public int GetIceCubeCollectCount ()
	{
		return PlayerPrefs.GetInt ("icecubeCollectCount", 0);
	}

	// Rocket
	public void SetRocketUseCount ()
	{
		// Use counts are stored under keys separate from the collect counts, so collecting and
		// using the same power-up are tracked independently.
		int result = PlayerPrefs.GetInt ("rocketUseCount", 0);
		PlayerPrefs.SetInt ("rocketUseCount", ++result);
	}

	public int GetRocketUseCount ()
	{
		return PlayerPrefs.GetInt ("rocketUseCount", 0);
	}

	//Shield
	public void SetShieldUseCount ()
	{
		int result = PlayerPrefs.GetInt ("shieldUseCount", 0);
		PlayerPrefs.SetInt ("shieldUseCount", ++result);
	}

	public int GetShieldUseCount ()
	{
		return PlayerPrefs.GetInt ("shieldUseCount", 0);
	}

	//Boost
	public void SetBoostUseCount ()
	{
		int result = PlayerPrefs.GetInt ("boostUseCount", 0);
		PlayerPrefs.SetInt ("boostUseCount", ++result);
	}

	public int GetBoostUseCount ()
	{
		return PlayerPrefs.GetInt ("boostUseCount", 0);
	}

	//Bubble
	public void SetBubbleUseCount ()
	{
		int result = PlayerPrefs.GetInt ("bubbleUseCount", 0);
		PlayerPrefs.SetInt ("bubbleUseCount", ++result);
	}

	public int GetBubbleUseCount ()
	{
		return PlayerPrefs.GetInt ("bubbleUseCount", 0);
	}

	//Smoke
	public void SetSmokeUseCount ()
	{
		int result = PlayerPrefs.GetInt ("smokeUseCount", 0);
		PlayerPrefs.SetInt ("smokeUseCount", ++result);
	}

	public int GetSmokeUseCount ()
	{
		return PlayerPrefs.GetInt ("smokeUseCount", 0);
	}

	//IceCubes

	public void SetIceCubeUseCount ()
	{
		int result = PlayerPrefs.GetInt ("icecubeUseCount", 0);
		PlayerPrefs.SetInt ("icecubeUseCount", ++result);
	}

	public int GetIceCubeUseCount ()
	{
		return PlayerPrefs.GetInt ("icecubeUseCount", 0);
	}

	public void SetPowerUpId (int powerUp)
	{
		PlayerPrefs.SetInt ("powerUp", powerUp);
	}

	public int GetPowerUpId ()
	{
		// -1 is the "no power-up selected" value. Both DeletePowerUpsId and ResetToDefault write
		// it back explicitly.
		return PlayerPrefs.GetInt ("powerUp", -1);
	}

	// ##################################################################################################################################

	public void SetNumberOfGems (int gems)
	{
		PlayerPrefs.SetInt ("gems", gems);

		// The same negative-to-zero clamp as coins, so SetNumberOfGems(-5) leaves 0.
		if (PlayerPrefs.GetInt ("gems") < 0) {
			PlayerPrefs.SetInt ("gems", 0);
		}
	}

	public int GetNumberOfGems ()
	{
		return PlayerPrefs.GetInt ("gems", 0);
	}

	public void SetNumberOfDollars (int dollar)
	{
		PlayerPrefs.SetInt ("dollar", dollar);
		// Dollars use the same clamp, but no Delete or Reset method in this class touches this
		// key.
		if (PlayerPrefs.GetInt ("dollar") < 0) {
			PlayerPrefs.SetInt ("dollar", 0);
		}
	}

	public int GetNumberOfDollars ()
	{
		return PlayerPrefs.GetInt ("dollar", 0);
	}

	public void SetUserMobileNumber (string UserMobileNumber)
	{
		PlayerPrefs.SetString ("userMobileNumber", UserMobileNumber);
	}

	public string GetUserMobileNumber ()
	{
		return PlayerPrefs.GetString ("userMobileNumber", string.Empty);
	}

	public void SetFacebookUserId (string facebookUserId)
	{
		PlayerPrefs.SetString ("facebookUserId", facebookUserId);
	}

	public string GetFacebookUserId ()
	{
		return PlayerPrefs.GetString ("facebookUserId", string.Empty);
	}

	public void SetFacebookUserName (string facebookUserName)
	{
		PlayerPrefs.SetString ("facebookUserName", facebookUserName);
	}

	public string GetFacebookUserName ()
	{
		return PlayerPrefs.GetString ("facebookUserName", string.Empty);
	}

	public void SetFacebookUserImageURL (string facebookUserImageURL)
	{
		PlayerPrefs.SetString ("facebookUserImageURL", facebookUserImageURL);
	}

	public string GetFacebookUserImageURL ()
	{
		return PlayerPrefs.GetString ("facebookUserImageURL", string.Empty);
	}

	public void SetFacebookUserEmail (string facebookUserEmail)
	{
		PlayerPrefs.SetString ("facebookUserEmail", facebookUserEmail);
	}

	public string GetFacebookUserEmail ()
	{
		return PlayerPrefs.GetString ("facebookUserEmail", string.Empty);
	}

	public void SetFacebookUserMobile (string facebookUserMobileNo)
	{
		PlayerPrefs.SetString ("facebookUserMobile", facebookUserMobileNo);
	}

	public string GetFacebookUserMobile ()
	{
		return PlayerPrefs.GetString ("facebookUserMobile", string.Empty);
	}
	
	public void SetUserImageURL (string URL)
	{
		PlayerPrefs.SetString ("userImageURL", URL);
	}

	/// <summary>
	/// Reads the "userImageURL" key that SetUserImageURL writes, with an empty string when unset.
	/// </summary>
	public string GetUserImageUR ()
	{
		return PlayerPrefs.GetString ("userImageURL", string.Empty);
	}

	public void ResetFacebookData ()
	{
		// Writes empty strings rather than deleting the keys, and the matching getters return an
		// empty string in either case.
		SetFacebookUserEmail (string.Empty);
		SetFacebookUserId (string.Empty);
		SetFacebookUserMobile (string.Empty);
		SetFacebookUserName (string.Empty);
		SetFacebookUserImageURL (string.Empty);
	}

	public void DeleteUserId ()
	{
		// Each Delete method below writes its getter's default value instead of removing the key.
		SetUserId (string.Empty);
	}

	public void DeleteUserName ()
	{
		SetUserName ("Guest");
	}

	public void DeleteEmail ()
	{
		SetUserEmail (string.Empty);
	}

	public void Deletegems ()
	{
		SetNumberOfGems (0);
	}

	public void DeleteCoins ()
	{
		SetNumberOfCoins (0);
	}

	public void DeleteWins ()
	{
		SetNumberOfWins (0);
	}

	public void DeleteCurrentLevel ()
	{
		SetCurrentGameLevel ("1");
	}

	public void DeleteCurrentCharacter ()
	{
		SetCurrentCharacter (0);
	}

	public void DeletePowerUpsId ()
	{
		SetPowerUpId (-1);
	}

	public void DeleteAll ()
	{
		// Removes nine keys so their getters fall back to defaults. The race count, per-position
		// counts, dollars, power-up counters, mobile number, image URL and the ResetFacebookData
		// keys are left in place.
		PlayerPrefs.DeleteKey ("userid");
		PlayerPrefs.DeleteKey ("username");
		PlayerPrefs.DeleteKey ("email");
		PlayerPrefs.DeleteKey ("gems");
		PlayerPrefs.DeleteKey ("coins");
		PlayerPrefs.DeleteKey ("wins_currentLevel");
		PlayerPrefs.DeleteKey ("CurrentCharacter");
		PlayerPrefs.DeleteKey ("currentLevel");
		PlayerPrefs.DeleteKey ("powerUp");
	}

	public void ResetToDefault ()
	{
		// These three keys are not read anywhere in this class.
		PlayerPrefs.SetInt ("music", 1);
		PlayerPrefs.SetInt ("sound", 1);
		PlayerPrefs.SetInt ("notification", 1);

		SetUserName ("Guest");
		SetUserId (string.Empty);
		SetUserEmail (string.Empty);

		// A reset grants 50 gems and 50 coins, whereas Deletegems and DeleteCoins set 0.
		SetNumberOfGems (50);
		SetNumberOfCoins (50);
		SetCurrentGameLevel ("1"); // "1"
		SetCurrentCharacter (0);
		SetPowerUpId (-1);
		// SetNumberOfRaces calls PlayerPrefs.Save, so every value written earlier in this method
		// is saved to storage at this step as well.
		SetNumberOfRaces (0);
		SetNumberOfWins (0);
	}

	//for unity analytics
	public void FireEvent_TutorialBuyCharacter (string name)
	{
		// Sends one custom event with a single "Character Name" parameter and also logs it for
		// debugging.
		UnityEngine.Analytics.Analytics.CustomEvent (
			"Tutorial Buy Character",
			new Dictionary<string, object>
			{
			{"Character Name",name}
			});
		Debug.Log ("Tutorial Buy Character : " + name);
	}

	//for unity analytics
	public void FireEvent_BuyCharacter (string name)
	{
		UnityEngine.Analytics.Analytics.CustomEvent (
			"Buy Character",
			new Dictionary<string, object>
			{
			{"Character Name",name}
			});
		Debug.Log ("Buy Character : " + name);
	}

	//for unity analytics
	public void FireEvent_BuyPowerUp1 (string name)
	{
		UnityEngine.Analytics.Analytics.CustomEvent (
			"Buy Powerup1",
			new Dictionary<string, object>
			{
			{"Boost Name",name}
			});
		Debug.Log ("Buy Powerup : " + name);
	}

	//for unity analytics
	public void FireEvent_RaceStart (string type)
	{
		UnityEngine.Analytics.Analytics.CustomEvent (
			"Race Start",
			new Dictionary<string, object>
			{
			{"Type",type}
			});

		Debug.Log ("RaceStart : " + type);
	}

	//for unity analytics
	public void FireEvent_RaceBotsstatus (int position)
	{
		// The position is converted to a string before it is sent as the event parameter.
		UnityEngine.Analytics.Analytics.CustomEvent (
			"Race Bots status",
			new Dictionary<string, object>
			{
			{"Position",position.ToString()}
			});

		Debug.Log ("Race Status : " + position);
	}

	public void SetNumberOfRacesForEasyMapSelection (int numberofRaces)
	{
		// This counter has its own key, separate from "racecount_currentLevel", and is saved
		// immediately.
		PlayerPrefs.SetInt ("racecounteasy", numberofRaces);
		PlayerPrefs.Save ();
	}

	public int GetNumberOfRacesForEasyMapSelection ()
	{
		// No default is passed, so an unsaved count reads as 0.
		return PlayerPrefs.GetInt ("racecounteasy");
	}
}
