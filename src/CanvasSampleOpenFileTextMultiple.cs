/*
 * A button that opens a multi-select panel with no extension filter. Each chosen path becomes a
 * file URI, and a coroutine loads them one after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SFB;

[RequireComponent(typeof(Button))]
public class CanvasSampleOpenFileTextMultiple :
      MonoBehaviour, IPointerDownHandler {
   public Text output;

   public void OnPointerDown(PointerEventData eventData) { }

   private void Start() {
      var button = GetComponent<Button>();
      button.onClick.AddListener(OnClick);
   }

   private void OnClick() {
      var paths = StandaloneFileBrowser.OpenFilePanel(
            "Open File", "", "", true);
      if (paths.Length > 0) {
         var list = new List<string>(paths.Length);
         for (int i = 0; i < paths.Length; ++i) {
            list.Add(new Uri(paths[i]).AbsoluteUri);
         }
         StartCoroutine(OutputRoutine(list.ToArray()));
      }
   }

   private IEnumerator OutputRoutine(string[] urlArr) {
      string outputText = "";
      for (int i = 0; i < urlArr.Length; ++i) {
         var loader = new WWW(urlArr[i]);
         // Each load finishes before the next starts.
         yield return loader;
         // Texts are joined with no separator between files.
         outputText += loader.text;
      }
      // The output is set once, after every file has loaded.
      output.text = outputText;
   }
}
