/*
 * Picks and shows interstitial ads from a set of network types given to the constructor. The
 * constructor builds one instance of each type by reflection, routes its finish, skip and
 * load-fail events back here, and keeps a dummy network for use when offline. ShowInterstitial
 * checks connectivity through an Android Java helper, then walks the sorted network list, waiting
 * up to two seconds on each one for a ready ad. OnAdCompleted fires at once when nothing can be
 * shown, or later when a shown ad finishes or is skipped. A network that fails to load has its
 * Priority raised by 10 and the list is re-sorted.
 */
using System.Collections.Generic;
using System.Reflection;
using LansaDex.Ads.AdNetworks;
using LansaDex.Utility;
using UnityEngine;

namespace LansaDex.Ads
{
    /**
     * Handles when/how to serve ads.
     */
    public class AdManager
    {
        /// <summary>
        /// Stays empty when no network types are given; ShowInterstitial then goes straight to
        /// OnAdCompleted.
        /// </summary>
        private List<InterstitialAdNetwork> _networks = new List<InterstitialAdNetwork>();
        private const string TEST_IP_ADDR = "8.8.8.8";
        public event AdFinishedHandler OnAdCompleted;
        private const float PING_TIMEOUT = 0.5f;
        /// <summary>
        /// Shown when there is no connectivity. It is either the first DummyAdNetwork among the
        /// given types or one built by the constructor, which is kept out of _networks; it stays
        /// null when no types are given.
        /// </summary>
        private DummyAdNetwork _dummyAd;
        
        private AndroidJavaClass _adHelper;
        private AndroidJavaClass _unityPlayer;
        /// <summary>
        /// The Unity activity, passed to the Java helper's connectivity check.
        /// </summary>
        private AndroidJavaObject _currentActivity;

        public AdManager(bool isChildTargeted, bool useTestMode, params System.Type[] networks)
        {
            Debug.Log("Starting AdManager with isChildTargeted=" + isChildTargeted + ", useTestMode=" + useTestMode);

            Debug.Log("Setting up AdHelper");
            _unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _currentActivity = _unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            _adHelper = new AndroidJavaClass("com.lansadex.javahelper.AdHelper");

            var isConnected = _adHelper.CallStatic<bool>("hasInternetConnectivity", _currentActivity);

            if(networks == null || networks.Length < 1)
            {
                Debug.LogWarning("No ad networks setup means no ads served");
            }
            else
            {
                // Ids count from 1 in the order networks are successfully built, while the
                // priority passed is the type's index in the argument array. For types [A, X, B]
                // with X rejected, A gets id 1 and priority 0, and B gets id 2 and priority 2.
                int idx = 1;                        
                _networks = new List<InterstitialAdNetwork>();                
                for(int ii = 0; ii < networks.Length; ii++)
                {                    
                    // Only types whose direct base class is InterstitialAdNetwork are accepted; a
                    // type deriving through another class is skipped without a log.
                    if(networks[ii].BaseType == typeof(InterstitialAdNetwork))
                    {                        
                        ConstructorInfo ctor = networks[ii].GetConstructor(System.Type.EmptyTypes);
                        if(ctor == null)
                        {
                            Debug.LogError("Network " + networks[ii].ToString() + " has no default constructor, skipping.");
                            continue;
                        }
                        
                        InterstitialAdNetwork network = (InterstitialAdNetwork)(ctor.Invoke(null));
                        network.Initialize(idx++, ii, isChildTargeted, useTestMode);
                        network.OnFinished += interstitialDefaultHandle;
                        network.OnSkipped += interstitialDefaultHandle;
                        network.OnLoadFail += interstitialFailHandle;
                        
                        if(_dummyAd == null && network is DummyAdNetwork)
                        {
                            _dummyAd = (DummyAdNetwork)network;
                        }                      
                        _networks.Add(network);
                    }
                }
                
                if(_dummyAd == null)
                {
                    _dummyAd = new DummyAdNetwork();
                    // The built fallback takes the next unused Id, Count + 1, and priority 10000.
                    // It gets the same handlers, so its finish or skip also raises OnAdCompleted.
                    _dummyAd.Initialize(_networks.Count + 1, 10000, isChildTargeted, useTestMode);
                    _dummyAd.OnFinished += interstitialDefaultHandle;
                    _dummyAd.OnSkipped += interstitialDefaultHandle;
                    _dummyAd.OnLoadFail += interstitialFailHandle;
                }
                
                // Sorted with the default comparer for InterstitialAdNetwork; ShowInterstitial
                // tries networks in this order.
                _networks.Sort();  
            }                    
        }
                        
        /**
         * Display interstitial if one lives in our buffer, waits on timing window of 2 seconds in desperation.
         * In practice, since one interstitial will most likely be buffered, this is well under the timing window.
         * If no ads to show or no connections, goes directly to AdCompleted event.
         */
        public void ShowInterstitial()
        {
            Debug.Log("Playing with JNI to get some connection state info");
            // Checked on every call, so connectivity changes since construction are taken into
            // account.
            bool isConnected = (_adHelper != null && _adHelper.CallStatic<bool>("hasInternetConnectivity",_currentActivity));
            Debug.Log("Connected? " + isConnected);
            
            // Offline with a dummy: OnAdCompleted comes later from the dummy's finish or skip
            // event. With no dummy, control falls through and the empty list leads straight to
            // OnAdCompleted.
            if(!isConnected && _dummyAd != null)
            {
                _dummyAd.ShowAd();
                return;
            }

            bool noAd = true;
            SimpleTimer timer = new SimpleTimer(2f);
            foreach(InterstitialAdNetwork network in _networks)
            {    
                Debug.Log("Trying to get ad from " + network.GetType().ToString());
               
                timer.Start();
                // Spins on the calling thread until the network reports ready or the timer
                // expires, so one call can take about two seconds for each network that is not
                // ready.
                while(noAd && !timer.IsExpired && !network.IsReady) {}
                timer.Stop();

                // The first ready network is shown, and the break keeps any other network from
                // being shown in the same call.
                if(network.IsReady && noAd)
                {
                    Debug.Log("Ad should be ready, attempting to show");
                    network.ShowAd();
                    noAd = false;
                    break;
                }
                else if(!network.IsReady && !network.IsLoading)                
                {
                    // Only networks that are neither ready nor already loading are asked to load,
                    // so they may have an ad buffered on a later call.
                    Debug.Log("Ad not ready, moving to next network");
                    network.LoadNewAd();        
                }
            }
            
            if(noAd)
            {
                Debug.Log("No ads found to display");
                // Nothing was shown in this call, so listeners are told right away instead of
                // waiting for an ad event.
                raiseAdCompleted();
            }            
        }
        
        /// <summary>
        /// Handles both OnFinished and OnSkipped. It queues the next ad on that network before
        /// telling listeners, so the ad can be buffered before the next ShowInterstitial.
        /// </summary>
        private void interstitialDefaultHandle(object sender, System.EventArgs e)
        {
            if(sender is InterstitialAdNetwork)
            {
                ((InterstitialAdNetwork)sender).LoadNewAd();
                raiseAdCompleted();
            }
        }

        /**
         * Invokes the OnAdCompleted event with default args.
         */ 
        private void raiseAdCompleted()
        {
            // With no subscribers nothing happens; listeners receive null event args.
            if(OnAdCompleted != null)
                OnAdCompleted(this, null);
        }
        
        private void interstitialFailHandle(object sender, System.EventArgs e)
        {   
            if(sender is InterstitialAdNetwork)
            {
                InterstitialAdNetwork network = (InterstitialAdNetwork)sender;
                // The sender is matched by Id, not by reference.
                int idx = _networks.FindIndex((InterstitialAdNetwork other) => other.Id == network.Id);                
                // Each failure adds 10, so a network at priority 1 goes to 11 after one failure
                // and 21 after two. Re-sorting lets the comparer see the new value.
                _networks[idx].Priority += 10;
                _networks.Sort();  
            }
        }
    }
}
