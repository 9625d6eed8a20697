// Plain stand-ins for the ad SDKs: GoogleMobileAds.Api (interstitials) and UnityEngine.Advertisements
// (rewarded videos). No ad is fetched; a shown ad prints that it showed and reports back at once.
using System;

namespace GoogleMobileAds.Api {
	public class AdRequest {
		public class Builder {
			public AdRequest Build() => new AdRequest();
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs { }

	public class CustomNativeEventArgs : EventArgs { }

	public class InterstitialAd {
		bool loaded;
		public event EventHandler<EventArgs> OnAdClosed;
		public InterstitialAd(string ad_unit) { }
		public void LoadAd(AdRequest request) { loaded = true; }
		public bool IsLoaded() => loaded;
		public void Show() {
			Console.WriteLine("interstitial ad shown");
			loaded = false;
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
		public void Destroy() { loaded = false; }
	}
}

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool IsReady(string placement) => true;
		public static void Show(string placement, ShowOptions options) {
			Console.WriteLine("rewarded video shown: " + placement);
			options.resultCallback(ShowResult.Finished);
		}
	}
}
