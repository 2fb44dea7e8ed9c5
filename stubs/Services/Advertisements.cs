// Stand-in for the Unity Ads service (UnityEngine.Advertisements): every ad plays to the end, unless a test sets the result of the next ads or empties the inventory.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		// Test hook: the result the next ads end with (Finished unless a test sets another).
		public static ShowResult nextResult = ShowResult.Finished;
		// Test hook: whether an ad is there to show (true unless a test empties the inventory).
		public static bool hasAds = true;

		/// <summary>
		/// Always true here; Unity Ads reports false on unsupported platforms.
		/// </summary>
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
			Debug.Log("Ads initialized for game " + gameId);
		}

		public static bool IsReady(string placementId)
		{
			return isInitialized && hasAds;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = nextResult;
			Debug.Log("Ad " + placementId + " shown: " + result);
			NextFrame.Run(() => options.resultCallback(result));
		}
	}
}
