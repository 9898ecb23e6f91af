// Stand-in for the Unity engine's built-in components and assets: no drawing or sound, only their state.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public string state;

		public void Play(string stateName)
		{
			state = stateName;
		}

		public override string ToString()
		{
			return string.Format("Animator enabled={0} state={1} controller={2}", enabled, state, runtimeAnimatorController?.name);
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			// isPlaying stays true until Stop, whereas in Unity it turns false when the clip ends.
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public override string ToString()
		{
			return string.Format("AudioSource isPlaying={0} volume={1}", isPlaying, volume);
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			// Returns the first Camera on any live object, where Unity returns the first enabled
			// camera tagged MainCamera.
			get { return FindObjectOfType<Camera>(); }
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;

		public override string ToString()
		{
			return string.Format("Canvas enabled={0} worldCamera={1}", enabled, worldCamera?.name);
		}
	}

	public class SpriteRenderer : Component
	{
		public bool enabled = true;
		public Color color = new Color(1, 1, 1);
		public Material material = new Material();

		public override string ToString()
		{
			return string.Format("SpriteRenderer enabled={0} color={1} material={2}", enabled, color, material);
		}
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

		public void SetTexture(string name, Texture2D texture)
		{
			textures[name] = texture;
		}

		public Texture2D GetTexture(string name)
		{
			return textures.GetValueOrDefault(name);
		}

		public override string ToString()
		{
			return "{" + string.Join(", ", textures.Select(t => t.Key + "=" + t.Value)) + "}";
		}
	}

	public class Texture2D : Object
	{
		readonly Color[] pixels;
		public int width { get; }
		public int height { get; }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color)
		{
			pixels[y * width + x] = color;
		}

		public Color GetPixel(int x, int y)
		{
			return pixels[y * width + x];
		}

		public void Apply()
		{
		}

		// The size, then each pixel that is not clear.
		public override string ToString()
		{
			return width + "x" + height + string.Concat(pixels.Select((c, i) => c.a > 0 ? " [" + i + "]=" + c : ""));
		}
	}
}
