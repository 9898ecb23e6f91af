/*
 * Binds the gameplay settings slider and tablet toggle to PersistentData and pushes changes to the
 * live ArcherController.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Sensitivity : MonoBehaviour {

	Slider sensitivity;
	Toggle tabletMd;
	GameObject gameSettings;
	bool tablet;

	void Awake()
	{
		gameSettings = GameObject.Find ("Gameplay");
		sensitivity = gameSettings.transform.FindChild ("Sensitivity").GetComponent<Slider> ();
		sensitivity.value = PersistentData.sens;
		tabletMd = gameSettings.transform.FindChild ("TabletMode").GetComponent<Toggle> ();
		tablet = PersistentData.instance.tablet;
		tabletMd.isOn = tablet;
	}

	public void TouchSens(float sens)
	{
		PersistentData.sens = sens;
		// Only build index 2 updates ArcherController; tablet mode doubles the value, so a slider
		// value of 1.5 gives 3.
		if (Application.loadedLevel == 2) {
			if (tablet) {
				ArcherController.instance.sens = sens * 2;
			} else {
				ArcherController.instance.sens = sens;
			}
		}
	}

	public void TabletMode(bool ans)
	{
		PersistentData.instance.tablet = ans;
		ArcherController.instance.tablet = ans;
		tablet = ans;

		// Tablet mode is saved at once into the current difficulty slot; sensitivity changes are
		// not.
		PersistentData.instance.SaveGameData (PersistentData.instance.difficulty);
	}
}
