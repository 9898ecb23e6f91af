/*
 * Backs two buttons: one opens the Android share sheet with a fixed subject and message, the other
 * opens the game's store listing, and both play the selection sound first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShareAndRate : MonoBehaviour {

	string subject = "Archer Dash 2";
	string body = "Check out Archer Dash 2! It's a really fun and challenging game! https://play.google.com/store/apps/details?id=com.VelleDor.ArcherDashII";

	IEnumerator ShareAndroidText()
	{
		yield return new WaitForEndOfFrame();

		// Builds a plain-text ACTION_SEND intent through the Java bridge, wraps it in a chooser
		// titled Share Via and starts it from Unity's current activity.
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);

		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
		currentActivity.Call("startActivity", jChooser);
	}

	public void OnTextSharingClick()
	{
		AudioController.selection.Play ();
		StartCoroutine(ShareAndroidText());
	}

	public void RateUs()
	{
		AudioController.selection.Play ();
		// The market scheme hands the request to the device's store app.
		Application.OpenURL("market://details?id=com.VelleDor.ArcherDashII");
	}

}
