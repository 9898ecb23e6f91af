// Stand-in for the Unity engine's UI controls: their state, without drawing or input.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;

		public override string ToString()
		{
			return string.Format("Text enabled={0} text=\"{1}\"", enabled, text);
		}
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public bool raycastTarget = true;
		public Material material = new Material();

		public override string ToString()
		{
			return string.Format("Image enabled={0} raycastTarget={1} sprite={2} material={3}", enabled, raycastTarget, sprite?.name, material);
		}
	}

	/// <summary>
	/// Has no onClick event here, unlike Unity's Button.
	/// </summary>
	public class Button : Behaviour
	{
	}

	public class Slider : Behaviour
	{
		/// <summary>
		/// A plain field here. Setting it neither clamps to a range nor raises onValueChanged, as
		/// Unity's Slider does.
		/// </summary>
		public float value;

		public override string ToString()
		{
			return "Slider value=" + value;
		}
	}

	public class Toggle : Behaviour
	{
		/// <summary>
		/// Setting it raises no onValueChanged event here, unlike Unity's Toggle.
		/// </summary>
		public bool isOn;

		public override string ToString()
		{
			return "Toggle isOn=" + isOn;
		}
	}

	public class Dropdown : Behaviour
	{
		/// <summary>
		/// Here it is not clamped to the number of options and raises no onValueChanged, unlike
		/// Unity's Dropdown.
		/// </summary>
		public int value;

		public override string ToString()
		{
			return "Dropdown value=" + value;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
	}
}
