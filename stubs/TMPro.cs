// Stand-in for TextMesh Pro (TMPro): text components and the input field keep their text; nothing is drawn.
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Text : Graphic
	{
		public string text = "";

		public void SetText(string sourceText) => text = sourceText;
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class TextMeshPro : TMP_Text { }

	public class TMP_InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }

		public OnChangeEvent onValueChanged = new OnChangeEvent();
		[UnityEngine.SerializeField] string current = "";

		public string text
		{
			get => current;
			set { if (current == value) return; current = value; onValueChanged.Invoke(value); }
		}

		public void ActivateInputField() { }
	}
}
