/*
 * Handler signatures for ad completion and for interstitial finish, skip and load failure; only
 * AdFinishedHandler is public.
 */
using System;

namespace LansaDex.Ads
{
  public delegate void AdFinishedHandler(object sender, EventArgs e);

  delegate void InterstitialFinishedHandler(object sender, EventArgs e);

  delegate void InterstitialSkippedHandler(object sender, EventArgs e);
  
  delegate void InterstitialLoadFailHandler(object sender, EventArgs e);
}
