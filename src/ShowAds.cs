/*
 * Shows the "rewardedVideo" ad in two ways that differ only in the callback chosen. A finished
 * reward ad adds 500 diamonds and saves at once. A skipped one goes to LoadLevel.AdSkipped, and a
 * failed one shows an error pop-up.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class ShowAds : MonoBehaviour {

	public void ShowRewardedAd()
	{
		ShowOptions options = new ShowOptions ();
		options.resultCallback = HandleRewardedResult;
		Advertisement.Show ("rewardedVideo", options);
	}

	public void ShowShieldAd()
	{
		ShowOptions options = new ShowOptions ();
		options.resultCallback = HandleShieldResult;
		Advertisement.Show ("rewardedVideo", options);
	}

	void HandleRewardedResult(ShowResult result)
	{
		if (result == ShowResult.Finished)
		{
			PersistentData.instance.diaCount += 500;
			PersistentData.instance.SaveGameData (PersistentData.instance.difficulty);
		}
		else if (result == ShowResult.Skipped)
		{
			LoadLevel.AdSkipped ();
		}
		else if (result == ShowResult.Failed)
		{
			PopUpManager.instance.NewPopUp ("Error!", "The ad failed to show. Please try again later.");
		}
	}

	void HandleShieldResult(ShowResult result)
	{
		if (result == ShowResult.Finished)
		{
			// The flag is only set in memory here, with no save.
			PersistentData.instance.startWithShield = true;
		}
		else
		{
			Debug.Log ("Shield ad not finished.");
		}
	}
}
