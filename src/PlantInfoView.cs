/*
 * Shows a read-only notes card for one scanned plant: its title, seed string, a snapshot image and
 * a list of rare traits. Reveal can either show all traits at once or start a coroutine that
 * raises the visible count by one every half second, rebuilding the title and trait text at each
 * step. The snapshot is requested once and cached on the plant, and the seed can be copied to the
 * clipboard, with a browser-specific path under WebGL that is cleared again on hide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PlantInfoView : View
{
    List<string> names = new List<string>();
    float rareTraitAnimationWaitTime = 0.5f;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI seedText;
    public TextMeshProUGUI rareTraitText;
    public TextMeshProUGUI subtitleText;
    public RawImage polaroid;
    public RandomAudioClip openSound;
    public RandomAudioClip rareTraitRevealSound;
    private static PlantInfoView _plantInfoView;
    public PlantAndPot infoPlantAndPot;
    public GameObject subtitlePanel;

    public static PlantInfoView plantInfoView
    {
        get
        {
            if (_plantInfoView == null)
            {
                _plantInfoView = FindObjectOfType<PlantInfoView>();
            }
            return _plantInfoView;
        }
    }
    
    protected override void Awake()
    {
        base.Awake();
        _plantInfoView = this;
        Hide();
    }

    // reveal remotely
    public void Reveal(PlantAndPot plantAndPot, bool rareTraitAnimation = false)
    {
        infoPlantAndPot = plantAndPot;
        // 1000 serves as an effectively unlimited cap; when animating, the count starts at 0 and
        // the coroutine raises it.
        int visibleRareTraits = rareTraitAnimation ? 0 : 1000;
        titleText.text = GetTitleString(visibleRareTraits);
        seedText.text = infoPlantAndPot.scanSeedString;

        // generate or use existing scanning image
        if (infoPlantAndPot.scanTexture != null)
        {
            AssignImage(infoPlantAndPot.scanTexture);
        }
        else
        {
            // With no cached image, a snapshot is requested with AssignImage as the callback,
            // which also caches it for the next reveal.
            InventoryCamera.inventoryCamera.RequestSnapShot(infoPlantAndPot.plantAndPotData, AssignImage);
        }

        rareTraitText.text = GetRareTraitsString(visibleRareTraits);

        Reveal();
        openSound.Play(1.5f); // pitch-shifted up

        infoPlantAndPot.GetName(ref names, true);
        if (names[1].Length > 0)
        {
            subtitlePanel.SetActive(true);
            subtitleText.text = names[1];
        }
        else
        {
            subtitlePanel.SetActive(false);
        }

        if (rareTraitAnimation)
        {
            // The animation starts at count 1, after the static text above has been shown with no
            // traits.
            StartCoroutine(RareTraitAscendingAnimation(1));
        }
    }

    public override void Hide()
    {
        // Clears the browser clipboard value set by CopySeedWebGL before the view closes.
        ClearSeedWebGL();
        base.Hide();
    }

    // Also updates the cached RenderTexture.
    public void AssignImage(RenderTexture tex)
    {
        if (infoPlantAndPot != null)
        {
            infoPlantAndPot.scanTexture = tex;
        }
        polaroid.texture = tex;
    }

    public void CopySeed()
    {
        // A throwaway TextEditor copies its selected text to the system clipboard; this path
        // serves platforms other than WebGL.
        var te = new TextEditor { text = infoPlantAndPot.scanSeedString };
        te.SelectAll();
        te.Copy();
    }

    public void CopySeedWebGL()
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            RunJS.runJS.SetExternalClipboard(infoPlantAndPot.scanSeedString);
        }
    }

    public void ClearSeedWebGL()
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            RunJS.runJS.SetExternalClipboard("");
        }
    }

    IEnumerator RareTraitAscendingAnimation(int currentCount)
    {
        // Each step waits 0.5 s first; a plant with no rare traits ends after the first wait and
        // still shows zero traits.
        yield return new WaitForSeconds(rareTraitAnimationWaitTime);

        if (currentCount == 1 && infoPlantAndPot.rareTraitCount == 0)
        {
            yield break;
        }

        // Pitch climbs 0.1 per step: with 3 traits the reveals play at 1.0, 1.1 and 1.2, about
        // 0.5, 1.0 and 1.5 s in.
        rareTraitRevealSound.PlayAtPitch(1 + 0.1f * (currentCount - 1));
        titleText.text = GetTitleString(currentCount);
        rareTraitText.text = GetRareTraitsString(currentCount);
        if (infoPlantAndPot.rareTraitCount > currentCount)
        {
            // Each step starts the next one only while traits remain, so the chain stops at
            // rareTraitCount.
            StartCoroutine(RareTraitAscendingAnimation(currentCount + 1));
        }
    }

    public string GetTitleString(int maxRareTraits = 1000)
    {
        // The shown count is capped by maxRareTraits so the animation can reveal traits one at a
        // time; the name is fetched without the subtitle part.
        int theCount = Mathf.Min(infoPlantAndPot.rareTraitCount, maxRareTraits);
        infoPlantAndPot.GetName(ref names, false);
        string title = names[0];
        if (theCount > 0)
        {
            title += "  <sprite=2>" + ("<size=13>" + "x" + "</size>" + theCount);
        }
        return title;
    }

    public string GetRareTraitsString(int maxRareTraits = 1000)
    {
        string rareTraitsText;
        int theCount = Mathf.Min(infoPlantAndPot.rareTraitCount, maxRareTraits);

        if (theCount == 1)
        {
            rareTraitsText = "This plant has 1 rare trait:\n";
        } else
        {
            // Zero traits reads "This plant has 0 rare traits." with a period, and two or more end
            // in a colon ahead of the list.
            rareTraitsText = "This plant has " + theCount + " rare traits" + (theCount > 0 ? ":" : ".") + "\n";
        }

        for (int i = 0; i < theCount; i++)
        {
            rareTraitsText += "\n     <sprite=2>  " + RareTrait.DescriptionForTrait(infoPlantAndPot.rareTraits[i]);
        }

        return rareTraitsText;
    }
}
