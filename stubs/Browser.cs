// Stand-in for the web page that RunJS calls in a WebGL build: downloads land in the working folder, the clipboard is a string.
using System;
using System.IO;

public static class Browser
{
	public static string clipboard = "";

	public static void AddClickListener() { }
	public static void FileDownload(string data64, string name, string mime, string ext) => File.WriteAllBytes(name + ext, Convert.FromBase64String(data64));
	public static void SetExternalClipboard(string text) => clipboard = text;
	public static void SyncFS() { }
}
