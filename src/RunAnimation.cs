/*
 * Lets static callers play "Run" on the Animator stored by the latest Awake.
 */
using UnityEngine;

public class RunAnimation : MonoBehaviour {

	static Animator anim;

	void Awake()
	{
		anim = GetComponent<Animator> ();
	}

	public static void StartAnimation()
	{
		anim.Play ("Run");
	}
}
