/*
 * Facebook sign-in for the menu. LoginWithFB initialises the SDK first, logs in with read
 * permissions, keeps the profile (id, name, email) in PlayerData, tells the server through
 * MenuManager.UpdateUserFBInfo, keeps the friends in PlayerData.FriendList and opens the friends
 * panel when the login came from play-with-friends. LogoutFromFB logs out and clears the kept profile.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class Fbmanager : MonoBehaviour
{
    public void LoginWithFB()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(LoginWithFB);
            return;
        }
        FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, AuthCallback);
    }

    void AuthCallback(ILoginResult result)
    {
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Facebook login failed: " + result.Error);
            MenuManager.Instance.cameFromMainMenu = false;
            return;
        }
        FB.API("/me?fields=id,name,email", HttpMethod.GET, ProfileCallback);
    }

    void ProfileCallback(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Facebook profile failed: " + result.Error);
            return;
        }
        PlayerData.SharedObject().SetFacebookUserId((string)result.ResultDictionary["id"]);
        PlayerData.SharedObject().SetFacebookUserName((string)result.ResultDictionary["name"]);
        PlayerData.SharedObject().SetFacebookUserEmail((string)result.ResultDictionary["email"]);
        PlayerPrefs.Save();

        MenuManager.Instance.UpdateUserFBInfo();
        FB.API("/me/friends", HttpMethod.GET, FriendsCallback);
    }

    void FriendsCallback(IGraphResult result)
    {
        PlayerData.SharedObject().FriendList.Clear();
        if (string.IsNullOrEmpty(result.Error))
        {
            foreach (Dictionary<string, object> friend in (List<object>)result.ResultDictionary["data"])
            {
                PlayerData.SharedObject().FriendList.Add(new FBFriendsData() { id = (string)friend["id"], name = (string)friend["name"] });
            }
        }
        if (MenuManager.Instance.cameFromMainMenu)
        {
            MenuManager.Instance.cameFromMainMenu = false;
            MenuManager.Instance.PlayGameMultiplayerWithFriends();
        }
    }

    public void LogoutFromFB()
    {
        FB.LogOut();
        PlayerData.SharedObject().ResetFacebookData();
    }
}
