// Stand-in for Unity's ad service (UnityEngine.Advertisements) and analytics (UnityEngine.Analytics):
// they print what they would do. Written for this project; it is not the real Unity engine or service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement {
		// Stand-in switch: when set, no placement is ready (EngineHost.Reset clears it).
		public static bool NoneReady;

		public static bool IsReady() { return !NoneReady; }
		public static bool IsReady(string placementId) { return !NoneReady; }
		public static void Show() { Show(null, null); }
		public static void Show(string placementId) { Show(placementId, null); }
		public static void Show(ShowOptions showOptions) { Show(null, showOptions); }

		// Prints "ad: <placement>" and reports Finished at once; nothing is shown and Failed is reported
		// when no placement is ready.
		public static void Show(string placementId, ShowOptions showOptions) {
			if (NoneReady) { showOptions?.resultCallback?.Invoke(ShowResult.Failed); return; }
			Console.WriteLine("ad: " + (string.IsNullOrEmpty(placementId) ? "default" : placementId));
			showOptions?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}

namespace UnityEngine.Analytics {
	public enum AnalyticsResult { Ok }

	public static class Analytics {
		public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }

		// Prints "analytics: <name>" followed by " key=value" for each parameter.
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			var line = new StringBuilder("analytics: " + customEventName);
			if (eventData != null)
				foreach (var p in eventData) line.Append(' ').Append(p.Key).Append('=').Append(Convert.ToString(p.Value, CultureInfo.InvariantCulture));
			Console.WriteLine(line);
			return AnalyticsResult.Ok;
		}
	}
}
