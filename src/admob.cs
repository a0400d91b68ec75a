/*
 * Wraps the Fyber ad SDK for interstitial and rewarded video ads. Availability callbacks cache one
 * ready Ad per format, and clear it when the SDK reports none. The show methods start the cached
 * ad and drop it, and the request methods ask for a new ad only when nothing is cached. For
 * rewarded videos, the finish callback raises OnRewardCompleted or OnRewardClosed once per
 * showing, guarded by isRewardCompleted, which the start callback resets. The SDK callbacks are
 * attached in OnEnable and detached in OnDisable.
 */
using System;
using UnityEngine;
using FyberPlugin;
using UnityEngine.SceneManagement;

public class Admob : MonoBehaviour
{
    /// <summary>
    /// Raised with null sender and arguments when a rewarded video closes after being watched to
    /// the end.
    /// </summary>
    public EventHandler<EventArgs> OnRewardCompleted;
    public EventHandler<EventArgs> OnRewardClosed;

    private InterstitialRequester interstitialRequester;
    private Ad interstitialAd;
    private RewardedVideoRequester rewardedVideoRequester;
    private Ad rewardedVideoAd;
    /// <summary>
    /// False from the moment a rewarded video starts and set true by its first finish result, so a
    /// repeated finish report raises neither event again.
    /// </summary>
    bool isRewardCompleted;
    // Start is called before the first frame update
    void Start()
    {
        // Consent is reported as not given before the SDK is started.
        User.SetGdprConsent(false);

        // Subscribes before the SDK starts so no availability callback is missed; Unity's own
        // OnEnable ran before Start, and OnEnable drops that subscription before adding its own.
        OnEnable();
        Fyber.With("YOUR_FYBER_APP_ID").WithSecurityToken("YOUR_FYBER_SECURITY_TOKEN").Start();
       interstitialRequester = InterstitialRequester.Create();
       // Turns off the SDK's own completion notice to the user for rewarded videos.
       rewardedVideoRequester = RewardedVideoRequester.Create().NotifyUserOnCompletion(false);
    }
    void OnEnable()
    {
        // Detaching first means repeated enabling never leaves a handler attached twice.
        OnDisable();
        FyberCallback.AdAvailable += OnAdAvailable;
        FyberCallback.AdNotAvailable += OnAdNotAvailable;
        FyberCallback.RequestFail += OnRequestFail;
        FyberCallback.AdStarted += OnAdStarted;
        FyberCallback.AdFinished += OnAdFinished;

    }
    void OnDisable()
    {
        FyberCallback.AdAvailable -= OnAdAvailable;
        FyberCallback.AdNotAvailable -= OnAdNotAvailable;
        FyberCallback.RequestFail -= OnRequestFail;
        FyberCallback.AdStarted -= OnAdStarted;
        FyberCallback.AdFinished -= OnAdFinished;
    }

    //from callback //
    public void OnNativeExceptionReceivedFromSDK(string message)
    {
     
    }

    private void OnAdAvailable(Ad ad) {
        switch (ad.AdFormat) {
                    case AdFormat.INTERSTITIAL:
                        interstitialAd = ad;
                        break;
                    case AdFormat.REWARDED_VIDEO:
                        rewardedVideoAd = ad;
                        break;
        }
    }

    private void OnAdNotAvailable(AdFormat adFormat) {
        switch (adFormat) {
                    case AdFormat.INTERSTITIAL:
                        interstitialAd = null;
                        break;
                    case AdFormat.REWARDED_VIDEO:
                        rewardedVideoAd = null;
                        break;
                }
    }

        /// <param name="error">The reason for the error.</param>
    private void OnRequestFail(RequestError error) {

    }

    public void RequestBanner()
    {
        return;
        
    }

    public void bannerVisisble(bool status)
    {
        return;
    }

    public void RequestInterstitial() 
    {
        if (interstitialAd == null)
        {
            interstitialRequester.Request();
        }
    }

    public void showInterstitialAd()
    {

        if(interstitialAd != null){
             interstitialAd.Start();
             // Clearing the field makes the next call request a fresh ad instead of starting this
             // one again.
             interstitialAd = null;

        }else{
            // With nothing cached, this call only starts a request; a later call shows the ad once
            // the SDK reports it available.
            RequestInterstitial();
        }
    }
    

    /* Rewarded Video */
    public void RequestRewardVideo()
    {
        if (rewardedVideoAd == null)
            {
                rewardedVideoRequester.Request();
            }

    }

    public void showRewardVideo()
    {
        // Unlike the interstitial, showing with nothing cached does nothing and does not request
        // an ad.
        if (rewardedVideoAd != null) {
                rewardedVideoAd.Start();
                rewardedVideoAd = null;
        }
    }

    public bool isRewardVideoAvailable()
    {

        return rewardedVideoAd != null;
    }
        
    private void OnAdStarted(Ad ad) {
        if (ad.AdFormat == AdFormat.REWARDED_VIDEO) {
            rewardedVideoAd = null;
            isRewardCompleted = false;
        }
    }

    private void OnAdFinished(AdResult result) {
        if (result.AdFormat == AdFormat.REWARDED_VIDEO) {
            Debug.Log("Rewarded video closed with result: " + result.Status + " and message: " + result.Message);

            // Other messages, including "ERROR", raise neither event and leave isRewardCompleted
            // unchanged.
            switch (result.Message){
                                case "CLOSE_FINISHED":
                                    if (!isRewardCompleted) {
                                         OnRewardCompleted(null, null);
                                    }
                                    isRewardCompleted = true;
                                    break;
                                case "CLOSE_ABORTED":
                                if(!isRewardCompleted){
                                    OnRewardClosed(null, null);
                                }
                                    isRewardCompleted = true;
                                    break;
                                case "ERROR":
                                    break;

                            }
        }
    }
}
