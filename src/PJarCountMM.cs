/*
 * Shows the diamond count on its Text at Awake and whenever ChangeCount is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class PJarCountMM : MonoBehaviour {

	static Text count;

	void Awake()
	{
		count = GetComponent<Text> ();
		ChangeCount ();
	}

	public static void ChangeCount()
	{
		count.text = PersistentData.instance.diaCount.ToString ();
	}
}
