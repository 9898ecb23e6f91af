/*
 * A static shortcut asking SceneManager to load a scene by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreenManager : MonoBehaviour {

	public static void LoadScene(int sceneIndex)
	{
		SceneManager.LoadScene (sceneIndex);
	}
}
