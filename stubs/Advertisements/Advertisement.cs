// Stand-in for Unity Ads (UnityEngine.Advertisements): ready once initialised; Show plays no video and answers Finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static string gameId;

        /// <summary>
        /// Always false in this stub; Unity Ads gives true while an ad is playing.
        /// </summary>
        public static bool isShowing { get { return false; } }

        public static void Initialize(string appId)
        {
            gameId = appId;
        }

        public static bool IsReady(string placementId)
        {
            return gameId != null;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("Ad shown: " + placementId);
            showOptions.resultCallback(ShowResult.Finished);
        }
    }
}
