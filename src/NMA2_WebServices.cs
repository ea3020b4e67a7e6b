/*
 * Sends player records, race scores, race counts and friend invites to a game server as JSON POST
 * requests, and reports each outcome through static events. Every public method starts a coroutine
 * that builds a Hashtable, encodes it to JSON, posts it with fixed JSON and Basic authorization
 * headers, and waits for the response. It then raises either the matching Complete event with the
 * response body or the Failed event with the error text. The component lives on a persistent
 * GameObject created on first access to Api, so its coroutines keep running across scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using easy;
using System.Text;
using System;

using Facebook.Unity;

public class NMA2_WebServices : MonoBehaviour 
{

    /// <summary>
    /// Sent unchanged as the Authorization header on every request, so the server sees the same
    /// credentials from all clients.
    /// </summary>
    public const string authorization = "Basic <BASIC_AUTH_CREDENTIALS>";
    public const string contentType = "application/json";
    string serverUrl = (Environment.GetEnvironmentVariable("NMA2_SERVER_URL") ?? "http://203.0.113.10:8090").TrimEnd('/');

    /// <summary>
    /// Each request has a Complete and a Failed event pair. They are static, so handlers stay
    /// attached across scenes until removed, and they fire on the main thread when the coroutine
    /// resumes.
    /// </summary>
    public delegate void OnRegisterUserComplete(string responce);
    public static event OnRegisterUserComplete onRegisterUserComplete; 

    public delegate void OnRegisterUserFailed(string error);
    public static event OnRegisterUserFailed onRegisterUserFailed; 

    public delegate void OnUpdateUserComplete(string responce);
    public static event OnUpdateUserComplete onUpdateUserComplete; 

    public delegate void OnUpdateUserFailed(string error);
    public static event OnUpdateUserFailed onUpdateUserFailed; 

    public delegate void OnGetScoresComplete(string responce);
    public static event OnGetScoresComplete onGetScoresComplete; 

    public delegate void OnGetScoresFailed(string error);
    public static event OnGetScoresFailed onGetScoresFailed; 

    public delegate void OnPushScoresComplete(string responce);
    public static event OnPushScoresComplete onPushScoresComplete; 

    public delegate void OnPushScoresFailed(string error);
    public static event OnPushScoresFailed onPushScoresFailed; 

    public delegate void OnUpdateRacesComplete(string responce);
    public static event OnUpdateRacesComplete onUpdateRacesComplete; 

    public delegate void OnUpdateRacesFailed(string error);
    public static event OnUpdateRacesFailed onUpdateRacesFailed; 

    public delegate void OnInviteComplete(string responce);
    public static event OnInviteComplete onInviteComplete;

    public delegate void OnInviteFailed(string error);
    public static event OnInviteFailed onInviteFailed;


    /// <summary>
    /// Get-only accessor; the instance changes only through StartNMA2_WebServices_API.
    /// </summary>
    public static NMA2_WebServices Api
    {
        get
        {
            // Lazily creates the service the first time it is read, so callers going through Api
            // always get an object able to run coroutines.
            if(instance == null) {
                StartNMA2_WebServices_API();
                return instance;
            }
            else {
                return instance;
            }
        }
    }

    private static NMA2_WebServices instance = null;

    public static void StartNMA2_WebServices_API()
    {
        // Each call makes a new GameObject and points instance at it; an earlier object is not
        // destroyed.
        GameObject gameObject = new GameObject();
        gameObject.name = "NMA2_WebServices";
        // DontDestroyOnLoad keeps in-flight requests alive across scene changes, since a coroutine
        // stops when its MonoBehaviour's object is destroyed.
        DontDestroyOnLoad(gameObject);
        instance = gameObject.AddComponent<NMA2_WebServices> ();
        return;
    }

    /***** MethodName: _RegisterUser 
     * Params: String userName -> UserName of the user.
     * 			String userEmail -> UserEmail of the user.
     * 			String gameLevel -> Level of the user
     * 			String FB_Credentials	-> UserFBame, UserFBID, UserFBEmail , User FB Mno
     * Overview: Stores User Info in the DB.
     */
    public void ResgisterUser(string _userName, string _userEmail, string _gameLevel, string _userFBName = "", string _userFBEmail = "", string _userFBUserId = "", string _userFBMno = "")
    {
        // Returns at once; the result arrives later through onRegisterUserComplete or
        // onRegisterUserFailed.
        StartCoroutine (_ResgisterUser (_userName, _userEmail, _gameLevel, _userFBName, _userFBEmail, _userFBUserId, _userFBMno));
    }

    private IEnumerator _ResgisterUser(string _userName, string _userEmail, string _gameLevel, string _userFBName, string _userFBEmail, string _userFBUserId, string _userFBMno)
    {
        string url = serverUrl + "/nma2/registerUser";
        // A Hashtable keeps no key order, so field order in the JSON may differ from the Add
        // calls. Adding the same key twice would throw.
        Hashtable data = new Hashtable();
        data.Add("userName",_userName);
        data.Add("udid", GetUniqueDeviceID());
        // The server-side user id joins the name and device identifier with a pipe, e.g. "player1"
        // on device "abc" gives "player1|abc". The same form is built in _UpdateUser and
        // _InviteUser.
        data.Add("userId", _userName + "|" + GetUniqueDeviceID());
        data.Add("userEmail",_userEmail);
        data.Add("gameLevel", _gameLevel);
        data.Add("fbUserName",_userFBName);
        data.Add("fbEmail",_userFBEmail);
        data.Add("fbUserId",_userFBUserId);
        data.Add("fbMobileNo",_userFBMno);
        // Reads the push-notification id stored in PlayerData at send time; whatever it holds then
        // is what the server receives.
        data.Add("oneSignalTag", PlayerData.SharedObject().OneSignelPlayerId);

        string JSONStr = easy.JSON.JsonEncode(data);
        Debug.Log("_ResgisterUser JSON QUERY PARAMETERS = " + JSONStr);
        // Encoding.ASCII turns any non-ASCII character, such as an accented letter in a name, into
        // '?' before sending.
        byte[] pData = Encoding.ASCII.GetBytes(JSONStr);

        // Content-Type and Accept both use the JSON media type, declaring a JSON body and asking
        // for a JSON reply.
        Dictionary<string,string> headers = new Dictionary<string, string> ();
        headers.Add ("Content-Type", contentType);
        headers.Add ("Authorization", authorization);
        headers.Add("Accept", contentType);

        // Passing a body makes WWW issue a POST; yielding it suspends the coroutine until the
        // response or a network error arrives.
        WWW www = new WWW (url, pData, headers);
        yield return www;

        // Success is decided only by WWW's error string being null or empty. The body text goes to
        // the handler unparsed, and handlers run before the log line.
        if (string.IsNullOrEmpty (www.error))
        {
            if (onRegisterUserComplete != null)
            {
                onRegisterUserComplete(www.text);
            }
            Debug.Log ("_ResgisterUser RESPONCE = " + www.text);
        }
        else
        {
            Debug.LogError ("_ResgisterUser Error" + www.error);
            // Failures are logged as errors, then onRegisterUserFailed receives WWW's error text;
            // with no subscriber the error is only logged.
            if (onRegisterUserFailed != null) {
                onRegisterUserFailed(www.error);
            }
        }

        // The trailing yield waits one more frame before the coroutine ends; nothing runs after
        // it.
        yield return null;
    }


    /***** MethodName: _UpdateUser 
     * Params: String userName -> UserName of the user.
     * 			String userEmail -> UserEmail of the user.
     * 			String userMno	->	User Mobile number
     * 			String gameLevel -> Level of the user
     * 			String FB_Credentials	-> UserFBame, UserFBID, UserFBEmail , User FB Mno
     * Overview: Update User Info in the DB.
     */
    public void UpdateUser(string _userName, string _userEmail,string _userMno, string _gameLevel, string _userFBName, string _userFBEmail, string _userFBUserId,string _userFBMno)
    {
        // Unlike ResgisterUser, every argument is required and the mobile number is also sent, as
        // userMobileNo.
        StartCoroutine (_UpdateUser (_userName, _userEmail,_userMno,_gameLevel, _userFBName, _userFBEmail, _userFBUserId, _userFBMno));
    }

    private IEnumerator _UpdateUser(string _userName, string _userEmail, string _userMno,string _gameLevel, string _userFBName, string _userFBEmail, string _userFBUserId, string _userFBMno)
    {
        // Same pattern as _ResgisterUser against the updateUser path. The userId is rebuilt from
        // the name, so a changed name yields a different id.
        string url = serverUrl + "/nma2/updateUser";
        Hashtable data = new Hashtable();
        data.Add("userName",_userName);
        data.Add("udid", GetUniqueDeviceID());
        data.Add("userId", _userName + "|" + GetUniqueDeviceID());
        data.Add("userEmail",_userEmail);
        data.Add("gameLevel",_gameLevel);
        data.Add("userMobileNo",_userMno);
        data.Add("fbUserName",_userFBName);
        data.Add("fbEmail",_userFBEmail);
        data.Add("fbUserId",_userFBUserId);
        data.Add("fbMobileNo",_userFBMno);
        data.Add("oneSignalTag", PlayerData.SharedObject().OneSignelPlayerId);

        string JSONStr = easy.JSON.JsonEncode(data);
        Debug.Log ("_UpdateUser JSON QUERY PARAMETERS = " + JSONStr);
        byte[] pData = Encoding.ASCII.GetBytes(JSONStr);

        Dictionary<string,string> headers = new Dictionary<string, string> ();
        headers.Add ("Content-Type", contentType);
        headers.Add ("Authorization", authorization);
        headers.Add("Accept", contentType);

        WWW www = new WWW (url, pData, headers);
        yield return www;

        if (string.IsNullOrEmpty (www.error))
        {
            if (onUpdateUserComplete != null)
            {
                onUpdateUserComplete(www.text);
            }
            Debug.Log ("_UpdateUser RESPONCE = " + www.text);
        }
        else
        {
            Debug.LogError ("_UpdateUser Error" + www.error);
            if (onUpdateUserFailed != null) {
                onUpdateUserFailed(www.error);
            }
        }

        yield return null;
    }


    /***** MethodName: _GetScores 
     * Params: String userId -> UserId of the user
     * 			String gameLevel -> same as above
     * 			int fetchSize -> no. of previous race counts required (set fetch size to 1 to get the current number of races played)
     * Overview: Queries the DB to get the races played by the user using the userId and provides
     * the count of the races played back.	
     */
    public void GetScores(string _userId, string _gameLevel, int _fetchSize)
    {
        StartCoroutine (_GetScores (_userId, _gameLevel,_fetchSize));
    }

    /// <summary>
    /// Here the caller supplies userId directly; no device identifier is added.
    /// </summary>
    private IEnumerator _GetScores(string _userId, string _gameLevel, int _fetchSize)
    {
        string url = serverUrl + "/nma2/getScores";
        Hashtable data = new Hashtable();
        data.Add("userId",_userId);
        data.Add("gameLevel",_gameLevel);
        // fetchSize is added as an int, so it is encoded as a JSON number rather than a string.
        data.Add("fetchSize",_fetchSize);

        string JSONStr = easy.JSON.JsonEncode(data);
        Debug.Log ("_GetScores JSON QUERY PARAMETERS = " + JSONStr);
        byte[] pData = Encoding.ASCII.GetBytes(JSONStr);

        Dictionary<string,string> headers = new Dictionary<string, string> ();
        headers.Add ("Content-Type", contentType);
        headers.Add ("Authorization", authorization);
        headers.Add("Accept", contentType);

        WWW www = new WWW (url, pData, headers);
        yield return www;

        if (string.IsNullOrEmpty (www.error))
        {
            if (onGetScoresComplete != null)
            {
                onGetScoresComplete(www.text);
            }
            Debug.Log ("_GetScores RESPONCE = " + www.text);
        }
        else
        {
            Debug.LogError ("_GetScores Error" + www.error);
            if (onGetScoresFailed != null) {
                onGetScoresFailed(www.error);
            }
        }

        yield return null;
    }



    /***** MethodName: _PushScores 
     * Params: String userId -> UserId of the user
     * 			String gameLevel -> same as above
     * 			int totalRaceCount -> total number of previous race counts played by user
     * 			int firstPositionCount -> no of races user finished in the first place
     * 			int secondPositionCount -> no of races user finished in the second place
     * 			int thirdPositionCount -> no of races user finished in the third place
     * 			int fourthPositionCount -> no of races user finished in the fourth place
     * Overview: Registers user entry with the given user id.	
     */
    public void PushScores(string _userId,string _gameLevel,int _raceCount ,int _position1 ,int _position2,int _position3, int _position4)
    {
        Debug.Log("PUSHSCORESCOROUTINE CALLED from NMA2WEBSERVICES");
        StartCoroutine (_PushScores(_userId,_gameLevel,_raceCount,_position1,_position2,_position3,_position4));
    }

    private IEnumerator _PushScores(string _userId, string _gameLevel , int _raceCount , int _position1 , int _position2, int _position3, int _position4)
    {
        string url = serverUrl + "/nma2/pushScore";
        Hashtable data = new Hashtable();
        data.Add("userId",_userId);
        data.Add("gameLevel",_gameLevel);
        // Counts are sent as given; nothing here checks that the four position counts add up to
        // totalRaceCount or are non-negative.
        data.Add("totalRaceCount",_raceCount );
        data.Add("firstPositionCount",_position1);
        data.Add("secondPositionCount",_position2 );
        data.Add("thirdPositionCount",_position3);
        data.Add("fourthPositionCount",_position4);

        string JSONStr = easy.JSON.JsonEncode(data);
        Debug.Log ("_PushScores JSON QUERY PARAMETERS = " + JSONStr);
        byte[] pData = Encoding.ASCII.GetBytes(JSONStr);

        Dictionary<string,string> headers = new Dictionary<string, string> ();
        headers.Add ("Content-Type", contentType);
        headers.Add ("Authorization", authorization);
        headers.Add("Accept", contentType);

        WWW www = new WWW (url, pData, headers);
        yield return www;
        Debug.Log("PUSHSCORESWEB CALLED from COROUTINE");
        if (string.IsNullOrEmpty (www.error))
        {
            if (onPushScoresComplete != null)
            {
                onPushScoresComplete(www.text);
            }
            Debug.Log ("_PushScores RESPONCE = " + www.text);
        }
        else
        {
            Debug.LogError ("_PushScores Error" + www.error);
            if (onPushScoresFailed != null) {
                onPushScoresFailed(www.error);
            }
        }

        yield return null;
    }

    /***** MethodName: _UpdateRaces 
     * Params: String userId -> UserId of the user
     * 			String gameLevel -> same as above
     * 			int totalRaceCount -> total number of previous race counts played by user
     * 			
     * Overview: Updates the race count of the user to the database	
     */
    public void UpdateRaces(string _userId, string _gameLevel, int _raceCount)
    {
        StartCoroutine(_UpdateRaces(_userId, _gameLevel, _raceCount));
    }

    /// <summary>
    /// Posts only userId, gameLevel and totalRaceCount to updateRaceCount, with the same headers
    /// and event handling as the other calls.
    /// </summary>
    private IEnumerator _UpdateRaces(string _userId, string _gameLevel, int _raceCount)
    {
        string url = serverUrl + "/nma2/updateRaceCount";
        Hashtable data = new Hashtable();
        data.Add("userId", _userId);
        data.Add("gameLevel", _gameLevel);
        data.Add("totalRaceCount", _raceCount);
        
        string JSONStr = easy.JSON.JsonEncode(data);
        Debug.Log("_UpdateRaces JSON QUERY PARAMETERS = " + JSONStr);
        byte[] pData = Encoding.ASCII.GetBytes(JSONStr);

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", contentType);
        headers.Add("Authorization", authorization);
        headers.Add("Accept", contentType);

        WWW www = new WWW(url, pData, headers);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            if (onUpdateRacesComplete != null)
            {
                onUpdateRacesComplete(www.text);
            }
            Debug.Log("_UpdateRaces RESPONCE = " + www.text);
        }
        else
        {
            Debug.LogError("_UpdateRaces Error" + www.error);
            if (onUpdateRacesFailed != null)
            {
                onUpdateRacesFailed(www.error);
            }
        }

        yield return null;
    }
    private string GetUniqueDeviceID()
    { 
        // Unity's per-device identifier, read on every call and combined with the user name to
        // form userId.
        return SystemInfo.deviceUniqueIdentifier; 
    }

    /***** MethodName: _InviteFriends 
     * Params: String payloadList -> list of all the friends selected
     *          String roomName -> room the friends are invited to
     * Overview: sends the invitation for the selected friends to the server	
     */
    public void InviteUser(string _payloadList, string _roomName)
    {


        StartCoroutine(_InviteUser(_payloadList,_roomName));
    }

    private IEnumerator _InviteUser(string _payloadList, string _roomName)
    {
        string url = serverUrl + "/nma2/inviteUsers";
        Hashtable data = new Hashtable();
        Debug.LogError("Zorin" + _payloadList);
        // userId uses PlayerData's stored user name, in the same name|device form used at
        // registration.
        data.Add("userId", PlayerData.SharedObject().GetUserName() + "|" + GetUniqueDeviceID());
        // payloadList is filled from PlayerData.SelectedFriendList, and roomName from the
        // argument; the list is JSON-encoded as it stands.
        data.Add("payloadList", PlayerData.SharedObject().SelectedFriendList);
        data.Add("roomName", _roomName);

        string JSONStr = easy.JSON.JsonEncode(data);
        Debug.Log("_InviteUser JSON QUERY PARAMETERS = " + JSONStr);
        byte[] pData = Encoding.ASCII.GetBytes(JSONStr);

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", contentType);
        headers.Add("Authorization", authorization);
        headers.Add("Accept", contentType);


        WWW www = new WWW(url, pData, headers);
        yield return www;
        // As with the other requests, exactly one of onInviteComplete or onInviteFailed is raised,
        // never both.
        if (string.IsNullOrEmpty(www.error))
        {
            if (onInviteComplete != null)
            {
                onInviteComplete(www.text);
            }
            Debug.Log("_InviteUser RESPONCE = " + www.text);
        }
        else
        {
            Debug.LogError("_InviteUser Error" + www.error);
            if (onInviteFailed != null)
            {
                onInviteFailed(www.error);
            }
        }

        yield return null;
    }

}
