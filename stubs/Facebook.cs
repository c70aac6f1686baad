// Stand-in for the social sign-in SDK (Facebook.Unity): no dialog and no network. It signs in the account
// that the host gave it and answers the Graph API queries that the game asks from that account.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod { GET }

    public interface ILoginResult
    {
        string Error { get; }
    }

    public interface IGraphResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        Texture2D Texture { get; }
    }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
        public Texture2D Texture { get; set; }
    }

    public static class FB
    {
        /// <summary>The account that the sign-in dialog logs in ("id", "name", "email"), set by the host; none: no login.</summary>
        public static Dictionary<string, object> account;
        static Action<bool> hideUnity;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        internal static void Reset()
        {
            account = null;
            hideUnity = null;
            IsInitialized = IsLoggedIn = false;
        }

        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            hideUnity = onHideUnity;
            onInitComplete();
        }

        public static void ActivateApp() => Debug.Log("FB: app activated");

        /// <summary>
        /// Calls back before returning, with an error unless Init has run and the host set an
        /// account; the real SDK opens a sign-in dialog and answers later.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            hideUnity?.Invoke(false);
            Debug.Log("FB: sign-in dialog open, time scale " + Time.timeScale);
            hideUnity?.Invoke(true);
            IsLoggedIn = IsInitialized && account != null;
            callback(new Result { Error = IsLoggedIn ? null : "no account signed in" });
        }

        public static void LogOut() => IsLoggedIn = false;

        public static void API(string query, HttpMethod method, Action<IGraphResult> callback)
        {
            Result result = new Result();
            int start = query.IndexOf('?');
            NameValueCollection parameters = HttpUtility.ParseQueryString(start < 0 ? "" : query.Substring(start + 1));
            if (!IsLoggedIn) result.Error = "not logged in";
            else if (query.StartsWith("/me/picture")) result.Texture = new Texture2D(int.Parse(parameters["width"]), int.Parse(parameters["height"]));
            else
                foreach (string field in (parameters["fields"] ?? "id,name").Split(','))
                    if (account.TryGetValue(field, out object value)) result.ResultDictionary[field] = value;
            callback(result);
        }
    }
}
