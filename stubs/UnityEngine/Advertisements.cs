// Stand-in for Unity's ad service: every ad is a test-mode ad that is closed at once, watched to the end
// unless a test sets testResult.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static ShowResult testResult;

		public static void Show(string placementId, ShowOptions options)
		{
			Debug.Log("Ad " + placementId + ": " + testResult);
			options.resultCallback(testResult);
		}
	}
}
