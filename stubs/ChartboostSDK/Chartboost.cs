// Stand-in for ChartboostSDK (interstitials, more apps): it prints what it is asked; a shown ad is closed at once.
using System;
using StandIn;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string _name;

		CBLocation(string name) { _name = name; }

		public override string ToString() { return _name; }
	}

	public class Chartboost
	{
		public static Action<CBLocation> didCloseInterstitial;
	}

	public class CBExternal
	{
		public static void cacheInterstitial(CBLocation location) { Engine.Print("Chartboost: interstitial cached at " + location); }

		public static void showInterstitial(CBLocation location)
		{
			Engine.Print("Chartboost: interstitial shown at " + location);
			Engine.Print("Chartboost: interstitial closed at " + location);
			Chartboost.didCloseInterstitial?.Invoke(location);
		}

		public static void showMoreApps(CBLocation location) { Engine.Print("Chartboost: more apps shown at " + location); }
	}
}
