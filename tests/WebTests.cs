/*
 * Exercises sign-up, the one-time user update, the leaderboard and playing with friends, with the
 * web service running inside a using block or not running at all. Each test launches the game,
 * drives the menus with Run commands, and reads results back from the Data store, PlayerPrefs and
 * named UI objects. The tests with no service running check the warning and error panels that a
 * failed request brings up.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Sign-up and the leaderboard against the web service stand-in (or with it down).
public class WebTests : Harness
{
    /// <summary>
    /// Returns each leaderboard row as its rank, name and score joined by single spaces.
    /// </summary>
    static string[] Rows()
    {
        return Named("LeaderboardScrollContent").GetComponentsInChildren<LeaderBoardEntry>()
            .Select(r => r.rankText.text + " " + r.nameText.text + " " + r.scoreText.text).ToArray();
    }

    string SignUp(string name)
    {
        // Opens the sign-in panel, types the name and an email built from its lowercase form,
        // submits, and waits 0.2 seconds for the reply.
        return Run("press SignInButton", "type UserNameField " + name, "type EmailField " + name.ToLower() + "@example.com", "press SignUpButton", "wait 0.2");
    }

    [Fact]
    public void SignUpRegistersAndShowsTheName()
    {
        using (new WebService())
        {
            Launch();
            SignUp("Ali");
            Assert.Equal("Ali", Data.GetUserName());
            Assert.Equal("ali@example.com", Data.GetUserEmail());
            // The service has given a user id and level 1.
            Assert.NotEqual("", Data.GetUserId());
            Assert.Equal("1", Data.GetCurrentGameLevel());
            Assert.False(Active("LoginPanel"));
            Assert.False(Active("LoadingPanel"));
            Assert.Equal("Ali", TextOf("UserNameText"));
            // Once the player is signed in, the sign-in button no longer responds.
            Assert.False(Named("SignInButton").GetComponent<Button>().interactable);
        }
    }

    // MenuManager.Start tells the service about a signed-in player once, not on every launch
    [Fact]
    public void ASignedInPlayerIsUpdatedOnTheServiceOnce()
    {
        using (new WebService())
        {
            Launch();
            SignUp("Ali");
            // Signing up alone does not set the flag; MenuManager.Start, run here through
            // Host.Start, does.
            Assert.False(PlayerPrefs.HasKey("onesiglenupdated"));
            Host.Start(1);
            Run("wait 1");
            Assert.True(PlayerPrefs.HasKey("onesiglenupdated"));
            Host.Start(1);
            // The second start finds the flag already set and sends no _UpdateUser request.
            Assert.DoesNotContain("_UpdateUser", Run("wait 1"));
        }
    }

    [Fact]
    public void SignUpWarnsOnEmptyNameAndOnConnectionError()
    {
        Launch();
        // An empty name is caught before any request is made.
        Run("press SignInButton", "press SignUpButton");
        Assert.Equal("Note: Please Insert the valid username", TextOf("WarningText"));
        SignUp("Ali");
        // No service is running, so the request fails, the login panel stays open and the name
        // remains Guest.
        Assert.Equal("Connection Error!", TextOf("WarningText"));
        Assert.True(Active("LoginPanel"));
        Assert.False(Active("LoadingPanel"));
        Assert.Equal("Guest", Data.GetUserName());
    }

    [Fact]
    public void LeaderboardSendsGuestToSignUpThenRanksThePlayer()
    {
        using (new WebService())
        {
            Launch();
            SignUp("Beatrice_Alexandra");
            // Gives the first user a score and then logs out, so the leaderboard is opened as a
            // guest.
            NMA2_WebServices.Api.PushScores(Data.GetUserId(), "1", 1, 1, 0, 0, 0); // what a race's finish sends
            Run("wait 0.2", "press SettingsButton", "press LogOutButton", "press SettingsBackButton", "press LeaderboardButton");
            Assert.True(Active("LoginPanel"));
            Assert.False(Active("LeaderboardPanel"));
            SignUp("Ali");
            Assert.True(Active("LeaderboardPanel"));
            // The 18-character name is cut to its first 14 characters plus three dots, and the
            // second user ranks below it with 0.
            Assert.Equal(new[] { "1 Beatrice_Alexa... 10", "2 Ali 0" }, Rows());
            // Records the content's top anchor, so the test can show that switching tabs does not
            // move it.
            float top = Find<GetLeaderboardWebService>().contentRect.anchorMax.y;
            NMA2_WebServices.Api.PushScores(Data.GetUserId(), "1", 4, 0, 1, 1, 2);
            Run("wait 0.2", "press TimePlayedTab", "wait 0.2");
            Assert.Equal("Time Played", TextOf("LeaderboardTitle"));
            Assert.True(Active("TimePlayedTabHighlight"));
            Assert.False(Active("HighScoresTabHighlight"));
            Assert.False(Active("LeaderboardError"));
            // After the second push, the second user leads on time played, 11 to 10.
            Assert.Equal(new[] { "1 Ali 11", "2 Beatrice_Alexa... 10" }, Rows());
            Assert.Equal(top, Find<GetLeaderboardWebService>().contentRect.anchorMax.y);
            var own = Named("PlayerRow").GetComponent<LeaderBoardEntry>();
            // The player's own row repeats their rank and name, on the rowPlayerBack background.
            Assert.Equal(new[] { "1", "Ali", "rowPlayerBack" }, new[] { own.rankText.text, own.nameText.text, own.backImage.sprite.name });
        }
    }

    [Fact]
    public void LeaderboardShowsErrorPanelWhenTheServiceIsDown()
    {
        Launch();
        // A name other than Guest avoids the sign-up redirect, so the leaderboard request is made
        // and fails.
        Data.SetUserName("Ali");
        Run("press LeaderboardButton", "wait 0.2");
        Assert.True(Active("LeaderboardError"));
        Assert.False(Active("LeaderboardLoading"));
        Run("press LeaderboardErrorOkButton");
        Assert.False(Active("LeaderboardError"));
    }

    // play with friends: the Facebook friends picked on the panel are invited by the room's master and
    // waited for, then bots race; with the service down the invite fails
    [Fact]
    public void PlayingWithPickedFriendsInvitesThemThenRacesBotsOrSaysTheInviteFailed()
    {
        using (new WebService())
        {
            Launch();
            SignUp("Ali");
            Run("press MultiplayerButton", "press PlayWithFriendsButton", "wait 0.1", "press FriendsPlayButton");
            Assert.True(Active("FriendListPanel")); // nobody picked yet: play does nothing
            Run("press Sana", "press Hamza", "press Maya", "press Hamza", "press FriendsPlayButton");
            // The repeated press unpicks that friend, so the first and third picked remain, in the
            // order they were picked.
            Assert.Equal(new[] { "10000000000002", "10000000000004" }, Data.SelectedFriendList.ToArray());
            Assert.True(Active("PowerUpsPanel"));
            Run("wait 6.5");
            var room = Find<CustomOnJoinedInstantiate>();
            // Steps one frame at a time, at most 60 times, until the room's timer reaches 80.
            for (int i = 0; i < 60 && room.timer < 80; i++) Engine.Step();
            Assert.Equal("Waiting for your friends to respond", TarainManager.instance.Status.text);
            Assert.Equal(true, PhotonNetwork.room.CustomProperties["Playingwithfriends"]);
            // After 91 more seconds with no friend joining, three bots fill the room.
            Run("wait 91");
            Assert.StartsWith("Player not available", TarainManager.instance.Status.text);
            Assert.Equal(3, Racers.Count(r => r._playerType == PlayerControl.PlayerType.NetworkBot));
        }
        // Outside the block the service has stopped, so the invite fails and the status says so.
        Run("press HomeButton", "wait 0.1", "press MultiplayerButton", "press PlayWithFriendsButton", "wait 0.1", "press Maya", "press FriendsPlayButton", "wait 7");
        Assert.Equal("Failed to connect to your responce", TarainManager.instance.Status.text);
    }
}
