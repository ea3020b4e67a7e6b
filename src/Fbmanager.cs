/*
 * Facebook sign-in for the menu. LoginWithFB logs in with read permissions, keeps the profile
 * (id, name, email) in PlayerData, tells the server through MenuManager.UpdateUserFBInfo and opens
 * the friends panel when the login came from play-with-friends. LogoutFromFB logs out and clears
 * the kept profile.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class Fbmanager : MonoBehaviour
{
    public void LoginWithFB()
    {
        FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email" }, AuthCallback);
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
