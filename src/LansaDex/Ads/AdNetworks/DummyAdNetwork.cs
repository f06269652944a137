/*
 * Ad network that shows nothing: ShowAd raises Finished at once, and Initialize replaces whatever
 * priority it is given with 10000.
 */
using LansaDex.Ads;
using UnityEngine;

namespace LansaDex.Ads.AdNetworks
{
    public sealed class DummyAdNetwork : InterstitialAdNetwork
    {
        /**************
         * PUBLIC API *
         **************/
        #region Public API
        public override void Initialize(int id, int priority, bool isChildTargeted, bool useTestMode)
        {
            if (IsInitialized)
                return;

            base.Initialize(id, priority, isChildTargeted, useTestMode);

            // Set after base.Initialize, which would otherwise keep the priority that was passed
            // in.
            Priority = 10000;
        }

        public override void ShowAd()
        {
            RaiseFinished(this);
        }

        public override void LoadNewAd()
        {
           
        }
        #endregion //Public API
    }
}
