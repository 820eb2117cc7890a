// Stand-in for the Unity Ads service (UnityEngine.Advertisements). No ad is fetched or shown:
// the service is supported, once initialized an ad is ready and Show answers Finished. Only a
// test's own call sets `supported`, `ready` or `result` to another value.
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool allowPrecache;
		public static bool supported = true;
		public static bool ready = true;
		public static ShowResult result = ShowResult.Finished;

		public static bool isSupported
		{
			get { return supported; }
		}

		public static bool isInitialized { get; private set; }

		public static void Initialize(string appId, bool testMode)
		{
			isInitialized = true;
		}

		public static bool isReady()
		{
			return isInitialized && ready;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			Console.WriteLine("Advertisement.Show: " + result);
			// Calls back at once with the set result; Unity Ads first shows an ad.
			options.resultCallback(result);
		}
	}

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}
}
