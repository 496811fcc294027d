// Stand-in for the Facebook SDK (sign-in service): Init calls back; a login succeeds with the profile
// that the setting Engine.facebook gives ("id,name,email", or "id,name" without an email), else it is
// cancelled; FB.API("/me...") answers that profile.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }

    class result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        internal static void reset() { IsInitialized = false; IsLoggedIn = false; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            IsLoggedIn = profile() != null;
            Console.WriteLine("facebook: login " + (IsLoggedIn ? "accepted" : "cancelled"));
            // Accepted or cancelled, the callback gets the same result at once, with no error and
            // no data; the SDK's login result also reports Cancelled and carries the access token.
            callback(new result());
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            var p = profile();
            var r = new result();
            if (!IsLoggedIn || p == null || !query.StartsWith("/me", StringComparison.Ordinal)) r.Error = "not logged in";
            else
            {
                r.ResultDictionary["id"] = p[0];
                r.ResultDictionary["name"] = p[1];
                if (p.Length == 3) r.ResultDictionary["email"] = p[2];
            }
            callback(r);
        }

        static string[] profile()
        {
            var p = Engine.facebook?.Split(',');
            return p != null && p.Length >= 2 && p.Length <= 3 ? p : null;
        }
    }
}
