// Stand-in for the Unity Ads service: there is no ad network here, so no ad is shown; it says so
// and still calls back, as a failed ad does.
namespace UnityEngine.Advertisements;

public enum ShowResult { Failed }

public class ShowOptions
{
	public Action<ShowResult> resultCallback;
}

public static class Advertisement
{
	static bool initialized;
	public static bool isSupported => true;
	public static bool isReady() => initialized;

	public static void Initialize(string gameId, bool testMode)
	{
		initialized = true;
		Debug.Log("Ads: initialized " + gameId);
	}

	public static void Show(string placementId, ShowOptions showOptions)
	{
		Debug.Log("Ads: no ad service here, nothing shown");
		showOptions.resultCallback(ShowResult.Failed);
	}
}
