// Stands in for the Prime31 analytics and ads plug-in (FlurryAnalytics, FlurryAds): a plain stand-in written from src/'s calls that logs each call.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31 {
	public enum FlurryAdPlacement { INTERSTITIAL_OVERALL }

	public static class FlurryAnalytics {
		public static void startSession(string apiKey, bool enableCrashReporting) { log("startSession", apiKey, enableCrashReporting); }
		public static void logEvent(string eventName) { log("logEvent", eventName); }
		public static void logEvent(string eventName, Dictionary<string, string> parameters) {
			log("logEvent", eventName, string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value)));
		}

		// "flurry CALL arg arg …"
		internal static void log(string call, params object[] args) {
			Engine.Print("flurry " + call + " " + string.Join(" ", args));
		}
	}

	public static class FlurryAds {
		public static void enableAds(bool testMode) { FlurryAnalytics.log("enableAds", testMode); }
		public static void fetchAdsForSpace(string space, FlurryAdPlacement placement) { FlurryAnalytics.log("fetchAdsForSpace", space, placement); }
		public static void displayAd(string space, FlurryAdPlacement placement, long timeout) { FlurryAnalytics.log("displayAd", space, placement, timeout); }
	}
}
