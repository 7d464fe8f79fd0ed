// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service that is not rebuilt: it only
// keeps what it was asked, for a run to read.
namespace UnityEngine.Advertisements {
	public static class Advertisement {
		public static string gameId;
		public static int adsShown;

		public static void Initialize (string gameId) => Advertisement.gameId = gameId;

		public static void Show () => adsShown++;

		public static class Banner {
			public static bool isShown, isLoaded;

			public static void Show () => isShown = isLoaded = true;

			public static void Hide (bool destroy = false) {
				isShown = false;
				isLoaded &= !destroy;
			}
		}
	}
}
