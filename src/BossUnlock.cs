using UnityEngine;
using UnityEngine.UI;

public class BossUnlock : MonoBehaviour {

	public int bossNumber;
	Vector2 assignedPosition;

	void Awake()
	{
		assignedPosition = GetComponent<RectTransform> ().anchoredPosition;
	}

	// Only a boss that has been reached on the loaded difficulty takes taps.
	public void CheckLock()
	{
		GetComponent<Image> ().raycastTarget = bossNumber <= PersistentData.instance.bossLvlReached;
	}

	public void AssignedPosition()
	{
		GetComponent<RectTransform> ().anchoredPosition = assignedPosition;
	}
}
