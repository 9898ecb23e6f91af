/*
 * At Awake, puts the object's first six AudioSources, in attach order, into static fields any
 * script can play.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

	public static AudioSource selection, song1, song2, song3, song4, song5;

	void Awake()
	{
		AudioSource[] sources = GetComponents<AudioSource> ();
		selection = sources [0];
		song1 = sources [1];
		song2 = sources [2];
		song3 = sources [3];
		song4 = sources [4];
		song5 = sources [5];
	}
}
