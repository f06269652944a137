/*
 * Wraps one AdMob interstitial as an InterstitialAdNetwork. Initialize creates the ad, hooks its
 * loaded, failed and closed events, builds a single AdRequest and starts the first load. The AdMob
 * callbacks set the base-class IsReady and IsLoading flags and raise the LoadFail and Finished
 * events that AdManager listens to. Closing an ad raises Finished and then requests the next ad
 * with the same request.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using System;

namespace LansaDex.Ads.AdNetworks
{
	/**
	 * AdMob-specific implementation of an interstitial ad network.
	 */ 
	public sealed class AdMobNetwork : InterstitialAdNetwork
	{
        private readonly AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        /// <summary>
        /// Ad unit id handed to InterstitialAd.
        /// </summary>
        private const string ADMOB_INTERSTITIAL = "ca-app-pub-0000000000000000/0000000000";
		
		private InterstitialAd _interstitial;
		/// <summary>
		/// Built once in Initialize and reused for every later load.
		/// </summary>
		private AdRequest _request;
	
		/// <summary>
		/// Releases the native ad when this wrapper is finalized.
		/// </summary>
		~AdMobNetwork()
		{
			if(_interstitial != null)
			{
				_interstitial.Destroy();
			}
		}
		
		public override void Initialize(int id, int priority, bool isChildTargeted, bool useTestMode)
		{
			// Repeat calls return early, so no second ad is created and the handlers are not
			// attached twice.
			if(IsInitialized)
				return;
			
			// Runs first; IsChildTargeted and IsInTestMode are read below, after it.
			base.Initialize(id, priority, isChildTargeted, useTestMode);
			
			_interstitial = new InterstitialAd(ADMOB_INTERSTITIAL);
			_interstitial.AdLoaded += HandleAdmobAdLoaded;
			_interstitial.AdFailedToLoad += HandleInterstitialAdFailedToLoad;
			_interstitial.AdClosed += HandleInterstitialAdClosed;
			
			AdRequest.Builder builder = new AdRequest.Builder();
			builder.TagForChildDirectedTreatment(IsChildTargeted);
            builder.AddKeyword("game");

            if(IsInTestMode)
            {
                //Adds test device IDs
                AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
                AndroidJavaClass secureSettings = new AndroidJavaClass("android.provider.Settings$Secure");
                // Reads the device's Settings.Secure android_id through JNI. Its MD5 fingerprint
                // is registered as a test device alongside the simulator.
                string androidId = secureSettings.CallStatic<string>("getString", contentResolver, "android_id");
                
                SimpleMD5.MD5 md5 = new SimpleMD5.MD5();
                md5.Value = androidId;
                
                Debug.Log("Adding test device info to AdRequest");
                builder.AddTestDevice(AdRequest.TestDeviceSimulator);
                builder.AddTestDevice(md5.FingerPrint);
                Debug.Log("Added SIMULATOR");
                Debug.Log("Added " + md5.FingerPrint);
            }
			
			_request = builder.Build();
			
			// This first load does not go through LoadNewAd, so IsLoading is not set for it;
			// HandleAdmobAdLoaded sets IsReady when the load completes.
			_interstitial.LoadAd(_request);
			IsInitialized = true;
		}
		
		public override void ShowAd()
		{
			// Does nothing when no ad is loaded. IsReady is not cleared here; LoadNewAd clears it
			// after the ad closes.
			if(_interstitial.IsLoaded())
			{
				_interstitial.Show();
			}
		}

		public override void LoadNewAd()
		{
			// The flags are set before the request so AdManager sees a busy network and does not
			// ask it to load again.
			IsReady = false;
			IsLoading = true;
			_interstitial.LoadAd(_request);
		}
		
		public void HandleAdmobAdLoaded(object sender, EventArgs args)
		{
			IsReady = true;
			IsLoading = false;
		}
		

		public void HandleInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
        	Debug.LogError("AdMob Interstitial failed to load with message: " + args.Message);
			IsLoading = false;
			// IsReady is left unchanged; AdManager answers this event by raising the network's
			// Priority.
			RaiseLoadFail(this);
		}

		public void HandleInterstitialAdClosed(object sender, EventArgs args)
		{
        	// Finished is raised before the reload, so listeners run while IsReady is still true.
        	RaiseFinished(this);
			LoadNewAd();
		}
	}
}
