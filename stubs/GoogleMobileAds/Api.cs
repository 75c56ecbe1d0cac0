// Stand-in for GoogleMobileAds.Api (interstitial ads): it prints what it is asked.
using StandIn;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		AdRequest() { }

		public class Builder
		{
			public Builder() { }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class InterstitialAd
	{
		readonly string _adUnitId;

		public InterstitialAd(string adUnitId) { _adUnitId = adUnitId; }

		public void LoadAd(AdRequest request) { Engine.Print("InterstitialAd " + _adUnitId + ": ad loaded"); }
		public void Show() { Engine.Print("InterstitialAd " + _adUnitId + ": ad shown"); }
	}
}
