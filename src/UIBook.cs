/*
 * Paged UI container. Only the current page and, during a transition, the next page are active,
 * and Update positions them every frame relative to a guide transform. ChangePage starts a
 * coroutine that chooses the next index with wraparound, lets Update slide both pages for
 * pageTransitionDuration, and then makes the next page current. The navigation buttons are shown
 * only when there are at least two pages.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class UIBook : MonoBehaviour
{
    public List <RectTransform> pages = new List<RectTransform>();
    public Vector3 originalPosition;
    public Transform mask;
    public Transform originalPositionGuide;
    private float pageTransitionDuration = 0.25f;
    private int pageTransitionDirection = 1;
    public int currentPageIndex;
    public int nextPageIndex;

    private float pageTransitionStartTime;
    private bool pageTransitionOccuring;

    public List<GameObject> buttons;

    void Start()
    {
        originalPosition = originalPositionGuide.transform.position;
    }

    void Update ()
    {
        // The position is re-read every frame so the book follows the guide if it moves.
        originalPosition = originalPositionGuide.transform.position;
        for (int i=0; i<pages.Count; ++i)
        {
            var page = pages[i];
            if (i == currentPageIndex || i == nextPageIndex)
            {
                page.gameObject.SetActive(true);

                // pageTransitionOccuring
                if (pageTransitionOccuring)
                {
                    // t runs from 0 to 1 over the transition. The current page moves out by twice
                    // its width times t, and the next page comes in from twice its width away. For
                    // example, with a width of 100 going forward at t = 0.5, the current page is
                    // at -100 and the next at +100.
                    float t = Mathf.Clamp01((Time.time - pageTransitionStartTime) / pageTransitionDuration);
                    if (i == currentPageIndex)
                    {
                        page.transform.position = originalPosition - new Vector3(page.rect.width * t * (pageTransitionDirection), 0, 0) * 2;
                    } else
                    {
                        page.transform.position = originalPosition + new Vector3(page.rect.width * (1-t) * (pageTransitionDirection), 0, 0) * 2;
                    }
                } else
                {
                    page.transform.position = originalPosition;
                }
            } else
            {
                page.gameObject.SetActive(false);
            }
        }

        var multiplePages = pages.Count > 1;
        foreach (var b in buttons)
        {
            b.SetActive(multiplePages);
        }
    }

    public void ChangePage(bool add)
    {
        if (!pageTransitionOccuring)
        {
            // add true moves forward. Requests are ignored while a transition is running.
            StartCoroutine(DoPageTransition(!add));
        }
    }

    public void AddPage(RectTransform page)
    {
        // The page is parented under the mask without keeping its world position.
        page.SetParent(mask, false);
        pages.Add(page);
    }

    public void ClearPages()
    {
        foreach (var page in pages)
        {
            // Destroys every page, but the current and next indices are left unchanged.
            Destroy(page.gameObject);
        }
        pages.Clear();
    }

    IEnumerator DoPageTransition(bool backward)
    {
        pageTransitionOccuring = true;
        pageTransitionStartTime = Time.time;
        pageTransitionDirection = backward ? -1 : 1;
        // Wraparound: going forward from the last page reaches page 0, and going backward from
        // page 0 reaches the last page.
        nextPageIndex = currentPageIndex + pageTransitionDirection;
        if (nextPageIndex >= pages.Count)
        {
            nextPageIndex = 0;
        }
        if (nextPageIndex < 0)
        {
            nextPageIndex = pages.Count - 1;
        }
        // The indices change only after the wait; in the meantime Update animates both pages.
        // Afterwards, next equals current, so only one page stays active.
        yield return new WaitForSeconds(pageTransitionDuration);
        pageTransitionOccuring = false;
        currentPageIndex = nextPageIndex;
    }
}
