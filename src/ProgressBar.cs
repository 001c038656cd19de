using UnityEngine;

/// <summary>
/// A bar whose fill is scaled across to GetProgress() each frame, shown only while CantBeNull() is
/// set and GetActive() is true.
/// </summary>
public abstract class ProgressBar : MonoBehaviour
{
    public GameObject bar;
    public Transform fill;

    void Update()
    {
        bool show = CantBeNull() != null && GetActive();
        bar.SetActive(show);
        if (show)
        {
            fill.localScale = new Vector3(GetProgress(), 1, 1);
        }
    }

    protected abstract float GetProgress();

    protected abstract object CantBeNull();

    protected abstract bool GetActive();
}
