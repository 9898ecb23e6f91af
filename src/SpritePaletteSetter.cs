using UnityEngine;
using System;

public class SpritePaletteSetter : MonoBehaviour {

	public static SpritePaletteSetter instance = null;
	// The palettes in the order of the settings' dropdown. Each gives the colours that the swap
	// texture puts in place of the sprites' shades 0, 1, 2...; "Default" swaps nothing. The
	// colours are placeholders.
	string[] paletteNames = { "Default", "Forest", "Ember" };
	Color[][] paletteColors = {
		new Color[0],
		new Color[] { new Color (0.13f, 0.4f, 0.2f), new Color (0.36f, 0.6f, 0.25f), new Color (0.3f, 0.2f, 0.1f) },
		new Color[] { new Color (0.6f, 0.1f, 0.05f), new Color (0.9f, 0.45f, 0.1f), new Color (0.2f, 0.05f, 0.05f) }
	};

	void Awake()
	{
		instance = this;
	}

	public void PaletteInput(int input)
	{
		PersistentData.paletteNum = input;
		PersistentData.palette = paletteNames [input];
		SetPalette ();
	}

	public void SetPalette()
	{
		Color[] colors = paletteColors [Array.IndexOf (paletteNames, PersistentData.palette)];
		foreach (SpriteSwapper swapper in FindObjectsOfType<SpriteSwapper>())
		{
			swapper.InitColorSwapTex ();
			for (int i = 0; i < colors.Length; i++)
			{
				swapper.SwapColor (i, colors [i]);
			}
		}
	}
}
