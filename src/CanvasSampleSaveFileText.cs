/*
 * A click asks for a save path, defaulting to sample.txt, and writes a fixed text there; a
 * cancelled panel writes nothing.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SFB;

[RequireComponent(typeof(Button))]
public class CanvasSampleSaveFileText :
      MonoBehaviour, IPointerDownHandler {
   public Text output;

   public void OnPointerDown(PointerEventData eventData) { }

   private void Start() {
      var button = GetComponent<Button>();
      button.onClick.AddListener(OnClick);
   }

   public void OnClick() {
      var path = StandaloneFileBrowser.SaveFilePanel(
            "Title", "", "sample", "txt");
      if (!string.IsNullOrEmpty(path)) {
         File.WriteAllText(path, _data);
      }
   }

   private string _data = "Example text created by StandaloneFileBrowser";
}
