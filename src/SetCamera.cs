/*
 * Points this canvas at the current main camera every frame, following camera changes.
 */
using UnityEngine;

public class SetCamera : MonoBehaviour {

	Canvas canvas;

	// Use this for initialization
	void Start () {
		canvas = gameObject.GetComponent<Canvas> ();
	}
	
	// Update is called once per frame
	void Update () {
		canvas.worldCamera = Camera.main;
	}
}
