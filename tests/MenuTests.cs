/*
 * Drives the menu through the example's commands from a launch and checks the resulting scene,
 * PlayerPrefs keys, PlayerData values and which named objects are active. Each test inherits
 * Harness, so it begins with cleared PlayerPrefs and data and a seeded start, and Run returns only
 * the text printed during its own commands. Launch marks the tutorial as played by default, so the
 * game opens on MainMenu. Calling Host.Start again restarts the game with PlayerPrefs kept, which
 * several tests use to check what survives a restart. Tests run one at a time because the game's
 * statics are shared across them.
 */
using System;
using System.Linq;
using System.Reflection;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The menu's jobs, each driven through the example's commands from a launch.
public class MenuTests : Harness
{
    /// <summary>
    /// Reads the sprite name of the named object's Image; the switch buttons are checked this way,
    /// as switchOn or switchOff.
    /// </summary>
    static string Picture(string name) { return Named(name).GetComponent<Image>().sprite.name; }
    /// <summary>
    /// The achievement test treats the returned order as the list's order, so element 0 is expected
    /// to be the top row.
    /// </summary>
    static AchievementEntry[] Rows() { return UnityEngine.Object.FindObjectsOfType<AchievementEntry>(); }

    // LocalNotificationManager schedules once an app run (a static flag): a new run starts without it
    static void NewAppRun()
    {
        // The flag is static, hence the null target; clearing it lets the next start schedule
        // again within the same test process.
        typeof(LocalNotificationManager).GetField("isScheduled", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    [Fact]
    public void FirstLaunchResetsDataAndPlaysTutorialLaterOnesOpenMenu()
    {
        // With later false no keys are preset, so the game sees a first launch and is expected to
        // reset the data to 50 coins, 50 gems, all three switches on and the name Guest, then open
        // the tutorial.
        Launch(later: false);
        Assert.Equal("tutorialScene", Engine.SceneName);
        Assert.Equal(new[] { 50, 50, 1, 1, 1 }, new[] { Data.GetNumberOfCoins(), Data.GetNumberOfGems(),
            PlayerPrefs.GetInt("music"), PlayerPrefs.GetInt("sound"), PlayerPrefs.GetInt("notification") });
        Assert.Equal("Guest", Data.GetUserName());
        // Marking the tutorial played and changing the gems before a restart checks that the
        // second launch keeps the data (70 gems stay) rather than resetting it, and sets FirstPlay
        // to 2.
        PlayerPrefs.SetInt("NMA_2_TutorialPlayed", 1);
        Data.SetNumberOfGems(70);
        Host.Start(1);
        Run("wait 1");
        Assert.Equal("MainMenu", Engine.SceneName);
        Assert.Equal(70, Data.GetNumberOfGems());
        Assert.Equal(2, PlayerPrefs.GetInt("FirstPlay"));
    }

    [Fact]
    public void MainMenuShowsThePlayerAndEscapeOpensQuit()
    {
        Launch();
        Assert.Equal("MainMenu", Engine.SceneName);
        // A guest's name field shows sign up rather than a name, and the default character is
        // shown both standing (Javed) and as the thumbnail.
        Assert.Equal(new[] { "50", "50", "sign up" }, new[] { TextOf("CoinsText"), TextOf("GemsText"), TextOf("UserNameText") });
        Assert.Equal("switchOn", Picture("MusicButton"));
        Assert.True(Active("JavedStanding"));
        Assert.False(Active("SheikhStanding"));
        Assert.Equal("JavedThumbnail", Picture("CharacterThumbnail"));
        // Escape toggles between the quit panel and the main menu: the first press opens QuitPanel
        // and the second closes it; after that, No returns to the menu and Yes asks the engine to
        // quit.
        Run("key Escape");
        Assert.True(Active("QuitPanel"));
        Assert.False(Active("MainMenuPanel"));
        Run("key Escape");
        Assert.False(Active("QuitPanel"));
        Assert.True(Active("MainMenuPanel"));
        Run("key Escape", "press QuitNoButton");
        Assert.True(Active("MainMenuPanel"));
        Run("key Escape", "press QuitYesButton");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void OnlineAsGuestOffersPlayAsGuestAndQuickRaceIsOffline()
    {
        Launch();
        // As a guest, Play Online offers Play As Guest, which opens the power-up panel in
        // multiplayer mode; going back and choosing Quick Race switches to single player and
        // starts loading.
        Run("press MultiplayerButton", "press PlayOnlineButton");
        Assert.True(Active("PlayAsGuestButton"));
        Run("press PlayAsGuestButton");
        Assert.True(Active("PowerUpsPanel"));
        Assert.Equal(NMA2GameState.GameMode.k_Multiplayer, NMA2GameState.GetInstance().currentGameMode);
        Run("press PowerUpsBackButton", "press QuickRaceButton", "wait 0.1");
        Assert.Equal(NMA2GameState.GameMode.k_SinglePlayer, NMA2GameState.GetInstance().currentGameMode);
        Assert.Equal("LoadingScreenScene", Engine.SceneName);
    }

    [Fact]
    public void SettingsSwitchesAreKeptAndLogOutMakesAGuest()
    {
        Launch();
        // The name and email are set directly so that log out has something to clear; afterwards
        // the name is Guest and the email is empty.
        Data.SetUserName("Ali");
        Data.SetUserEmail("ali@example.com");
        // Each switch press turns its PlayerPrefs setting from 1 to 0, and turning music off also
        // mutes the SoundManager's music source.
        Run("press SettingsButton", "press MusicButton", "press SoundButton", "press NotificationButton");
        Assert.Equal(new[] { 0, 0, 0 }, new[] { PlayerPrefs.GetInt("music"), PlayerPrefs.GetInt("sound"), PlayerPrefs.GetInt("notification") });
        Assert.Equal("switchOff", Picture("NotificationButton"));
        Assert.True(Find<SoundManager>().audioSourceForMusic.mute);
        Run("press LogOutButton", "press SettingsBackButton");
        Assert.Equal("Guest", Data.GetUserName());
        Assert.Equal("", Data.GetUserEmail());
        Assert.Equal("sign up", TextOf("UserNameText"));
        Assert.True(Active("MainMenuPanel"));
    }

    [Fact]
    public void SwitchesStayOffOnTheNextStart()
    {
        Launch();
        // Only music is turned off before the restart, so the test can tell a kept setting (music
        // off) from a default one (sound still on).
        Run("press SettingsButton", "press MusicButton");
        Host.Start(1);
        Run("wait 1");
        Assert.Equal("switchOff", Picture("MusicButton"));
        Assert.Equal("switchOn", Picture("SoundButton"));
        Assert.True(Find<SoundManager>().audioSourceForMusic.mute);
    }

    [Fact]
    public void CharactersBrowseAndBuyWithEnoughGemsOnly()
    {
        Launch();
        // From Javed, Next shows Sheikh; Previous goes back to Javed and then to Fahad, so
        // browsing back from the first character reaches the last.
        Run("press CharactersButton", "press NextButton");
        Assert.True(Active("SheikhCard"));
        Assert.False(Active("JavedCard"));
        Run("press PreviousButton", "press PreviousButton");
        Assert.True(Active("FahadCard"));
        // With the starting 50 gems Sheikh can't be bought: the not-enough-gems panel opens
        // instead of the confirmation.
        Run("press SheikhButton", "press BuyButton");
        Assert.True(Active("NotEnoughGemsPanel"));
        Assert.False(Active("ConfirmationPanel"));
        Run("press NotEnoughGemsCloseButton");
        // With 600 gems the purchase costs 500, leaving 100, and sets UnlockCharacter1, Sheikh
        // being character 1; the checks come after a 1.5 second wait.
        Data.SetNumberOfGems(600);
        Run("press BuyButton", "press ConfirmBuyButton", "wait 1.5");
        Assert.Equal(100, Data.GetNumberOfGems());
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockCharacter1"));
        Assert.True(Active("RaceButton"));
        Assert.False(Active("SheikhLock"));
        // Choosing another character and then Sheikh again makes Sheikh (1) current, and going
        // back shows him standing on the menu.
        Run("press JavedButton", "press SheikhButton");
        Assert.Equal(1, Data.GetCurrentCharacter());
        Run("press SelectionBackButton");
        Assert.True(Active("SheikhStanding"));
    }

    [Fact]
    public void PowerUpBoughtBeforeTheRaceTakesGemsAndLoadsIt()
    {
        Launch();
        Run("press PlayButton");
        Assert.True(Active("PowerUpsPanel"));
        // Buying the rocket spends 20 of the 50 gems (30 left), stores power-up id 0, prints the
        // purchase and starts loading; after 0.6 more seconds the Gameplay scene is expected.
        var output = Run("press RocketButton", "wait 1.3");
        Assert.Contains("Buy Powerup : Rocket", output);
        Assert.Equal(30, Data.GetNumberOfGems());
        Assert.Equal(0, Data.GetPowerUpId());
        Assert.Equal("LoadingScreenScene", Engine.SceneName);
        Run("wait 0.6");
        Assert.Equal("Gameplay", Engine.SceneName);
    }

    [Fact]
    public void PowerUpCountRunsOutAndTheRaceLoadsWithout()
    {
        Launch();
        // With 10 gems the ice power-up can't be bought; the panel counts down (3 after 2.5
        // seconds) and then loads the race anyway, leaving the gems at 10 and the power-up id at
        // -1.
        Data.SetNumberOfGems(10);
        Run("press PlayButton", "press IceButton");
        Assert.True(Active("NotEnoughGemsPanel"));
        Run("wait 2.5");
        Assert.Equal("3", TextOf("CountDownText"));
        Run("wait 3.6");
        Assert.Equal("LoadingScreenScene", Engine.SceneName);
        Assert.Equal(10, Data.GetNumberOfGems());
        Assert.Equal(-1, Data.GetPowerUpId());
    }

    [Fact]
    public void AdRewardsAreClaimedThroughThePopup()
    {
        Launch();
        // Free coins shows a rewarded video, then a claim popup with +10 coins; claiming adds them
        // (50 to 60), updates the coin text and closes the popup.
        var output = Run("press FreeCoinsButton");
        Assert.Contains("Ad shown: rewardedVideo", output);
        Assert.True(Active("RewardCoinImage"));
        Assert.Equal("+10", TextOf("RewardQuantityText"));
        Run("press RewardClaimButton");
        Assert.Equal(60, Data.GetNumberOfCoins());
        Assert.Equal("60", TextOf("CoinsText"));
        Assert.False(Active("RewardClaimPanel"));
        Assert.True(Active("GemAnimation"));
        // The gem reward is claimed the same way and also adds 10, so the gem text goes from 50 to
        // 60.
        Run("press FreeGemsButton", "press RewardClaimButton");
        Assert.Equal("60", TextOf("GemsText"));
    }

    [Fact]
    public void AchievementsListReadyThenByProgressThenClaimedAndClaimingAddsGems()
    {
        Launch();
        // Setting counters directly makes one achievement ready (1 win) and two in progress; the
        // 39 rows are expected ready first, then by progress: 4 of 5 rockets (80%) ahead of 3 of 5
        // shields (60%).
        Data.SetNumberOfWins(1);
        PlayerPrefs.SetInt("rocketCollectCount", 4);
        PlayerPrefs.SetInt("shieldUseCount", 3);
        Run("press AchievementsButton");
        var rows = Rows();
        Assert.Equal(39, rows.Length);
        Assert.Equal(new[] { "Win 1 Races", "Collect 5 Rockets", "Use 5 Shields" }, rows.Take(3).Select(r => r.achivementName.text));
        Assert.True(rows[0].claimButton.gameObject.activeSelf);
        Assert.Equal("80%", rows[1].achievedPercentageText.text);
        // Claiming the top row adds its 10 gems (50 to 60) and sets Wins1 to 2, after which that
        // row is expected last, as claimed.
        Run("press AchievementClaimButton", "wait 1");
        Assert.Equal(60, Data.GetNumberOfGems());
        Assert.Equal(2, PlayerPrefs.GetInt("Wins1"));
        Run("wait 1", "press AchievementsBackButton");
        Assert.Equal("60", TextOf("GemsText"));
        // The content's anchorMax.y is recorded so that the reopened list can be checked for the
        // same scroll position.
        float top = Find<AchievementManager>().contentRect.anchorMax.y;
        Run("press AchievementsButton");
        Assert.Equal(top, Find<AchievementManager>().contentRect.anchorMax.y);
        Assert.False(Active("AchievementPopUp"));
        Assert.Equal("Collect 5 Rockets", Rows()[0].achivementName.text);
        Assert.Equal("Win 1 Races", Rows().Last().achivementName.text);
    }

    [Fact]
    public void ShopAsksThenTheStoreAnswersUnpaid()
    {
        Launch();
        // A pack press asks for confirmation; the purchase then fails (OnPurchaseFailed is
        // printed), so the failed panel shows, the loading indicator hides and the gems stay at
        // 50.
        Run("press ShopButton", "press SmallPackButton");
        Assert.True(Active("InAppConfirmationPanel"));
        var output = Run("press PurchaseButton");
        Assert.Contains("OnPurchaseFailed", output);
        Assert.True(Active("InAppFailedPanel"));
        Assert.False(Active("ShopLoading"));
        Assert.Equal(50, Data.GetNumberOfGems());
        // Cancelling a second pack closes the confirmation without a purchase, and Back closes the
        // shop panel.
        Run("press InAppFailedOkButton", "press HugePackButton", "press CancelPurchaseButton");
        Assert.False(Active("InAppFailedPanel"));
        Assert.False(Active("InAppConfirmationPanel"));
        Run("press ShopBackButton");
        Assert.False(Active("InAppPanel"));
    }

    [Fact]
    public void FacebookLoginFromPlayWithFriendsKeepsProfileAndOpensFriends()
    {
        Launch();
        // Play With Friends logs in through Facebook, stores the profile's name and email, prints
        // the user update query and opens the friend list.
        var output = Run("press MultiplayerButton", "press PlayWithFriendsButton");
        Assert.Equal("Test User", Data.GetFacebookUserName());
        Assert.Equal("test.user@example.com", Data.GetFacebookUserEmail());
        Assert.Contains("_UpdateUser JSON QUERY PARAMETERS", output);
        Assert.True(Active("FriendListPanel"));
        Run("press FriendListBackButton", "press CategoryBackButton", "press SettingsButton");
        // After a Facebook login, log out is expected to be pressable; it logs out of Facebook and
        // clears the stored Facebook name.
        Assert.True(Named("LogOutButton").GetComponent<Button>().interactable);
        Run("press LogOutButton");
        Assert.False(Facebook.Unity.FB.IsLoggedIn);
        Assert.Equal("", Data.GetFacebookUserName());
    }

    [Fact]
    public void RateAndMoreGamesOpenTheirLinks()
    {
        Launch();
        // Both buttons print the URL they open: the store page and the more-games page.
        var output = Run("press RateUsButton", "press MoreGamesButton");
        Assert.Contains("Opening URL: " + Data.googlePlayURL, output);
        Assert.Contains("Opening URL: " + Data.googlePlayMoreGamesURL, output);
        // The rate popup is expected to stay hidden on the first check and show on the second; No
        // closes it, Yes opens the store page and sets Rated to 1, after which further checks show
        // nothing.
        Run("tap RatePopUpScript.CheckAndShowPopup");
        Assert.False(Active("RatePanel"));
        Run("tap RatePopUpScript.CheckAndShowPopup");
        Assert.True(Active("RatePanel"));
        Run("press RateNoButton");
        Assert.False(Active("RatePanel"));
        Run("tap RatePopUpScript.CheckAndShowPopup", "tap RatePopUpScript.CheckAndShowPopup");
        Assert.Contains("Opening URL: " + Data.googlePlayURL, Run("press RateYesButton"));
        Assert.Equal(1, PlayerPrefs.GetInt("Rated"));
        Run("tap RatePopUpScript.CheckAndShowPopup", "tap RatePopUpScript.CheckAndShowPopup");
        Assert.False(Active("RatePanel"));
    }

    [Fact]
    public void LaterLaunchSchedulesThreeRemindersTowardNoon()
    {
        // With FirstPlay at 1 this counts as a later run, so the launch schedules reminders at 1,
        // 3 and 7 days plus the hours to the next noon: at 9:00 that is 3 hours, at 15:00 it is 12
        // - 15 + 24 = 21 hours.
        NewAppRun();
        PlayerPrefs.SetInt("FirstPlay", 1);
        int hour = DateTime.Now.Hour;
        Launch();
        var delays = NotificationManager.Scheduled.Select(n => n.Delay).ToArray();
        Assert.Equal(new[] { 1, 3, 7 }, delays.Select(d => d.Days));
        Assert.All(delays, d => Assert.Equal(hour <= 12 ? 12 - hour : 12 - hour + 24, d.Hours));
    }

    [Fact]
    public void NoRemindersWhenNotificationsAreOffOrOnFirstLaunch()
    {
        // A launch with FirstPlay unset schedules nothing, and neither does a restart with
        // notifications off; NewAppRun before each start ensures the empty list comes from these
        // conditions and not from the once-per-run flag.
        NewAppRun();
        Launch();
        Assert.Empty(NotificationManager.Scheduled);
        NewAppRun();
        PlayerPrefs.SetInt("notification", 0);
        Host.Start(1);
        Run("wait 1");
        Assert.Empty(NotificationManager.Scheduled);
    }
}
