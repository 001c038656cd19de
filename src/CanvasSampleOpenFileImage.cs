/*
 * A button that opens a single-file panel filtered to png. The chosen path becomes a file URI,
 * which a coroutine loads with WWW and shows on the RawImage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SFB;

[RequireComponent(typeof(Button))]
public class CanvasSampleOpenFileImage :
      MonoBehaviour, IPointerDownHandler {
   public RawImage output;

   public void OnPointerDown(PointerEventData eventData) { }

   private void Start() {
      var button = GetComponent<Button>();
      button.onClick.AddListener(OnClick);
   }

   private void OnClick() {
      var paths = StandaloneFileBrowser.OpenFilePanel(
            "Title", "", ".png", false);
      // A cancelled panel returns no paths, so nothing is loaded.
      if (paths.Length > 0) {
         StartCoroutine(OutputRoutine(new Uri(paths[0]).AbsoluteUri));
      }
   }

   private IEnumerator OutputRoutine(string url) {
      var loader = new WWW(url);
      yield return loader;
      output.texture = loader.texture;
   }
}
