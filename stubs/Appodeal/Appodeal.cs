// Stand-in for the Appodeal ad SDK: no ad network. It caches on cache, and show prints one line
// for a cached interstitial, which it then uses up.
using System;

namespace AppodealAds.Unity.Api
{
	public static class Appodeal
	{
		public const int INTERSTITIAL = 3;
		static int cached;

		public static void disableLocationPermissionCheck() { }
		public static void initialize(string appKey, int adTypes) { }
		public static bool isLoaded(int adTypes) => (cached & adTypes) != 0;
		public static bool isPrecache(int adTypes) => false;
		public static void cache(int adTypes) => cached |= adTypes;

		public static bool show(int adTypes)
		{
			if (!isLoaded(adTypes)) return false;
			cached &= ~adTypes;
			Console.WriteLine("Appodeal: interstitial shown");
			return true;
		}
	}
}
