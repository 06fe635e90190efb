// Stand-in for the StartApp ad SDK: no ad network. loadAd readies one ad; showAd shows it as a line
// of standard output and uses it up.
namespace StartApp
{
	public static class StartAppWrapper
	{
		static bool ready;

		public static void loadAd()
		{
			ready = true;
		}

		public static void showAd()
		{
			if (ready)
				System.Console.WriteLine("interstitial ad");
			ready = false;
		}
	}
}
