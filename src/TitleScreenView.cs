using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class TitleScreenView : View
{
	/// <summary>
	/// Cached instance, filled by Awake or, if accessed before that, by a scene search on first
	/// use.
	/// </summary>
	private static TitleScreenView _titleScreenView;
	public static TitleScreenView titleScreenView 
	{
		get
		{
			if (_titleScreenView == null) { _titleScreenView = GameObject.FindObjectOfType<TitleScreenView>(); }
			return _titleScreenView;
		}
	}
	
	//For fading away the title text.
	public TextMeshProUGUI[] text;
	public Image[] images;
	private float hideStartTime;
	private float hideDurationSeconds = 0.5f;
	private bool hiding = false;
	
	void Awake()
	{
		_titleScreenView = this;
	}
	
    // Update is called once per frame
    void Update()
    {	
        if (hiding)
        {
			//Here, we tick down all the text and image alphas to fade away the title.
			float progress = Mathf.Clamp01((Time.time - hideStartTime) / hideDurationSeconds);
        	for (int i = 0; i < text.Length; i++)
			{
				text[i].color = H.ColorWAlpha(text[i].color, 1 - progress);
			}

			for (int i = 0; i < images.Length; i++)
			{
				images[i].color = H.ColorWAlpha(images[i].color, 1 - progress);
			}
        }
		else if (Input.GetMouseButtonDown(0))
		{
			// Clicks while hiding are ignored, so only one hide coroutine starts.
			StartCoroutine(StartHide());
		}
    }
	
	//This sets a flag so we can fade out gracefully, then hides the title screen.
	IEnumerator StartHide()
	{
		hideStartTime = Time.time;
		hiding = true;
		
		// Focus returns to the room camera while the title is still fading.
		FocusController.ChangeViewToFocusOn(null);
		
		yield return new WaitForSeconds(hideDurationSeconds);
		
		Hide();
	}
}
