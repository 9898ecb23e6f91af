/*
 * Buys one character with diamonds. BuyCharacter plays the selection sound and, unless the
 * character is already unlocked, asks through PopUpManager, whose yes or no comes back to
 * OnBuyResponse.
 */
using UnityEngine;

public class UnlockScript : MonoBehaviour {

	public int charNumber;
	public int cost;

	public void BuyCharacter()
	{
		AudioController.selection.Play ();
		if (PersistentData.instance.unlockedCharacters [charNumber])
		{
			PopUpManager.instance.NewPopUp ("Already Unlocked", "You have already unlocked this character!");
		}
		else
		{
			PopUpManager.instance.NewInterPopUp ("Unlock Character?", "Unlock this character for " + cost + " diamonds?", OnBuyResponse);
		}
	}

	void OnBuyResponse(bool ans)
	{
		if (ans)
		{
			// A count equal to the cost is enough: 300 diamonds buy the 300-cost Knight and leave
			// 0. The save comes before the counter text is redrawn.
			if (PersistentData.instance.diaCount >= cost)
			{
				PersistentData.instance.diaCount -= cost;
				PersistentData.instance.unlockedCharacters [charNumber] = true;
				PersistentData.instance.SaveGameData (PersistentData.instance.difficulty);
				PJarCountMM.ChangeCount ();
			}
			else
			{
				PopUpManager.instance.NewPopUp ("Need more diamonds!", "Unfortunately, you don't have enough diamonds to unlock this character!");
			}
		}
		else
		{
			Debug.Log ("Did not buy character.");
		}
	}
}
