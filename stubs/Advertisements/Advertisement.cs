// Stand-in for Unity Ads: an ad service, not rebuilt. Supported, ready once initialised, and a shown ad
// reports its result to the options' callback at once.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public enum DebugLevel { NONE, ERROR, WARNING, INFO, DEBUG }

		public static bool allowPrecache;
		public static DebugLevel debugLevel;

		/// <summary>Stand-in only: what a shown ad reports; Finished unless a test sets another.</summary>
		public static ShowResult showResult = ShowResult.Finished;

		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }
		public static bool isShowing { get { return false; } }

		public static void Initialize(string appId, bool testMode) { isInitialized = true; }

		public static bool isReady(string zoneId) { return isInitialized; }

		public static void Show(string zoneId, ShowOptions options)
		{
			if (options != null && options.resultCallback != null)
				options.resultCallback(showResult);
		}

		internal static void Reset()
		{
			isInitialized = false;
			showResult = ShowResult.Finished;
		}
	}
}
