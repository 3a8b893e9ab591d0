// Stand-in for the StartApp ad SDK, not the SDK itself: there is no ad service here, so each call
// prints one line of what it did.
using System;

namespace StartApp {
	public static class StartAppWrapper {
		public static void loadAd() {
			Console.WriteLine("ad loaded");
		}

		public static void showAd() {
			Console.WriteLine("full-screen ad shown");
		}
	}
}
