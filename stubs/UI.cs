// Stand-in for Unity's UI (Canvas, Sprite, UnityEngine.UI): widgets keep their state and raise their events; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class Canvas : Behaviour { }

	public class Sprite : Object { }
}

namespace UnityEngine.UI
{
	public class GraphicRaycaster : MonoBehaviour
	{
		public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
	}

	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Shadow : MonoBehaviour { }

	public class Outline : Shadow { }

	public class Selectable : MonoBehaviour
	{
		public void Select() { }
	}

	public class Button : Selectable
	{
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool on;

		public bool isOn
		{
			get => on;
			set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		public SliderEvent onValueChanged = new SliderEvent();
		[SerializeField] float current;

		/// <summary>
		/// Any value is stored here, while Unity clamps to the slider's range, 0 to 1 by default,
		/// and rounds when whole numbers are set.
		/// </summary>
		public float value
		{
			get => current;
			set { if (current == value) return; current = value; onValueChanged.Invoke(value); }
		}
	}
}
