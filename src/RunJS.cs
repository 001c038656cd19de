using UnityEngine;

/// <summary>
/// Hands calls on to the browser page the WebGL build runs in.
/// </summary>
public class RunJS : MonoBehaviour
{
    public static RunJS runJS;

    void Awake()
    {
        runJS = this;
    }

    public void AddClickListener()
    {
        Browser.AddClickListener();
    }

    public void FileDownload(string data64, string name, string mime, string ext)
    {
        Browser.FileDownload(data64, name, mime, ext);
    }

    public void SetExternalClipboard(string text)
    {
        Browser.SetExternalClipboard(text);
    }

    public void SyncFS()
    {
        Browser.SyncFS();
    }
}
