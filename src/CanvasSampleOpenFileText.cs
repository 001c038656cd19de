/*
 * A button that opens a single-file panel filtered to txt. The chosen file is loaded as a file URI
 * with WWW in a coroutine, and its text is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SFB;

[RequireComponent(typeof(Button))]
public class CanvasSampleOpenFileText :
      MonoBehaviour, IPointerDownHandler {
   public Text output;

   public void OnPointerDown(PointerEventData eventData) { }

   private void Start() {
      var button = GetComponent<Button>();
      button.onClick.AddListener(OnClick);
   }

   private void OnClick() {
      var paths = StandaloneFileBrowser.OpenFilePanel(
            "Title", "", "txt", false);
      if (paths.Length > 0) {
         StartCoroutine(OutputRoutine(new Uri(paths[0]).AbsoluteUri));
      }
   }

   private IEnumerator OutputRoutine(string url) {
      var loader = new WWW(url);
      yield return loader;
      output.text = loader.text;
   }
}
