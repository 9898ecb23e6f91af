using UnityEngine;
using UnityEngine.UI;

public class SpriteSwapper : MonoBehaviour {

	Texture2D swapTex;

	// The swap texture is indexed by a sprite pixel's shade; a clear pixel leaves that shade as it is.
	public void InitColorSwapTex()
	{
		swapTex = new Texture2D (256, 1);
		for (int i = 0; i < swapTex.width; i++)
		{
			swapTex.SetPixel (i, 0, new Color (0, 0, 0, 0));
		}
		swapTex.Apply ();
		Image image = GetComponent<Image> ();
		if (image != null)
		{
			image.material.SetTexture ("_SwapTex", swapTex);
		}
		else
		{
			GetComponent<SpriteRenderer> ().material.SetTexture ("_SwapTex", swapTex);
		}
	}

	public void SwapColor(int index, Color color)
	{
		swapTex.SetPixel (index, 0, color);
		swapTex.Apply ();
	}
}
