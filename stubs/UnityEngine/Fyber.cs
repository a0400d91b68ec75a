// Stand-in for the Fyber ad SDK (FyberPlugin), an ad service that is not rebuilt: every request is
// filled at once, and an ad that starts prints that it shows, then finishes with "CLOSE_FINISHED".
using System;
using UnityEngine;

namespace FyberPlugin
{
    public enum AdFormat { INTERSTITIAL, REWARDED_VIDEO }

    public class RequestError { }

    public class AdResult
    {
        public AdFormat AdFormat;
        public string Status = "OK", Message;
    }

    public class Ad
    {
        public AdFormat AdFormat { get; internal set; }

        public void Start()
        {
            Debug.Log("Ad shows: " + AdFormat);
            // Both callbacks fire before Start returns; the Fyber SDK reports them as the ad plays
            // and closes.
            FyberCallback.AdStarted?.Invoke(this);
            FyberCallback.AdFinished?.Invoke(new AdResult { AdFormat = AdFormat, Message = "CLOSE_FINISHED" });
        }
    }

    public static class FyberCallback
    {
        public static Action<Ad> AdAvailable, AdStarted;
        public static Action<AdFormat> AdNotAvailable;
        public static Action<RequestError> RequestFail;
        public static Action<AdResult> AdFinished;

        internal static void Reset()
        {
            AdAvailable = AdStarted = null;
            AdNotAvailable = null;
            RequestFail = null;
            AdFinished = null;
        }
    }

    public class InterstitialRequester
    {
        public static InterstitialRequester Create() => new();
        public void Request() => FyberCallback.AdAvailable?.Invoke(new Ad { AdFormat = AdFormat.INTERSTITIAL });
    }

    public class RewardedVideoRequester
    {
        public static RewardedVideoRequester Create() => new();
        public RewardedVideoRequester NotifyUserOnCompletion(bool notify) => this;
        public void Request() => FyberCallback.AdAvailable?.Invoke(new Ad { AdFormat = AdFormat.REWARDED_VIDEO });
    }

    public static class User
    {
        public static void SetGdprConsent(bool consent) { }
    }

    public class Fyber
    {
        public static Fyber With(string appId) => new();
        public Fyber WithSecurityToken(string securityToken) => this;
        public void Start() { }
    }
}
