/*
 * Shows one shared pop-up panel found by name: a message with an Exit button, or a yes/no question
 * whose answer goes to a stored callback. Showing grows the panel, types the message through
 * AnimateText, then grows the buttons, all on unscaled time so it still animates when the time
 * scale is zero. In the scene named Level, pop-ups appear only while the player is dead or the
 * game is paused, and the Menu canvas stays hidden until HidePopUp restores it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;

public class PopUpManager : MonoBehaviour {

	ArcherController player;
	Canvas canvas;
	Action<bool> callback;
	GameObject popUp;
	RectTransform popUpTran;
	Text title;
	Text message;
	public static PopUpManager instance = null;
	bool isComplete = false;
	RectTransform exitImg;
	RectTransform yesImg;
	RectTransform noImg;
	Button exit;
	Button yes;
	Button no;
	public IEnumerator coroutine;
	public int deathCount = 0;

	/// <summary>
	/// Keeps the first instance across scenes and binds the panel's child Text, Button and
	/// RectTransform parts by name; without an object named PopUp these lookups throw.
	/// </summary>
	void OnEnable()
	{
		if(instance == null)
		{
			DontDestroyOnLoad (gameObject);
			instance = this;
		}
		else
		{
			Destroy (gameObject);
		}
		popUp = GameObject.Find ("PopUp");
		popUpTran = popUp.GetComponent<RectTransform> ();
		title = popUp.transform.FindChild ("PopTitle").GetComponent<Text>();
		message = popUp.transform.FindChild ("Message").GetComponent<Text>();
		exit = popUp.transform.FindChild ("Exit").GetComponent<Button>();
		yes = popUp.transform.FindChild ("Yes").GetComponent<Button>();
		no = popUp.transform.FindChild ("No").GetComponent<Button>();
		exitImg = popUp.transform.FindChild ("Exit").GetComponent<RectTransform>();
		yesImg = popUp.transform.FindChild ("Yes").GetComponent<RectTransform>();
		noImg = popUp.transform.FindChild ("No").GetComponent<RectTransform>();
	}

	/// <summary>
	/// Outside Level the pop-up always shows and replaces any running one; in Level it is dropped
	/// unless the player is dead or the game is paused.
	/// </summary>
	public void NewPopUp(string titleString, string messageString)
	{
		Scene thisScene = SceneManager.GetActiveScene ();
		coroutine = ShowNewPopUp (titleString, messageString);
		if (thisScene.name != "Level")
		{
			StopAllCoroutines ();
			StartCoroutine (coroutine);
		}
		else {
			ArcherController playerArcher = GameObject.Find ("Player").GetComponent<ArcherController> ();
			PauseGame pauseGame = FindObjectOfType<PauseGame>();
			canvas = GameObject.Find ("Menu").GetComponent<Canvas> ();
			if (playerArcher != null && pauseGame != null) {			
				if (playerArcher.dead || pauseGame.paused) {
					if (canvas != null) {
						canvas.enabled = false;
					}
					StopAllCoroutines ();
					StartCoroutine (coroutine);
				}
			}
		}
	}

	/// <summary>
	/// Same gating as NewPopUp; the callback is stored only when the pop-up actually shows, so a
	/// dropped request keeps the previous callback.
	/// </summary>
	public void NewInterPopUp(string titleString, string messageString, Action<bool> callback)
	{
		Scene thisScene = SceneManager.GetActiveScene ();
		coroutine = ShowNewInterPopUp (titleString, messageString);
		if (thisScene.name != "Level")
		{
			StopAllCoroutines ();
			StartCoroutine (coroutine);
			this.callback = callback;
		}
		else {
			ArcherController playerArcher = GameObject.Find ("Player").GetComponent<ArcherController> ();
			PauseGame pauseGame = FindObjectOfType<PauseGame>();
			canvas = GameObject.Find ("Menu").GetComponent<Canvas> ();
			if (playerArcher != null && pauseGame != null) {				
				if (playerArcher.dead || pauseGame.paused) {
					if (canvas != null) {
						canvas.enabled = false;
					}
					StopAllCoroutines ();
					StartCoroutine (coroutine);
					this.callback = callback;
				}
			}
		}
	}

	public IEnumerator ShowNewPopUp(string titleString, string messageString)
	{
		// Hide starts HidePopUp by name, which is what lets this string-based stop cancel it.
		StopCoroutine ("HidePopUp");
		title.text = " ";
		message.text = " ";
		exitImg.localScale = new Vector3 (0, 0, 0);
		yesImg.localScale = new Vector3 (0, 0, 0);
		noImg.localScale = new Vector3 (0, 0, 0);
		title.text = titleString;
		isComplete = false;

		float i = 0;
		popUpTran.localScale = new Vector3 (0, 0, 0);
		// Grows by 6 per unscaled second, reaching full size in about a sixth of a second; the
		// loop can overshoot, hence the exact reset after it.
		while (popUpTran.localScale.x < 1)
		{
			i += 6 * Time.unscaledDeltaTime;
			popUpTran.localScale = new Vector3 (i, i, i);
			yield return 0;
		}
		popUpTran.localScale = new Vector3 (1, 1, 1);
		i = 0;
		message.text = " ";
		StartCoroutine(AnimateText(messageString));
		// isComplete is the handshake with AnimateText; it is reset before and after so a stale
		// flag cannot skip this wait.
		while (!isComplete)
		{
			yield return 0;
		}
		isComplete = false;
		// The Exit button grows to scale 2 at 10 per second, taking about 0.2 s.
		while (exitImg.localScale.x < 2)
		{
			i += 10 * Time.unscaledDeltaTime;
			exitImg.localScale = new Vector3 (i, i, i);	
			yield return 0;
		}
		i = 0;
		exitImg.localScale = new Vector3 (2, 2, 1);
	}

	public IEnumerator ShowNewInterPopUp(string titleString, string messageString)
	{
		StopCoroutine ("HidePopUp");
		title.text = " ";
		message.text = " ";
		exitImg.localScale = new Vector3 (0, 0, 0);
		yesImg.localScale = new Vector3 (0, 0, 0);
		noImg.localScale = new Vector3 (0, 0, 0);
		title.text = titleString;
		isComplete = false;

		float i = 0;
		popUpTran.localScale = new Vector3 (0, 0, 0);
		while (popUpTran.localScale.x < 1)
		{
			i += 8 * Time.unscaledDeltaTime;
			popUpTran.localScale = new Vector3 (i, i, i);
			yield return 0;
		}
		popUpTran.localScale = new Vector3 (1, 1, 1);
		i = 0;
		StartCoroutine(AnimateText(messageString));
		while (!isComplete)
		{
			yield return 0;
		}
		i = 0;
		// Yes and then No grow one after the other to scale 2, each taking about 0.2 s.
		while (yesImg.localScale.x < 2)
		{
			i += 10 * Time.unscaledDeltaTime;
			yesImg.localScale = new Vector3 (i, i, i);	
			yield return 0;
		}
		i = 0;
		yesImg.localScale = new Vector3 (2, 2, 1);
		while (noImg.localScale.x < 2)
		{
			i += 10 * Time.unscaledDeltaTime;
			noImg.localScale = new Vector3 (i, i, i);	
			yield return 0;
		}
		i = 0;
		noImg.localScale = new Vector3 (2, 2, 1);
	}

	public void Hide()
	{
		StopCoroutine ("HidePopUp");
		StartCoroutine("HidePopUp");
	}

	public IEnumerator HidePopUp()
	{
		float i = 1;
		// Shrinks from the current scale at 8 per second, so a half-open panel closes in half the
		// time.
		while (popUpTran.localScale.x > 0)
		{
			i = popUpTran.localScale.x - 8 * Time.unscaledDeltaTime;
			popUpTran.localScale = new Vector3 (i, i, i);
			yield return 0;
		}
		i = 0;
		popUpTran.localScale = new Vector3 (0, 0, 0);
		yesImg.localScale = new Vector3 (0, 0, 0);
		noImg.localScale = new Vector3 (0, 0, 0);
		// Shows again the Menu canvas that the Level branch hid.
		if (canvas != null) {
			canvas.enabled = true;
		}
	}
	/// <summary>
	/// Both forward the answer to the callback from NewInterPopUp, which is null until one has been
	/// shown.
	/// </summary>
	public void Yes()
	{
		callback (true);
	}

	public void No()
	{
		callback (false);
	}

	/// <summary>
	/// Adds one character per frame, so a 20-character message takes 20 frames; an empty string
	/// sets isComplete at once.
	/// </summary>
	public IEnumerator AnimateText(string strComplete)
	{
		int i = 0;
		string str = string.Empty;
		while (i < strComplete.Length)
		{
			str += strComplete[i++];
			message.text = str;
			yield return 0;
		}
		isComplete = true;
	}
}
