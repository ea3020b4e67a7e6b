/*
 * Plays the tutorial and single-player races through Run commands and checks lights, movement,
 * power-ups, hazards, pickups, ranking, pause and the report sent to the service. Player and Bots
 * are told apart by tag and are read again from the live scene each time they are used. Most tests
 * call Race, which loads Gameplay with an optional bought power-up and waits six seconds. They
 * then place racers by setting transforms and step a few tenths of a second so collisions and
 * timers can act. The state checked lives on PlayerControl, Position and the Data store.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using PowerUps = PlayerControl.PowerUps;

// The tutorial and the single-player race through the example's commands, then the rules the race rests on.
public class RaceTests : Harness
{
    static PlayerControl Player { get { return Racers.First(r => r.tag == "Player"); } }
    static PlayerControl[] Bots { get { return Racers.Where(r => r.tag == "Bot").ToArray(); } }
    /// <summary>
    /// Returns the world x, the axis the race runs along.
    /// </summary>
    static float X(Component c) { return c.transform.position.x; }

    // the start light that is lit, or "" while the three are gray
    static string Light()
    {
        // The lights are checked red, yellow, green in that order; the first sprite not named Gray
        // is returned by its name, such as "Red".
        foreach (var light in new[] { "RedLight", "YellowLight", "GreenLight" })
        {
            string lit = Named(light).GetComponent<SpriteRenderer>().sprite.name;
            if (lit != "Gray") return lit;
        }
        return "";
    }

    // the race loaded with a bought power-up (-1: none), run until everyone is running
    string Race(int powerUp = -1)
    {
        Launch();
        Data.SetPowerUpId(powerUp);
        SceneManager.LoadScene("Gameplay");
        return Run("wait 6");
    }

    // the player put ten units ahead of the bots, on the ground
    static void Lead()
    {
        // Puts the player at the ground height 1.2, so traps dropped behind fall into the bots'
        // path.
        Player.transform.position = new Vector3(Bots.Max(b => X(b)) + 10, 1.2f, -1);
    }

    static GameObject Put(string prefab, float x, float y)
    {
        // Loads the named prefab from Resources and places it at the given x and y with z 0.
        return Object.Instantiate(Resources.Load(prefab) as GameObject, new Vector3(x, y, 0), Quaternion.identity);
    }

    [Fact]
    public void TutorialShowsTheLightsThenRunsJumpsDucksUsesAPowerUpAndLeaves()
    {
        string output = Launch(later: false);
        Assert.Equal("tutorialScene", Engine.SceneName);
        var lights = new List<string>();
        // Polls in steps of 0.1 seconds, at most 60 of them (six seconds), until the player starts
        // moving. A light is recorded only when it differs from the last one recorded, so each
        // colour appears once, in the order lit.
        for (int i = 0; i < 60 && Player.Speed == 0; i++)
        {
            output += Run("wait 0.1");
            if (Light() != "" && (lights.Count == 0 || lights.Last() != Light())) lights.Add(Light());
        }
        Assert.Equal(new[] { "Red", "Yellow", "Green" }, lights);
        output += Run("wait 1");
        Assert.True(X(Player) > 5);

        // Three up presses 0.1 seconds apart leave the counter at 2, because the third press is
        // refused while airborne: a double jump is the limit.
        output += Run("key UpArrow", "wait 0.1", "key UpArrow", "wait 0.1", "key UpArrow");
        Assert.Equal(2, Player.Jumpcounter);
        Assert.True(Player.transform.position.y > 2);
        output += Run("wait 1.5");
        Assert.True(Player.m_IsGrounded);

        // SetKey holds the key down, so the collider shrinks from 2.69 to 1.41 while it is held
        // and goes back to 2.69 after the key is pressed and released.
        Engine.SetKey(KeyCode.DownArrow, true);
        output += Run("wait 0.3");
        Assert.Equal(1.41f, Player.capsuleCollider.size.y);
        output += Run("key DownArrow");
        Assert.Equal(2.69f, Player.capsuleCollider.size.y);

        // Runs for up to five more seconds until x reaches 42; by then the tutorial has given the
        // player a rocket.
        for (int i = 0; i < 50 && X(Player) < 42; i++) output += Run("wait 0.1");
        Assert.Equal(PowerUps.Rocket, Player.currentPowerUp.PowerUpType);
        output += Run("press PowerUpButton");
        Assert.Equal(PowerUps.None, Player.currentPowerUp.PowerUpType);
        Assert.NotNull(Find<Rocket>());
        // the button's own listener (UsePowerUpTutorial) fires it first: a tutorial use is not counted
        Assert.Equal(0, Data.GetRocketUseCount());

        output += Run("press SkipButton", "wait 0.5");
        Assert.Equal("MainMenu", Engine.SceneName);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void RaceFromTheMenuWinsThePodiumSkipsToABoardRankedByTheCrossingOrderAndAnAdDoublesTheGems()
    {
        // Seeds an earlier race count, which the rating check at the end depends on.
        PlayerPrefs.SetInt("missionsPlayed", 1);
        Launch();
        Data.SetPowerUpId((int)PowerUps.Booster);
        string output = Run("tap MenuManager.PlayGame", "wait 8");
        Assert.Equal("Gameplay", Engine.SceneName);
        Assert.Equal(3, Bots.Length);
        Assert.Equal(PowerUps.Booster, Player.currentPowerUp.PowerUpType);

        // Twelve seconds in, Q fires the booster, raising speed from 12 to 16, and UpArrow jumps.
        output += Run("wait 4", "key Q", "key UpArrow");
        Assert.True(Player.IsPowerBoostOn);
        Assert.Equal(16, Player.Speed);
        Assert.True(Player.transform.position.y > 1.3f);

        // the player crosses first
        float finish = X(Object.FindObjectsOfType<ObjectInfo>().Single(o => o.type == ObjectInfo.ObjectType.FinishLine));
        // The player is put two units before the single finish line; one second later it has
        // crossed.
        Player.transform.position = new Vector3(finish - 2, 1.2f, -1);
        output += Run("wait 1");
        var me = Player.GetComponentInChildren<Position>();
        Assert.True(Player.hasFinished);
        Assert.Equal(1, me.position);
        // After crossing, the winner is moved to within two units of the first podium place.
        Assert.True(Vector3.Distance(Player.transform.position, Named("Place1").transform.position) < 2);
        // The expected gem total is 50, plus the gems this racer gathered, plus the 15 for first
        // place that the top row shows; wins and first places each become 1.
        Assert.Equal(new[] { 50 + me.gem + 15, 1, 1 }, new[] { Data.GetNumberOfGems(), Data.GetNumberOfWins(), Data.GetNumberOfPos(1) });
        Assert.True(Data.lastGameWon);
        Assert.True(Find<CustomeSmoothFollow>().isFinished);
        Assert.False(Named("JumpButton").activeInHierarchy);

        // Skip also makes every bot finish.
        output += Run("press SkipButton", "wait 2");
        Assert.All(Racers, r => Assert.True(r.hasFinished));
        Assert.True(Named("GameOverPanel").activeInHierarchy);
        var rows = Named("RankList").GetComponentsInChildren<PositionPanel>();
        // a racer's distance, once it has crossed, is 100 times its turn in crossing
        var crossed = Object.FindObjectsOfType<Position>().OrderBy(p => p.distance).ToArray();
        // Sorting by distance therefore gives the crossing order, and the board's names must
        // follow it row by row.
        Assert.Equal(new[] { 100f, 200, 300, 400 }, crossed.Select(p => p.distance));
        Assert.Equal(new[] { "1", "2", "3", "4" }, rows.Select(r => r.position.text));
        Assert.Equal(crossed.Select(p => p.name), rows.Select(r => r.text.text));
        // First place earns 15 gems and every other place earns 5.
        Assert.Equal(new[] { "15", "5", "5", "5" }, rows.Select(r => r.gems.text));
        Assert.Equal("Gameover", Find<AudioController>().BGAudioPlayer.clip.name);
        output += Run("wait 5");
        Assert.Contains("Ad shown", output);
        Assert.True(Named("RatePanel").activeInHierarchy); // the second race asks for a rating

        int gems = Data.GetNumberOfGems();
        // Claiming after the ad adds the first-place 15 again: the total rises by 15 and the top
        // row shows 30.
        Run("press WatchAdButton", "press ClaimButton");
        Assert.Equal(gems + 15, Data.GetNumberOfGems());
        Assert.Equal("30", rows[0].gems.text);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void RacersRankByTheWayLeftToRun()
    {
        Race();
        Run("wait 8");
        // Sorted by rank, the positions run 1 to 4 with no ties and no gaps.
        var ranked = Object.FindObjectsOfType<Position>().OrderBy(p => p.position).ToArray();
        Assert.Equal(new[] { 1, 2, 3, 4 }, ranked.Select(p => p.position));
        // Each rank must be at least as far along as the next one, within 0.3 units.
        for (int i = 1; i < 4; i++) Assert.True(X(ranked[i - 1].transform) >= X(ranked[i].transform) - 0.3f);
        Assert.Contains(ranked[0].name, Named("Positions").GetComponentInChildren<UnityEngine.UI.Text>().text);
        // Precision 1 rounds both values to one decimal before comparing, so the camera follows
        // the player along x.
        Assert.Equal(X(Player), Camera.main.transform.position.x, 1);
        var icons = Named("RaceProgressBar").GetComponentsInChildren<RaceProgress>();
        Assert.Equal(4, icons.Length);
        // There are four icons, one per racer, and only the local player's icon shows its marker.
        Assert.Single(icons, i => i.playerIcon.activeSelf);
        var mine = Player.GetComponentInChildren<Position>().raceProgress.iconsRect.anchoredPosition.x;
        // The player's icon lies between 1 and 399, inside the bar rather than at either end.
        Assert.InRange(mine, 1, 399);
    }

    [Fact]
    public void WithBotsOffThePlayerStartsTheRaceAlone()
    {
        Launch();
        // Bots are turned off before the scene loads, yet the race state still reaches k_RaceStart
        // with only the player.
        NMA2GameState.GetInstance().GenerateBots = false;
        SceneManager.LoadScene("Gameplay");
        Run("wait 6");
        Assert.Empty(Bots);
        Assert.Equal(NMA2GameState.GameState.k_RaceStart, NMA2GameState.GetInstance().currentGameState);
    }

    [Fact]
    public void HazardsSlowBoostOrShockTheRacerThatMeetsThem()
    {
        Launch();
        Data.SetNumberOfRacesForEasyMapSelection(20); // past the easy levels: these have clouds
        SceneManager.LoadScene("Gameplay");
        Run("wait 6");
        // The bots are parked far behind at x -20, so only the player meets the hazards.
        foreach (var b in Bots) b.transform.position = new Vector3(-20, 1.2f, b.transform.position.z);
        // The player is put four units before the mud; within 0.3 seconds its speed halves from 12
        // to 6.
        Player.transform.position = new Vector3(X(Find<MudPit>()) - 4, 1.2f, -1);
        Run("wait 0.3");
        Assert.Equal(6, Player.Speed);
        Run("wait 1");
        // The player is put six units before the conveyor belt, which raises its speed to 16 and
        // turns on the boost effect's sprite.
        Player.transform.position = new Vector3(X(Find<CoveyerBelt>()) - 6, 1.2f, -1);
        Run("wait 0.3");
        Assert.Equal(16, Player.Speed);
        Assert.True(Player.BoostEffect.GetComponent<SpriteRenderer>().enabled);

        // a cloud that has just come on shocks the racer running under it
        var cloud = Find<Cloud>();
        // Each loop waits up to three seconds, first for the cloud to turn off and then for it to
        // turn on again, so the test begins at the start of an active spell.
        for (int i = 0; i < 30 && cloud.Isactive; i++) Run("wait 0.1");
        for (int i = 0; i < 30 && !cloud.Isactive; i++) Run("wait 0.1");
        Player.transform.position = new Vector3(X(cloud) - 2.5f, 1.2f, -1);
        Run("wait 0.2");
        Assert.True(Player.IsElectrecuted);
        // A shocked racer drops to a speed of 0.5.
        Assert.Equal(0.5f, Player.Speed);
    }

    [Fact]
    public void ProjectilesHitTheRacerAheadButNotAShieldedOne()
    {
        Race((int)PowerUps.Rocket);
        // The bots are sorted from rearmost to frontmost by x.
        var ahead = Bots.OrderBy(b => X(b)).ToArray();
        // Forces a shield onto the rearmost bot and uses it at once.
        ahead[0].currentPowerUp.PowerUpType = PowerUps.Shield;
        ahead[0].UsePowerUp();
        Assert.True(ahead[0].IsShieldOn);
        Run("key Q", "wait 0.6");
        // The shielded bot is not hit and keeps a speed of 12, and the rocket is gone after 0.6
        // seconds.
        Assert.False(ahead[0].isRocketHit);
        Assert.Equal(12, ahead[0].Speed);
        Assert.Null(Find<Rocket>());

        // The middle bot is moved ten units forward and the player is put 2.5 units behind it, so
        // the next rocket has a clear target.
        ahead[1].transform.position += new Vector3(10, 0, 0);
        Player.transform.position = ahead[1].transform.position - new Vector3(2.5f, 0, 0);
        // PowerUpCollected gives the power-up straight to the racer without a pickup; the third
        // argument is null here.
        Player.PowerUpCollected(PowerUps.Rocket, Resources.Load("Rocket") as GameObject, null);
        Run("key Q", "wait 0.3");
        Assert.True(ahead[1].isRocketHit);
        Assert.Equal(1, ahead[1].Speed);
        Run("wait 2");
        // Within two more seconds the hit wears off and the speed goes back from 1 to 12.
        Assert.Equal(12, ahead[1].Speed);

        Player.transform.position = ahead[1].transform.position - new Vector3(2.5f, 0, 0);
        Player.PowerUpCollected(PowerUps.Ice, Resources.Load("Ice") as GameObject, null);
        Run("key Q", "wait 0.3");
        Assert.True(ahead[1].isIceeHit && ahead[1].IceEffect.activeSelf);
        // Ice stops the racer at 0; within four seconds both the flag and the effect clear.
        Assert.Equal(0, ahead[1].Speed);
        Run("wait 4");
        Assert.False(ahead[1].isIceeHit || ahead[1].IceEffect.activeSelf);
        // Both rockets count, including the one that met the shield, and the ice counts once.
        Assert.Equal(new[] { 2, 1 }, new[] { Data.GetRocketUseCount(), Data.GetIceCubeUseCount() });

        // a bot fires its ice when its eyes see a racer ahead (back on the flat start, where nothing is between)
        ahead[2].transform.position = new Vector3(2, 1.2f, 0);
        // The player is put 2.5 units ahead of the bot holding ice, at z -1.
        Player.transform.position = ahead[2].transform.position + new Vector3(2.5f, 0, -1);
        ahead[2].PowerUpCollected(PowerUps.Ice, Resources.Load("Ice") as GameObject, null);
        Run("wait 0.5");
        // The bot spends its ice without any input, and the player is frozen.
        Assert.Equal(PowerUps.None, ahead[2].currentPowerUp.PowerUpType);
        Assert.True(Player.isIceeHit);
    }

    [Fact]
    public void TrapsLeftBehindCatchTheRacersThatFollow()
    {
        Race((int)PowerUps.Bubble);
        Lead();
        // The wait after Q lets the bubble left behind reach a following bot.
        Run("wait 0.2", "key Q", "wait 0.8");
        var caught = Bots.First(b => b.isBubbleHit);
        Assert.True(caught.Bubbletrap.activeSelf);
        // A trapped racer crawls at 2 and cannot jump until the trap clears within three seconds;
        // the bubble object is then removed.
        Assert.Equal(2, caught.Speed);
        Assert.False(caught.CanJump);
        Run("wait 3");
        Assert.False(caught.isBubbleHit);
        Assert.False(caught.Bubbletrap.activeSelf);
        Assert.True(caught.CanJump);
        Assert.Null(Find<Bubble>());

        Lead();
        Player.PowerUpCollected(PowerUps.Smoke, Resources.Load("Smoke") as GameObject, null);
        Run("wait 0.2", "key Q", "wait 0.8");
        // Single checks that the smoke catches exactly one bot.
        var smoked = Bots.Single(b => b.isSmokeHit);
        Assert.Equal(1, smoked.Speed);
        // The smoke is parented to the bot it caught, so it moves with that bot until it is
        // removed 1.5 seconds later.
        Assert.Same(smoked.transform, Find<Smoke>().transform.parent);
        Run("wait 1.5");
        Assert.False(smoked.isSmokeHit);
        Assert.Null(Find<Smoke>());

        // a bot leaves its bubble when its eyes see a racer behind (on the flat start)
        smoked.transform.position = new Vector3(4, 1.2f, 0);
        // The player is put 2.5 units behind the bot, at z -1, so the bot's bubble lands on it.
        Player.transform.position = smoked.transform.position - new Vector3(2.5f, 0, 1);
        smoked.PowerUpCollected(PowerUps.Bubble, Resources.Load("Bubble") as GameObject, null);
        Run("wait 0.5");
        Assert.Equal(PowerUps.None, smoked.currentPowerUp.PowerUpType);
        Assert.True(Player.isBubbleHit);
    }

    [Fact]
    public void AFallIntoWaterRespawnsPastThePit()
    {
        Race();
        var pit = Find<WaterPit>();
        // The player is placed at the pit's x and below ground height, so it is in the water.
        Player.transform.position = new Vector3(X(pit), -0.5f, -1);
        Run("wait 0.2");
        // While the racer is fallen, the soul object shows, jumping is off and the camera follows
        // the soul.
        Assert.True(Player.soul.activeSelf);
        Assert.False(Player.CanJump);
        Assert.True(Find<CustomeSmoothFollow>().isSoul);
        Run("wait 3");
        Assert.False(Player.soul.activeSelf);
        Assert.True(Player.CanJump);
        Assert.True(Player.m_IsGrounded);
        // Three seconds later the player is back on the ground, more than 1.5 units past the pit.
        Assert.True(X(Player) > X(pit) + 1.5f);
        Assert.False(Find<CustomeSmoothFollow>().isSoul);
    }

    [Fact]
    public void PickupsCoinsAndGemsGoToTheRacerThatRunsThrough()
    {
        Race();
        Lead();
        float x = X(Player);
        var mine = Player.GetComponentInChildren<Position>();
        // The baselines take away what this racer had already gathered in the race, so the later
        // check shows that the stored totals follow the racer's own coin and gem counts.
        int coins = Data.GetNumberOfCoins() - mine.coin, gems = Data.GetNumberOfGems() - mine.gem;
        // The shield is three units ahead, the coin five and the gem six, all at height 1.5 in the
        // player's path.
        var pickup = Put("PowerUpCollactableShield", x + 3, 1.5f);
        var coin = Put("coin", x + 5, 1.5f).GetComponent<CoinCollctor>();
        var gem = Put("Gems", x + 6, 1.5f).GetComponent<CoinCollctor>();
        Run("wait 0.7");
        Assert.Equal(PowerUps.Shield, Player.currentPowerUp.PowerUpType);
        Assert.Equal(1, Data.GetShieldCollectCount());
        Assert.False(pickup.GetComponent<BoxCollider2D>().enabled);
        Assert.True(coin.IsCollected && gem.IsCollected);
        Assert.Equal(new[] { coins + mine.coin, gems + mine.gem }, new[] { Data.GetNumberOfCoins(), Data.GetNumberOfGems() });
        Assert.True(mine.coin >= 1 && mine.gem >= 1);
        // Within 3.5 more seconds the pickup's collider turns back on, so it can be taken again.
        Run("wait 3.5");
        Assert.True(pickup.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void PauseStopsTheRaceRestartAndHomeLeaveIt()
    {
        Race();
        string output = Run("press PauseButton");
        // Pausing sets the time scale to 0 and shows an ad.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Named("PausePanel").activeInHierarchy);
        Assert.Contains("Ad shown", output);
        float x = X(Player);
        Run("wait 1");
        // The position does not change over a second of paused time.
        Assert.Equal(x, X(Player));
        Run("press ResumeButton", "wait 1");
        Assert.Equal(1, Time.timeScale);
        // After resuming, one second covers more than five units.
        Assert.True(X(Player) > x + 5);

        var race = Find<TarainManager>();
        Run("press PauseButton", "press PauseRestartButton", "wait 0.1");
        Assert.Equal("Gameplay", Engine.SceneName);
        // Restart reloads Gameplay: a new TarainManager replaces the old one, and the time scale
        // is back to 1.
        Assert.NotSame(race, Find<TarainManager>());
        Assert.Equal(1, Time.timeScale);
        Run("press PauseButton", "press PauseHomeButton", "wait 0.1");
        Assert.Equal("MainMenu", Engine.SceneName);
    }

    [Fact]
    public void ASignedInRaceSendsItsCountAndPlaceToTheService()
    {
        // The web service runs only inside this block, so the sign-up succeeds and the finish
        // report is sent.
        using (new WebService())
        {
            Launch();
            string output = Run("press SignInButton", "type UserNameField Ali", "type EmailField ali@example.com", "press SignUpButton", "wait 0.2");
            SceneManager.LoadScene("Gameplay");
            output += Run("wait 6");
            float finish = X(Object.FindObjectsOfType<ObjectInfo>().First(o => o.type == ObjectInfo.ObjectType.FinishLine));
            Player.transform.position = new Vector3(finish - 2, 1.2f, -1);
            output += Run("wait 1");
            // The report in the output carries this level's race count of 1 and one first place.
            Assert.Contains("\"current_level_total_races\":1", output);
            Assert.Contains("\"first_pos_count\":1", output);
        }
    }
}
