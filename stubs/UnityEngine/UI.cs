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

		public bool IsInteractable()
		{
			return interactable;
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
		public class SliderEvent : UnityEvent<float>
		{
		}

		private float current;
		public SliderEvent onValueChanged = new SliderEvent();

		public float value
		{
			get { return current; }
			set
			{
				if (current == value)
					return;
				current = value;
				onValueChanged.Invoke(value);
			}
		}

		internal override Component Copy()
		{
			Slider s = (Slider)base.Copy();
			s.onValueChanged = new SliderEvent();
			return s;
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		public class SubmitEvent : UnityEvent<string>
		{
		}

		private string current = "";
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();

		public string text
		{
			get { return current; }
			set
			{
				string v = value ?? "";
				if (current == v)
					return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}

		internal override Component Copy()
		{
			InputField f = (InputField)base.Copy();
			f.onValueChanged = new OnChangeEvent();
			f.onEndEdit = new SubmitEvent();
			return f;
		}
	}
}
