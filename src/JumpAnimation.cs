/*
 * Lets static callers play "Jump" on the Animator stored by the latest Awake.
 */
using UnityEngine;

public class JumpAnimation : MonoBehaviour {

	static Animator anim;

	void Awake()
	{
		anim = GetComponent<Animator> ();
	}

	public static void StartAnimation()
	{
		anim.Play ("Jump");
	}
}
