using UnityEngine;

public class NextCharacter : MonoBehaviour {

	// The character this bundle slot offers, 1 to 14; 0 is the starting character, which is never sold.
	public int charNumber;

	public void Next()
	{
		AudioController.selection.Play ();
		charNumber = charNumber % 14 + 1;
	}
}
