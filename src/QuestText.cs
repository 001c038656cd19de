/*
 * Renders one quest line every frame from baseText. It applies a timed alpha dip, a timed
 * left-to-right strikethrough, or a full strikethrough once claimed, and the claimed state takes
 * precedence.
 */
using System; // simulate text field to handle fading
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestText : MonoBehaviour
{
    public TMP_Text txt;
    public string baseText = "";

    void Awake() {
      txt = GetComponent<TMP_Text>();
    }

    private bool claimed;
    private float fadeOutStart, fadeOutEnd, crossOutStart, crossOutEnd;
    private void Update() {
      if (Time.time < fadeOutEnd) {
        float fadeProgress = Mathf.Clamp01((Time.time-fadeOutStart)/(fadeOutEnd-fadeOutStart));
        // Alpha falls from 1 to 0 over the first half and rises back to 1 over the second. At
        // fadeProgress 0.25 or 0.75 the alpha is 0.5.
        float alpha = fadeProgress < 0.5f ? 1.0f-fadeProgress*2.0f : 2.0f*(fadeProgress-0.5f);
        txt.color = H.ColorWAlpha(txt.color, alpha);
      }
      else txt.color = H.ColorWAlpha(txt.color, 1.0f);
      if (claimed) {
        txt.text = "<s>" + baseText + "</s>";
      }
      else if (Time.time < crossOutEnd) {
          float p = Mathf.Clamp01((Time.time-crossOutStart)/(crossOutEnd-crossOutStart));
          // Strikes through fraction p of the text before the first '<', so no tag is split. With
          // '<' at 20 and p = 0.5, the closing tag goes in at 10.
          int strikeEnd = Mathf.RoundToInt((baseText.Contains("<") ? baseText.IndexOf('<') : baseText.Length)*p);
          txt.text = "<s>" + baseText.Insert(strikeEnd, "</s>");
          return;
      }
      else {
        txt.text = baseText;
      }
    }

    public void SetText(string str) {
      baseText = str;
    }

    public void SetClaimed(bool val) {
        claimed = val;
    }

    public void StartFadeOutAnimation(float duration) {
        fadeOutStart = Time.time;
        fadeOutEnd = fadeOutStart+duration;
    }

    public void StartCrossoutAnimation(float duration) {
        crossOutStart = Time.time;
        crossOutEnd = crossOutStart+duration;
    }
}
