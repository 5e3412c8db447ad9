// Stand-in for the ads kit (AMEvents): interstitials open at once and close when the host says so; the cross button and banner are recorded.
using System;

namespace AMEvents
{
	public static class Ad
	{
		public static bool crossEnabled;
		public static event Action CrossClicked;

		public static void EnableCross (bool enable) { crossEnabled = enable; }

		// The host clicks the cross promotion.
		public static void ClickCross () { if (CrossClicked != null) CrossClicked(); }

		public static class Interstitial
		{
			public static int shown;
			public static bool isOpen;
			public static event Action Impression;
			public static event Action Finished;
			public static event Action VideoImpression;
			public static event Action VideoFinished;

			public static void ShowInterstitial ()
			{
				shown++;
				isOpen = true;
				if (Impression != null) Impression();
			}

			// The host closes the ad.
			public static void Close ()
			{
				if (!isOpen) return;
				isOpen = false;
				if (Finished != null) Finished();
			}
		}

		public static class Banner
		{
			public static bool disabled;
			public static void DisableAd () { disabled = true; }
		}
	}
}
