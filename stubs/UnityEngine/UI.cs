// Stands in for the Unity engine: UnityEngine.UI (Text, Image, Button, Slider, InputField); nothing is drawn, Engine.Screen() lists them.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public abstract class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;

		// The Image on the same object, as a button made in the editor has.
		public Image image
		{
			get { return GetComponent<Image>(); }
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		internal override Component Copy()
		{
			Button b = (Button)base.Copy();
			b.onClick = new ButtonClickedEvent();
			return b;
		}
	}

	// The value is kept as set (no range): a blank slider can't know the range its prefab had.
	public class Slider : Selectable
	{
		public float value;
	}

	public class InputField : Selectable
	{
		public string text = "";
	}
}
