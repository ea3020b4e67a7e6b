// The host's part: the Splash, MainMenu and LoadingScreenScene scenes and the menu's list rows, built in code
// as Unity's editor holds them (objects, panels active or not as a player first sees them, inspector values, blank sprites).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public static class MenuScenes
{
    /// <summary>
    /// The order of these names is the character index used across the menu: Pics, the standing
    /// figures, the selection cards, buttons and cost texts all follow it, and SelectCharacter
    /// receives that index. The count of four sizes each of those arrays, and every object name is
    /// one of these names plus a suffix such as "Card" or "Lock".
    /// </summary>
    static readonly string[] CharacterNames = { "Javed", "Sheikh", "Mohsin", "Fahad" };
    /// <summary>
    /// The index of each name is the argument that button passes to BuyPowerUp, and the count of
    /// six sizes PowerUpCostText.
    /// </summary>
    static readonly string[] PowerUpNames = { "Rocket", "Shield", "Booster", "Bubble", "Smoke", "Ice" };
    /// <summary>
    /// Each pack gives a shop button named after it plus "Button" and a product id: "SmallPack"
    /// becomes "gem.smallpack" through ProductPrefix and ToLowerInvariant.
    /// </summary>
    static readonly string[] GemPacks = { "VerySmallPack", "SmallPack", "LargePack", "VeryLargePack", "ExtraLargePack", "HugePack", "VeryHugePack", "MegaPack" };
    const string ProductPrefix = "gem.";

    /// <summary>
    /// Scenes are registered by name and built only when loaded, while the three row prefabs are
    /// built here once, before any scene loads. Their names match the Resources.Load calls in
    /// Leaderboard, Achievements and BuildMainMenu, so each of those loads finds a row built here.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Splash", BuildSplash);
        Engine.RegisterScene("MainMenu", BuildMainMenu);
        Engine.RegisterScene("LoadingScreenScene", BuildLoading);
        AchievementRow();
        FriendRow();
        // The returned entry is not needed here; the prefab root keeps the components.
        LeaderBoardRow(Build.Prefab("LeaderBoardEntry").transform);
    }

    /// <summary>
    /// Returns one sprite per character in CharacterNames order, each named character name plus
    /// kind, so index i of "Thumbnail", "Black" and "Colored" all belong to the same character.
    /// </summary>
    static Sprite[] Pics(string kind)
    {
        var pics = new Sprite[CharacterNames.Length];
        for (int i = 0; i < pics.Length; i++) pics[i] = Build.Pic(CharacterNames[i] + kind);
        return pics;
    }

    /// <summary>
    /// Panels start hidden by default, so MenuManager shows them when needed; only MainMenuPanel
    /// passes true.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool active = false)
    {
        var go = Build.Image(name, parent).gameObject;
        go.SetActive(active);
        return go;
    }

    static void MainCamera()
    {
        // Each scene builds its own camera, tagged "MainCamera" so that Camera.main can find it.
        Build.Obj("Main Camera").Tagged("MainCamera").AddComponent<Camera>();
    }

    static void BuildSplash()
    {
        MainCamera();
        // kept from the launch on (DontDestroyOnLoad): the tutorial, the menu and the races show its ads
        Build.Obj("AdsManager").AddComponent<AdsManager>();
        var splash = Build.Obj("Splash");
        Build.Image("SplashLogo", splash.transform);
        // SplashAnimationEnd looks up Splash on this same object in its Start, so both components
        // must stay on the "Splash" object.
        splash.AddComponent<Splash>();
        splash.AddComponent<SplashAnimationEnd>();
    }

    static void BuildLoading()
    {
        MainCamera();
        var loading = Build.UI("Loading");
        Build.Text("LoadingText", loading.transform, "Loading...");
        // LoadNextScene sits on the object that shows "Loading...", so this scene only displays
        // the text while it runs.
        loading.AddComponent<LoadNextScene>();
    }

    // one row of the leaderboard: the prefab's root or the player's own row in the panel
    static LeaderBoardEntry LeaderBoardRow(Transform root)
    {
        // The Image goes on the root itself and becomes backImage, so the prefab root and the
        // panel's PlayerRow both carry their background on the row object; the blank sprite is
        // only its starting sprite.
        var back = root.gameObject.AddComponent<Image>();
        back.sprite = Build.Blank;
        var row = root.gameObject.AddComponent<LeaderBoardEntry>();
        row.backImage = back;
        row.rankText = Build.Text("Rank", root);
        row.nameText = Build.Text("Name", root);
        row.scoreText = Build.Text("Score", root);
        row.playerImage = Build.Image("Picture", root);
        row.playerBack = Build.Pic("rowPlayerBack");
        row.originalBack = Build.Pic("rowBack");
        // Same order as MenuManager's thumbnails, so a character index picks the same picture in
        // both.
        row.pictures = Pics("Thumbnail");
        return row;
    }

    static void AchievementRow()
    {
        var root = Build.Prefab("AchievementEntry").transform;
        var entry = root.gameObject.AddComponent<AchievementEntry>();
        // a persistent call on the row itself, so each instance's button claims its own row
        entry.claimButton = Build.Button("AchievementClaimButton", root);
        entry.claimButton.onClick.AddListener(entry.ClaimReward);
        entry.achivementName = Build.Text("AchievementName", root);
        entry.numberOfGems = Build.Text("NumberOfGems", root);
        // FillArea is a child of the slider object, while the percentage text is a sibling of it
        // under the row.
        var slider = Build.UI("AchievedSlider", root);
        entry.achievedSlider = slider.AddComponent<Slider>();
        entry.FillArea = Build.Image("FillArea", slider.transform);
        entry.achievedPercentageText = Build.Text("AchievedPercentage", root);
    }

    // one row of the friends panel: a tap on the row (its button) picks the friend
    static void FriendRow()
    {
        // The root is both the entry and its Button, so the whole row is the tap area.
        var root = Build.Prefab("FBFriendEntry");
        var entry = root.AddComponent<FBFriendEntry>();
        var button = root.AddComponent<Button>();
        // The row's own Image is the button's graphic, since the root has no other Image.
        button.image = root.AddComponent<Image>();
        // A tap calls SelectFriend on this row's entry, which adds the friend's id to
        // PlayerData.SelectedFriendList or removes it.
        button.onClick.AddListener(entry.SelectFriend);
        entry.nameText = Build.Text("FriendName", root.transform);
        entry.selectedMark = Build.Image("FriendSelectedMark", root.transform).gameObject;
    }

    /// <summary>
    /// Builds a view with the ScrollRect, a content child and a scrollbar child, all named from
    /// name: "FriendList" gives "FriendListContent" and "FriendListbar". Callers use the content
    /// returned through the out parameter as the parent for rows.
    /// </summary>
    static ScrollRect Scroll(string name, Transform parent, out RectTransform content)
    {
        var view = Build.UI(name, parent);
        var scroll = view.AddComponent<ScrollRect>();
        content = (RectTransform)Build.UI(name + "Content", view.transform).transform;
        Build.UI(name + "bar", view.transform).AddComponent<Scrollbar>();
        return scroll;
    }

    /// <summary>
    /// Order matters here: the MenuManager and its Facebook manager exist before any button that
    /// targets them, and the menu's coin and gem texts are assigned before Achievements and Shop
    /// copy them.
    /// </summary>
    static void BuildMainMenu()
    {
        MainCamera();
        Background();
        var canvas = Build.UI("Canvas").transform;
        var mm = Build.Obj("MenuManager").AddComponent<MenuManager>();
        mm.switchOnImage = Build.Pic("switchOn");
        mm.switchOffImage = Build.Pic("switchOff");
        mm.charactersThumbnail = Pics("Thumbnail");
        mm.charactersBlack = Pics("Black");
        mm.charactersColored = Pics("Colored");

        var sound = Build.Obj("SoundManager");
        // Three AudioSources go on one object in this order, each with one clip, and all are on
        // the object before SoundManager is added.
        foreach (var clip in new[] { "ButtonClick", "MenuMusic", "Dialogue" })
        {
            var source = sound.AddComponent<AudioSource>();
            source.clip = Build.Clip(clip);
            // Only the menu music loops; the click and dialogue clips play once.
            source.loop = clip == "MenuMusic";
        }
        mm.soundmanager = sound.AddComponent<SoundManager>();
        // This must come before the LoginPanel, whose Facebook button targets mm.facebook.
        mm.facebook = Build.Obj("Fbmanager").AddComponent<Fbmanager>();
        // Not kept by the MenuManager; it only needs to be in the scene.
        Build.Obj("LocalNotificationManager").AddComponent<LocalNotificationManager>();

        // main menu
        var main = Panel("MainMenuPanel", canvas, true).transform;
        // This is the only panel built active, so it is what the player first sees.
        mm.mainMenu = main.gameObject;
        mm.NumberOfCoins = Build.Text("CoinsText", main);
        mm.NumberOfDiamonds = Build.Text("GemsText", main);
        // The user name text is a child of the sign-in button, so it shows on the button.
        mm.signInButton = Build.Button("SignInButton", main, mm, "ShowLoginPanel");
        mm.userNameText = Build.Text("UserNameText", mm.signInButton.transform);
        // Both play buttons carry AnimationForPlayerButton, while the other menu buttons are
        // plain.
        Build.Button("PlayButton", main, mm, "PlayGame").gameObject.AddComponent<AnimationForPlayerButton>();
        Build.Button("MultiplayerButton", main, mm, "SelectCategory").gameObject.AddComponent<AnimationForPlayerButton>();
        Build.Button("CharactersButton", main, mm, "OpenPlayerSelectionScreen");
        mm.characterThumbnail = Build.Image("CharacterThumbnail", main);
        Build.Button("SettingsButton", main, mm, "Settings");
        Build.Button("AchievementsButton", main, mm, "OpenAchievement");
        Build.Button("ShopButton", main, mm, "OpenShop");
        Build.Button("LeaderboardButton", main, mm, "ShowLeaderBoard");
        Build.Button("RateUsButton", main, mm, "RateUs");
        Build.Button("MoreGamesButton", main, mm, "MoreGames");
        Build.Button("FreeCoinsButton", main, mm, "ShowLowCoinAd");
        Build.Button("FreeGemsButton", main, mm, "ShowLowGemsAd");

        // the characters standing on the main menu
        var standing = Build.UI("Characters", canvas);
        // karacters is the parent of every standing figure, so hiding it hides them all at once.
        mm.karacters = standing;
        mm.charactersMainMenu = new GameObject[CharacterNames.Length];
        for (int i = 0; i < CharacterNames.Length; i++)
            mm.charactersMainMenu[i] = Build.Image(CharacterNames[i] + "Standing", standing.transform).gameObject;

        // category: quick race, online, with friends
        var category = Panel("CategoryPanel", canvas).transform;
        mm.categoryPanel = category.gameObject;
        Build.Button("QuickRaceButton", category, mm, "QuickRace");
        Build.Button("PlayOnlineButton", category, mm, "PlayGameMultiplayer");
        Build.Button("PlayWithFriendsButton", category, mm, "PlayGameMultiplayerWithFriends");
        Build.Button("CategoryBackButton", category, mm, "GoBack");

        // character selection
        var selection = Panel("PlayerSelectionPanel", canvas).transform;
        mm.playerSelectionMenu = selection.gameObject;
        mm.characters = new GameObject[CharacterNames.Length];
        mm.charactersButtons = new Button[CharacterNames.Length];
        mm.characterCostText = new Text[CharacterNames.Length];
        for (int i = 0; i < CharacterNames.Length; i++)
        {
            // For character i, the lock image sits inside the card and the cost text sits inside
            // the lock, while the button is a sibling of the card under the panel.
            var card = Build.Image(CharacterNames[i] + "Card", selection).transform;
            var locked = Build.Image(CharacterNames[i] + "Lock", card);
            mm.characterCostText[i] = Build.Text(CharacterNames[i] + "Cost", locked.transform);
            mm.characters[i] = card.gameObject;
            // The button passes its index: the third button calls SelectCharacter(2).
            mm.charactersButtons[i] = Build.Button(CharacterNames[i] + "Button", selection, mm, "SelectCharacter", i);
        }
        Build.Button("NextButton", selection, mm, "NextCharacter");
        Build.Button("PreviousButton", selection, mm, "PreviousCharacter");
        // Race and Buy are kept as GameObjects so the menu can show one or the other.
        mm.RaceButton = Build.Button("RaceButton", selection, mm, "PowerUpPanel").gameObject;
        mm.BuyButton = Build.Button("BuyButton", selection, mm, "BuyCharacter").gameObject;
        Build.Button("SelectionBackButton", selection, mm, "GoBack");

        // power-ups before a race, with the six-second count
        var powerUps = Panel("PowerUpsPanel", canvas).transform;
        mm.powerUps = powerUps.gameObject;
        mm.PowerUpCostText = new Text[PowerUpNames.Length];
        for (int i = 0; i < PowerUpNames.Length; i++)
        {
            // Power-up i's button calls BuyPowerUp(i), and its cost text is the button's child.
            var b = Build.Button(PowerUpNames[i] + "Button", powerUps, mm, "BuyPowerUp", i);
            mm.PowerUpCostText[i] = Build.Text(PowerUpNames[i] + "Cost", b.transform);
        }
        // The countdown text starts at "6" and the counter holds the MenuManager.
        var count = Build.UI("CountDown", powerUps).AddComponent<CountDownForPowerUp>();
        count._manager = mm;
        count.CounterText = Build.Text("CountDownText", count.transform, "6");
        // Skipping goes straight to LetsRace.
        Build.Button("SkipPowerUpButton", powerUps, mm, "LetsRace");
        Build.Button("PowerUpsBackButton", powerUps, mm, "GoBack");

        // The object is built active with its components, then hidden until MenuManager uses its
        // animator.
        var gemDeduct = Build.UI("GemDeduct", canvas);
        mm.gemDeductAnimator = gemDeduct.AddComponent<Animator>();
        gemDeduct.AddComponent<DisableAfterNimation>();
        gemDeduct.SetActive(false);

        // not enough gems (its third child is the ad button) and buy confirmation
        var notEnough = Panel("NotEnoughGemsPanel", canvas).transform;
        // Child order follows creation order: the text, the close button, then the ad button.
        // Adding a child before WatchAdForGemsButton would move it from third place.
        mm.NotEnoughGemsPanel = notEnough.gameObject;
        Build.Text("NotEnoughGemsText", notEnough, "Not enough gems");
        Build.Button("NotEnoughGemsCloseButton", notEnough, mm, "CancelBuying");
        Build.Button("WatchAdForGemsButton", notEnough, mm, "ShowLowGemsAd");
        var confirm = Panel("ConfirmationPanel", canvas).transform;
        mm.ConfirmationPanel = confirm.gameObject;
        // The price in this text is fixed; it is not read from any cost.
        Build.Text("ConfirmationText", confirm, "Buy this character for 500 gems?");
        Build.Button("ConfirmBuyButton", confirm, mm, "BuyCharacterConfirm");
        Build.Button("CancelBuyButton", confirm, mm, "CancelBuying");

        // settings
        var settings = Panel("SettingsPanel", canvas).transform;
        mm.settingMenu = settings.gameObject;
        // The menu keeps these four buttons so it can change their look; the switchOn and
        // switchOff sprites are set above.
        mm.musicButton = Build.Button("MusicButton", settings, mm, "SwitchMusicOnOff");
        mm.soundButton = Build.Button("SoundButton", settings, mm, "SwitchSoundOnOff");
        mm.notification = Build.Button("NotificationButton", settings, mm, "SwitchNotificationOnOff");
        mm.logOutButton = Build.Button("LogOutButton", settings, mm, "LogOut");
        Build.Button("SettingsBackButton", settings, mm, "GoBack");

        // sign up
        var login = Panel("LoginPanel", canvas).transform;
        mm.loginPanel = login.gameObject;
        mm.userNameFieldText = Build.Text("UserNameField", login);
        mm.emailFieldText = Build.Text("EmailField", login);
        // Inactive returns the object, which is kept hidden until a warning is needed.
        mm.warningText = Build.Text("WarningText", login).gameObject.Inactive();
        Build.Button("SignUpButton", login, mm, "SignUpAndGoBack");
        // This button targets the Facebook manager itself rather than the MenuManager.
        Build.Button("FacebookLoginButton", login, mm.facebook, "LoginWithFB");
        mm.playAsGuestButton = Build.Button("PlayAsGuestButton", login, mm, "PlayMultiplayerASGuest");
        // The guest button exists from the start but stays hidden.
        mm.playAsGuestButton.gameObject.SetActive(false);
        Build.Button("LoginBackButton", login, mm, "GoBack");
        mm.LoadingPanel = Panel("LoadingPanel", canvas);
        Build.Text("LoadingPanelText", mm.LoadingPanel.transform, "Loading...");

        mm.FriendListPanel = Panel("FriendListPanel", canvas);
        Build.Text("FriendListTitle", mm.FriendListPanel.transform, "Friends");
        // FriendListManager sits on the panel, and its rows go into the scroll content.
        var friends = mm.FriendListPanel.AddComponent<FriendListManager>();
        Scroll("FriendList", mm.FriendListPanel.transform, out var friendRows);
        friends.ScrollContent = friendRows.gameObject;
        // This is the FBFriendEntry prefab that FriendRow built in Register.
        friends.scrollItem = (GameObject)Resources.Load("FBFriendEntry");
        // Play targets FriendListManager, not MenuManager.
        Build.Button("FriendsPlayButton", mm.FriendListPanel.transform, friends, "PlayWithFriends");
        Build.Button("FriendListBackButton", mm.FriendListPanel.transform, mm, "GoBack");

        var quit = Panel("QuitPanel", canvas).transform;
        mm.QuitPanel = quit.gameObject;
        Build.Text("QuitText", quit, "Do you want to quit?");
        Build.Button("QuitYesButton", quit, mm, "QuitGame");
        Build.Button("QuitNoButton", quit, mm, "GoBack");

        // These three run after the coin and gem texts are set, since they pass those texts on.
        Leaderboard(canvas, mm);
        Achievements(canvas, mm);
        Shop(canvas, mm);

        mm.coinAnim = Animation("CoinAnimation", canvas);
        mm.gemAnim = Animation("GemAnimation", canvas);

        // the reward popup of ads
        var reward = Build.UI("RewardPopup", canvas);
        var popup = reward.AddComponent<RewardPopup>();
        // The claim panel starts hidden inside the popup, which stays active.
        var claim = Panel("RewardClaimPanel", reward.transform).transform;
        popup.claimPanel = claim.gameObject;
        popup.imageCoin = Build.Image("RewardCoinImage", claim);
        popup.imageGem = Build.Image("RewardGemImage", claim);
        popup.quantityText = Build.Text("RewardQuantityText", claim);
        // Claiming targets the popup's own ClaimReward.
        Build.Button("RewardClaimButton", claim, popup, "ClaimReward");
        Build.UI("RewardShine", claim).AddComponent<ClaimingAnimation>();

        // rate popup
        var rate = Build.Image("RatePopUp", canvas).gameObject.AddComponent<RatePopUpScript>();
        // The RatePopUp image stays active and only its inner panel is hidden.
        rate.ratePopup = Panel("RatePanel", rate.transform);
        Build.Text("RateText", rate.ratePopup.transform, "Enjoying the game? Rate us!");
        Build.Button("RateYesButton", rate.ratePopup.transform, rate, "RateYesPressed");
        Build.Button("RateNoButton", rate.ratePopup.transform, rate, "RateNoPressed");
    }

    // a gem or coin animation, switched off by its last frame's event
    static GameObject Animation(string name, Transform parent)
    {
        // Built active so its components are added, then hidden. Each time it is shown,
        // AnimationEnd's OnEnable starts a one-second timer that calls Disable, so shown at time t
        // it hides itself at t+1.
        var go = Build.Image(name, parent).gameObject;
        go.AddComponent<Animator>();
        go.AddComponent<DisableAfterNimation>();
        go.AddComponent<AnimationEnd>();
        go.SetActive(false);
        return go;
    }

    static void Leaderboard(Transform canvas, MenuManager mm)
    {
        var panel = Panel("LeaderboardPanel", canvas).transform;
        mm.leaderBoardPanel = panel.gameObject;
        var lb = panel.gameObject.AddComponent<GetLeaderboardWebService>();
        lb.title = Build.Text("LeaderboardTitle", panel, "High Scores");
        // The Heroic selection image starts visible and Legendary's starts hidden.
        lb.Heroic = Build.Button("Heroic", panel).gameObject;
        lb.HeroicSelected = Build.Image("HeroicSelected", panel).gameObject;
        lb.Legendary = Build.Button("Legendary", panel).gameObject;
        lb.LegendarySelected = Build.Image("LegendarySelected", panel).gameObject.Inactive();
        lb.tabButtonHighlight = new GameObject[2];
        // Each tab passes its index to SwitchList, and the index matches tabButtonHighlight: tab
        // 0's highlight starts visible and tab 1's hidden.
        Build.Button("HighScoresTab", panel, lb, "SwitchList", 0);
        lb.tabButtonHighlight[0] = Build.Image("HighScoresTabHighlight", panel).gameObject;
        Build.Button("TimePlayedTab", panel, lb, "SwitchList", 1);
        lb.tabButtonHighlight[1] = Build.Image("TimePlayedTabHighlight", panel).gameObject.Inactive();
        // The out parameter fills contentRect directly, and its object becomes ScrollContent.
        lb.scrollview = Scroll("LeaderboardScroll", panel, out lb.contentRect);
        lb.ScrollContent = lb.contentRect.gameObject;
        lb.scrollItem = (GameObject)Resources.Load("LeaderBoardEntry");
        // The player's own row is built by the same method as the prefab, and userEntry and
        // playerScore hold the same entry.
        lb.userEntry = LeaderBoardRow(Build.UI("PlayerRow", panel).transform);
        lb.playerScore = lb.userEntry;
        lb.loadingScreen = Panel("LeaderboardLoading", panel);
        lb.errorPanel = Panel("LeaderboardError", panel);
        Build.Text("LeaderboardErrorText", lb.errorPanel.transform, "Could not load the leaderboard");
        // This button closes its panel with a lambda instead of a named method.
        Build.Button("LeaderboardErrorOkButton", lb.errorPanel.transform, () => lb.errorPanel.SetActive(false));
        lb.fBGamePlayPanel = Panel("FBGamePlayPanel", panel);
        Build.Button("LeaderboardBackButton", panel, mm, "GoBack");
    }

    static void Achievements(Transform canvas, MenuManager mm)
    {
        var panel = Panel("AchievementPanel", canvas).transform;
        mm.AchievementPanel = panel.gameObject;
        // The manager is a separate object outside the canvas, starting with an empty list and its
        // AchievementDetails on the same object.
        var am = Build.Obj("AchievementManager").AddComponent<AchievementManager>();
        am.achievements = new List<Achievements.Achievement>();
        am.gameObject.AddComponent<AchievementDetails>();
        am.scrollview = Scroll("AchievementScroll", panel, out am.contentRect);
        am.ScrollContent = am.contentRect.gameObject;
        am.scrollItem = (GameObject)Resources.Load("AchievementEntry");
        am.GemText = mm.NumberOfDiamonds; // the menu's gem count, updated by a claim
        am.achievementPopUp = Panel("AchievementPopUp", panel);
        am.rewardText = Build.Text("AchievementRewardText", am.achievementPopUp.transform);
        Build.Button("AchievementsBackButton", panel, mm, "GoBack");
    }

    static void Shop(Transform canvas, MenuManager mm)
    {
        var panel = Panel("InAppPanel", canvas).transform;
        mm.InAppPanel = panel.gameObject;
        // The IAP component lives on the shop panel itself.
        var iap = panel.gameObject.AddComponent<IAP>();
        iap._Main = mm;
        // the shop opens over the main menu: a purchase updates its counts
        iap.DiamondsText = mm.NumberOfDiamonds;
        iap.DollarsText = mm.NumberOfCoins;
        iap.inAppProducts = new IAP.StoreItem[GemPacks.Length];
        for (int i = 0; i < GemPacks.Length; i++)
        {
            // For example, "HugePack" gets "gem.hugepack".
            iap.inAppProducts[i].productID = ProductPrefix + GemPacks[i].ToLowerInvariant();
            iap.inAppProducts[i].type = ProductType.Consumable;
            // The product id string is the argument the button passes to BuyInAppBundle.
            Build.Button(GemPacks[i] + "Button", panel, iap, "BuyInAppBundle", iap.inAppProducts[i].productID);
        }
        Build.Button("RestoreButton", panel, iap, "RestorePurchases");
        Build.Button("ShopBackButton", panel, mm, "GoBack");
        var confirm = Panel("InAppConfirmationPanel", panel).transform;
        iap.InAppConfirmationPanel = confirm.gameObject;
        Build.Text("InAppConfirmationText", confirm, "Buy this pack?");
        // Confirming calls PurchaseItemButton; cancelling and closing the failed panel both call
        // CancelInAppBundle.
        Build.Button("PurchaseButton", confirm, iap, "PurchaseItemButton");
        Build.Button("CancelPurchaseButton", confirm, iap, "CancelInAppBundle");
        var failed = Panel("InAppFailedPanel", panel).transform;
        iap.InAppFailedPanel = failed.gameObject;
        Build.Text("InAppFailedText", failed, "Purchase failed");
        Build.Button("InAppFailedOkButton", failed, iap, "CancelInAppBundle");
        iap.loadingPanel = Panel("ShopLoading", panel);
        iap.coinAnim = mm.coinAnim;
        iap.gemAnim = mm.gemAnim;
    }

    // what plays behind the menu: scrolling city layers, the golden sheikh running across, boats, clouds
    static void Background()
    {
        var bg = Build.UI("Background");
        var anim = bg.AddComponent<BackGroundAnimation>();
        anim.firstLayer = Build.Image("BackgroundLayer1", bg.transform);
        anim.secondLayer = Build.Image("BackgroundLayer2", bg.transform);
        // The second layer starts 1280 units to the right of the first, so the two sit side by
        // side; movingSpeed is negative.
        anim.secondLayer.transform.localPosition = new Vector3(1280, 0, 0);
        anim.movingSpeed = -1f;

        // Start and end share a height of -200 and are 1600 units apart, at -800 and 800.
        var sheikh = Build.Image("GoldenSheikh", bg.transform).gameObject.AddComponent<MenuGoldenShiekh>();
        sheikh.startPoint = Build.UI("SheikhStart", bg.transform).transform;
        sheikh.startPoint.localPosition = new Vector3(-800, -200, 0);
        sheikh.EndPoint = Build.UI("SheikhEnd", bg.transform).transform;
        sheikh.EndPoint.localPosition = new Vector3(800, -200, 0);

        var sea = Build.Obj("Sea", null, 0, -3);
        // The sea gets Order 1 and each ship gets Order 2.
        Build.Sprite(sea).gameObject.AddComponent<LayerOrder>().Order = 1;
        var directions = new[] { ShipController.Directions.leftToRight, ShipController.Directions.rightToLeft, ShipController.Directions.leftToRight };
        // Ship i gets type (ShipType)i, a name from that type, a direction from directions and
        // speed 1+i: speeds 1, 2 and 3, going left to right, right to left, then left to right.
        for (int i = 0; i < 3; i++)
        {
            var ship = Build.Obj(((ShipController.ShipType)i).ToString(), sea.transform);
            Build.Sprite(ship);
            ship.AddComponent<LayerOrder>().Order = 2;
            var sc = ship.AddComponent<ShipController>();
            sc._type = (ShipController.ShipType)i;
            sc._CurrentDirection = directions[i];
            sc.Speed = 1 + i;
        }
        var clouds = Build.Obj("MenuClouds", null, 0, 4);
        Build.Sprite(clouds);
        // The clouds get a parallax speed of 0.2.
        clouds.AddComponent<parallaxing>().ParallaxingSpeed = 0.2f;
        var cube = Build.Obj("Cube", null, -3, 2);
        Build.Sprite(cube);
        // Sequences is given the cube's own transform.
        cube.AddComponent<Sequences>().cube = cube.transform;
        Build.Obj("LayoutGuide").AddComponent<TurnMeOff>();
    }
}

// The splash animation's end: calls Splash.StartLoad, as the animation event does in the game.
public class SplashAnimationEnd : MonoBehaviour
{
    /// <summary>
    /// Start runs on the first frame after the scene is built, so loading begins at once.
    /// </summary>
    void Start() { GetComponent<Splash>().StartLoad(); }
}

// The last frame's event of a one-second menu animation: DisableAfterNimation.Disable.
public class AnimationEnd : MonoBehaviour
{
    /// <summary>
    /// OnEnable runs on every activation, so each showing restarts the one-second timer. End needs
    /// DisableAfterNimation on the same object, and Animation() adds both.
    /// </summary>
    void OnEnable() { Invoke("End", 1f); }
    void End() { GetComponent<DisableAfterNimation>().Disable(); }
}
