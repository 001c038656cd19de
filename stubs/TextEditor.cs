// Stand-in for Unity's TextEditor and its clipboard: Copy puts the selected text on GUIUtility.systemCopyBuffer.
namespace UnityEngine
{
	public class GUIUtility
	{
		public static string systemCopyBuffer = "";
	}

	public class TextEditor
	{
		public string text = "";
		bool selected;

		public void SelectAll() => selected = true;
		public void Copy() { if (selected) GUIUtility.systemCopyBuffer = text; }
	}
}
