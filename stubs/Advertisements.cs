// Stand-in for the ad service (UnityEngine.Advertisements): no ad is played; Show logs the placement and
// reports the result that the host chose, Finished unless it set another.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static string gameId;
        public static ShowResult result = ShowResult.Finished;

        public static void Initialize(string id)
        {
            gameId = id;
            Debug.Log("Ads: initialized with game id " + id);
        }

        public static bool IsReady(string placementId) => !string.IsNullOrEmpty(gameId);

        public static void Show(string placementId, ShowOptions options = null)
        {
            Debug.Log("Ads: showing " + placementId);
            options?.resultCallback?.Invoke(result);
        }
    }
}
