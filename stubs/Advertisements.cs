// Stands in for an ad service's UnityEngine.Advertisements: a plain stand-in written from src/'s calls.
namespace UnityEngine.Advertisements {
	public static class Advertisement {
		// No ad service here, so the game takes its "Platform not supported" branch.
		public static bool isSupported { get { return false; } }
		public static bool isInitialized { get; private set; }

		public static void Initialize(string appId, bool testMode) {
			Engine.Print("ads Initialize " + appId + " " + testMode);
			isInitialized = true;
		}
	}
}
