// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service that is not rebuilt. FB.Init
// answers on the next frame; login signs in the person in the settings FB_USER_ID, FB_USER_NAME and
// FB_USER_EMAIL, and is cancelled without FB_USER_ID. A picture is a blank 128x128 texture; every
// Graph call fails when no one is signed in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod { GET, POST }

    public interface ILoginResult { }

    public interface IGraphResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        Texture2D Texture { get; }
    }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public Texture2D Texture { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        internal static void Reset()
        {
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null) =>
            Engine.After(null, 0, () =>
            {
                IsInitialized = true;
                onInitComplete();
            });

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var id = Setting("FB_USER_ID");
            AccessToken.CurrentAccessToken = id == null ? null : new AccessToken { UserId = id };
            // The callback runs before this returns, with no dialog; the Facebook SDK calls it
            // after the login dialog closes.
            callback(new Result());
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            var result = new Result();
            if (!IsLoggedIn) result.Error = "Not signed in";
            else if (!query.StartsWith("/me")) result.Texture = new Texture2D(128, 128);
            else
            {
                result.ResultDictionary["id"] = AccessToken.CurrentAccessToken.UserId;
                result.ResultDictionary["name"] = Setting("FB_USER_NAME") ?? string.Empty;
                if (Setting("FB_USER_EMAIL") is string email) result.ResultDictionary["email"] = email;
            }
            callback(result);
        }

        static string Setting(string name) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } value ? value : null;
    }
}
