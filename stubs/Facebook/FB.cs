// Stand-in for the Facebook SDK (Facebook.Unity): sign-in of one test user and the Graph API "/me" and "/me/friends" for that user.
// Usage (as src/Fbmanager.cs does):
//   if (!FB.IsInitialized) FB.Init(onInitComplete);                          // a login before Init is refused
//   FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email" }, (ILoginResult r) => {
//       if (r.Cancelled || !string.IsNullOrEmpty(r.Error)) return;          // FB.IsLoggedIn is now true
//       FB.API("/me?fields=id,name,email", HttpMethod.GET, (IGraphResult g) => {
//           if (string.IsNullOrEmpty(g.Error)) { string id = (string)g.ResultDictionary["id"]; ... "name", "email" }
//       });
//   });
//   FB.API("/me/friends", HttpMethod.GET, ...);                               // ResultDictionary["data"]: List<object> of {"id", "name"}
//   FB.LogOut();                                                              // FB.IsLoggedIn is false again
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public delegate void InitDelegate();

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppRequestResult : IResult { }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
    }

    public static class FB
    {
        static readonly Dictionary<string, object> testUser = new Dictionary<string, object> {
            { "id", "10000000000001" }, { "name", "Test User" }, { "email", "test.user@example.com" } };
        // the test user's friends, test users too
        static readonly string[,] testFriends = { { "10000000000002", "Sana" }, { "10000000000003", "Hamza" }, { "10000000000004", "Maya" } };

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        /// <summary>
        /// Once Init has run, every login succeeds with no dialog and grants all requested
        /// permissions; the real SDK asks the user, who may cancel or decline some.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Result r = new Result { ResultDictionary = new Dictionary<string, object>() };
            if (!IsInitialized)
                r.Error = "The SDK is not initialised: call FB.Init first.";
            else
            {
                IsLoggedIn = true;
                r.ResultDictionary["user_id"] = testUser["id"];
                r.ResultDictionary["granted_permissions"] = new List<string>(permissions);
            }
            if (callback != null)
                callback(r);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result r = new Result { ResultDictionary = new Dictionary<string, object>() };
            string[] parts = query.Split('?');
            if (!IsLoggedIn)
                r.Error = "An active access token must be used to query information about the current user.";
            else if (parts[0].TrimEnd('/') == "/me/friends")
            {
                List<object> friends = new List<object>();
                for (int i = 0; i < testFriends.GetLength(0); i++)
                    friends.Add(new Dictionary<string, object> { { "id", testFriends[i, 0] }, { "name", testFriends[i, 1] } });
                r.ResultDictionary["data"] = friends;
            }
            else if (parts[0].TrimEnd('/') != "/me")
                r.Error = "Unknown path: " + parts[0];
            else
            {
                string fields = "id,name";
                foreach (string arg in parts.Length > 1 ? parts[1].Split('&') : new string[0])
                    if (arg.StartsWith("fields="))
                        fields = arg.Substring(7);
                // Fields other than id, name and email are silently left out; the Graph API
                // returns fields that exist and answers an unknown one with an error.
                foreach (string f in fields.Split(','))
                    if (testUser.ContainsKey(f))
                        r.ResultDictionary[f] = testUser[f];
            }
            // The callback runs before API returns, here and in the login, whereas the real SDK
            // calls it later, once the request completes.
            if (callback != null)
                callback(r);
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
        }
    }
}
