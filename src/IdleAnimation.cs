/*
 * Lets static callers play "Idle" on the Animator stored by the latest Awake.
 */
using UnityEngine;

public class IdleAnimation : MonoBehaviour {

	static Animator anim;

	void Awake()
	{
		anim = GetComponent<Animator> ();
	}

	public static void StartAnimation()
	{
		anim.Play ("Idle");
	}
}
