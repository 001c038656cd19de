/*
 * Builds a 100x100 solid red PNG in Awake and keeps only the encoded bytes, discarding the
 * texture. A click asks for a save path, defaulting to sample.png, and writes the bytes there.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SFB;

[RequireComponent(typeof(Button))]
public class CanvasSampleSaveFileImage :
      MonoBehaviour, IPointerDownHandler {
   public Text output;

   public void OnPointerDown(PointerEventData eventData) { }

   private void Awake() {
      var width = 100;
      var height = 100;
      var texture = new Texture2D(width, height, TextureFormat.RGB24, false);
      for (int y = 0; y < height; y++) {
         for (int x = 0; x < width; x++) {
            texture.SetPixel(x, y, Color.red);
         }
      }
      texture.Apply();

      _textureBytes = texture.EncodeToPNG();
      Destroy(texture);
   }

   private void Start() {
      var button = GetComponent<Button>();
      button.onClick.AddListener(OnClick);
   }

   public void OnClick() {
      var path = StandaloneFileBrowser.SaveFilePanel(
            "Title", "", "sample", "png");
      // An empty path means the panel was cancelled, so nothing is written.
      if (!string.IsNullOrEmpty(path)) {
         File.WriteAllBytes(path, _textureBytes);
      }
   }

   private byte[] _textureBytes;
}
