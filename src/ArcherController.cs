using UnityEngine;

public class ArcherController : MonoBehaviour {

	public static ArcherController instance = null;
	public float sens;
	public bool tablet;
	public bool dead;

	void Awake()
	{
		instance = this;
		// Tablet mode doubles the touch sensitivity, as Sensitivity.TouchSens sets it.
		tablet = PersistentData.instance.tablet;
		if (tablet) {
			sens = PersistentData.sens * 2;
		} else {
			sens = PersistentData.sens;
		}
	}
}
