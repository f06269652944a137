/*
 * Wraps Unity Ads as an interstitial network. The constructor records whether the platform
 * supports Unity Ads. Initialize configures and starts the SDK once. ShowAd plays the zone's ad
 * only when the SDK is initialized, the zone is ready and nothing is already showing. The result
 * callback turns the SDK's outcome into the base class's Finished, Skipped or LoadFail events, and
 * it is attached to the show options only in Initialize, so Initialize must run before ShowAd.
 */
using LansaDex.Ads;
using UnityEngine;

namespace LansaDex.Ads.AdNetworks
{
    public sealed class UnityAdsNetwork : InterstitialAdNetwork
    {
        private const string        UNITY_APP_ID        = "YOUR_UNITY_ADS_GAME_ID";
        private const string        UNITYADS_INTERSTITIAL = "defaultVideoAndPictureZone";
        /// <summary>
        /// A single options object is reused for every Show call, so each show reports back through
        /// the same resultCallback.
        /// </summary>
        private UnityEngine.Advertisements.ShowOptions _unityOptions;
        private bool _isSupported;

        public UnityAdsNetwork() : base()
        {
            _unityOptions = new UnityEngine.Advertisements.ShowOptions();
            // Read once at construction; Initialize branches on this cached value.
            _isSupported = UnityEngine.Advertisements.Advertisement.isSupported;
        }

        /**************
         * PUBLIC API *
         **************/
        #region Public API

        public override void Initialize(int id, int priority, bool isChildTargeted, bool useTestMode)
        {
            if(IsInitialized)
                return;

            Debug.Log("Initializing UnityAds with allowPrecache=true, debugLevel=WARNING");

            base.Initialize(id, priority, isChildTargeted, useTestMode);

            // On an unsupported platform the network is still marked initialized but never ready,
            // so later calls to Initialize return early either way.
            if(_isSupported)
            {
                _isSupported = true;
                UnityEngine.Advertisements.Advertisement.allowPrecache = true;
                UnityEngine.Advertisements.Advertisement.debugLevel = UnityEngine.Advertisements.Advertisement.DebugLevel.WARNING;
                UnityEngine.Advertisements.Advertisement.Initialize(UNITY_APP_ID, useTestMode);
                _unityOptions.resultCallback = unityAdsResultCallback;
                // Marked ready as soon as the SDK starts; ShowAd still checks per call whether the
                // zone has an ad.
                IsReady = true;
                IsLoading = false;
                Debug.Log("Done with UnityAds initialization");
            }
            else
            {
                Debug.LogWarning("Platform does not support UnityAds.");
                IsReady = false;
                IsLoading = false;
                _isSupported = false;
            }
            IsInitialized = true;
        }

        public override void ShowAd()
        {
            // do we have an ad, if so run it
            Debug.Log("Attempting to show UnityAds Interstitial.");
            // All three checks must pass; if the zone is ready but an ad is already showing,
            // neither branch runs and nothing is logged.
            if(UnityEngine.Advertisements.Advertisement.isInitialized && UnityEngine.Advertisements.Advertisement.isReady(UNITYADS_INTERSTITIAL) && !UnityEngine.Advertisements.Advertisement.isShowing)
            {
                Debug.Log("UnityAds Interstitial ready, showing.");

                UnityEngine.Advertisements.Advertisement.Show(UNITYADS_INTERSTITIAL, _unityOptions);
            }
            else if(!UnityEngine.Advertisements.Advertisement.isReady(UNITYADS_INTERSTITIAL))
            {
                 Debug.Log("UnityAds Interstitial not ready, attempting to load.");
            }
        }

        public override void LoadNewAd()
        {

        }

        #endregion //Public API


        /***************************
         * UNITY CALLBACK HANDLERS *
         ***************************/
        #region Unity CallbackHandlers

        private void unityAdsResultCallback(UnityEngine.Advertisements.ShowResult result)
        {
            Debug.Log("UnityAd result: " + result.ToString());
            // Any result outside the three cases below raises no event.
            switch (result)
            {
                // The ad was shown and the player should receive the reward
                case UnityEngine.Advertisements.ShowResult.Finished:
                    RaiseFinished(this);
                    break;

                // The ad completed, but the player skipped the reward
                case UnityEngine.Advertisements.ShowResult.Skipped:
                    RaiseSkipped(this);
                    break;

                // The ad did not finish due to an error
                case UnityEngine.Advertisements.ShowResult.Failed:
                    // A failed show is reported through the load-fail event, because the base
                    // class offers no separate show-fail event.
                    RaiseLoadFail(this);
                    break;
            }
        }

        #endregion //Unity Callback Handlers
    }
}
