/*
 * Drives online races end to end through Photon rooms and checks what the game shows and stores.
 * Each test calls Launch, then advances simulated time with Run commands. The first test keeps the
 * text they return so it can check that no exception was logged. That test starts from the menu
 * button; the others use OnlineRace, which loads Gameplay directly in multiplayer mode and then
 * moves racers by hand to reach a target, a hazard or a pickup.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using PlayerType = PlayerControl.PlayerType;

// The online race through the Photon stand-in, then its RPC and event paths.
public class OnlineTests : Harness
{
    /// <summary>
    /// Both read through TarainManager.instance, so they are usable only while the Gameplay scene
    /// is loaded.
    /// </summary>
    static PlayerControl Mine { get { return TarainManager.instance.Mine.GetComponent<PlayerControl>(); } }
    static string Status { get { return TarainManager.instance.Status.text; } }

    // a signed-in player's online race, run until the lights have gone green
    string OnlineRace(int powerUp = -1)
    {
        Launch();
        PlayerData.SharedObject().SetUserName("Tester");
        // A value of -1 gives no bought power-up; a PowerUps value cast to int gives the racer
        // that one at the start.
        PlayerData.SharedObject().SetPowerUpId(powerUp);
        NMA2GameState.GetInstance().currentGameMode = NMA2GameState.GameMode.k_Multiplayer;
        SceneManager.LoadScene("Gameplay");
        return Run("wait 19");
    }

    [Fact]
    public void OnlineRaceWaitsFillsTheRoomWithBotsRacesAndGoesHome()
    {
        Launch();
        PlayerData.SharedObject().SetUserName("Tester");
        string output = Run("tap MenuManager.PlayGameMultiplayer", "wait 8");
        Assert.Equal("Gameplay", Engine.SceneName);
        Assert.StartsWith("Waiting for players", Status);
        // the game connected and, finding no open room, made one that names its level
        var room = PhotonNetwork.room.CustomProperties;
        Assert.NotNull(Resources.Load("Levels/" + (string)room["levelName"]));
        // Assert.Equal with a boxed false is used rather than Assert.False, because custom
        // properties come back as object.
        Assert.Equal(false, room["Playingwithfriends"]);
        Assert.Equal(PlayerType.NetworkPlayer, Mine._playerType);
        // So far the only racer is the local network player.
        Assert.Single(Racers);

        output += Run("wait 9");
        Assert.StartsWith("Player not available", Status);
        Assert.False(PhotonNetwork.room.IsOpen);
        // After 17 seconds in all, the room is closed and three bots have joined the one player,
        // making four racers.
        Assert.Equal(3, Racers.Count(r => r._playerType == PlayerType.NetworkBot));

        output += Run("wait 3.5");
        Assert.True(Mine.IsCountingDown);
        Assert.NotEmpty(Object.FindObjectsOfType<PowerUpCollectable>());

        output += Run("wait 5");
        // Every racer runs at 12 once the lights are green, and the later speed checks measure
        // against that.
        Assert.All(Racers, r => Assert.Equal(12, r.Speed));
        Assert.Equal("Tester", Mine.positionGO.name);
        output += Run("press JumpButton");
        // The ground height is 1.2, so a height above 1.3 shows that the jump took off.
        Assert.True(Mine.transform.position.y > 1.3f);

        output += Run("wait 60");
        Assert.True(Named("GameOverPanel").activeInHierarchy);
        Assert.Equal(new[] { "1", "2", "3", "4" }, Named("RankList").GetComponentsInChildren<PositionPanel>().Select(r => r.position.text));
        output += Run("press MenuButton", "wait 0.1");
        Assert.Equal("MainMenu", Engine.SceneName);
        Assert.Null(PhotonNetwork.room);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void PowerUpsPickupsAndHazardsReachTheRacersThroughRpcs()
    {
        OnlineRace((int)PlayerControl.PowerUps.Rocket);
        // The rearmost bot is chosen, and the player is put 2.5 units behind it so that the rocket
        // fired by Q meets it.
        var bot = Racers.Where(r => r._playerType == PlayerType.NetworkBot).OrderBy(r => r.transform.position.x).First();
        Mine.transform.position = bot.transform.position - new Vector3(2.5f, 0, 0);
        Run("key Q", "wait 0.3");
        Assert.True(bot.isRocketHit);
        Assert.Equal(1, bot.Speed);

        // The player is put four units before the mud pit; 0.3 seconds later the speed has halved
        // from 12 to 6.
        Mine.transform.position = new Vector3(Object.FindObjectOfType<MudPit>().transform.position.x - 4, 1.2f, -5);
        Run("wait 0.3");
        Assert.True(Mine.isSlipHit);
        Assert.Equal(6, Mine.Speed);

        // The player is put five units past every racer, so no one else can reach the shield
        // spawned three units further on.
        Mine.transform.position = new Vector3(Racers.Max(r => r.transform.position.x) + 5, 1.2f, -5);
        var pickup = PhotonNetwork.Instantiate("PowerUpCollactableShieldMultiplayer", Mine.transform.position + new Vector3(3, 0.3f, 0), Quaternion.identity, 0);
        Run("wait 0.5");
        // A pickup that has been taken turns off its collider instead of being destroyed.
        Assert.False(pickup.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(PlayerControl.PowerUps.Shield, Mine.currentPowerUp.PowerUpType);
        Run("key Q");
        Assert.True(Mine.IsShieldOn);
        Assert.True(Mine.Shield.activeSelf);
    }

    [Fact]
    public void LosingTheRoomShowsTheDisconnectPanelThenTheMenu()
    {
        OnlineRace();
        // Dropping the peer's connection ends the room while the race is running.
        PhotonNetwork.networkingPeer.Disconnect();
        Run("wait 0.5");
        Assert.True(Named("DisconnectPanel").activeInHierarchy);
        Run("wait 2");
        Assert.Equal("MainMenu", Engine.SceneName);
    }
}
