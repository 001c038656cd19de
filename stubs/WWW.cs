// Stand-in for Unity's WWW: loads a file:// URL or a plain path at once, so yielding it waits no frame.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		public byte[] bytes;
		public string text = "", error;
		public override bool keepWaiting => false;

		public WWW(string url)
		{
			try
			{
				bytes = File.ReadAllBytes(url.StartsWith("file:") ? new Uri(url).LocalPath : url);
				text = Encoding.UTF8.GetString(bytes);
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public Texture2D texture
		{
			get { Texture2D tex = new Texture2D(2, 2); tex.LoadImage(bytes); return tex; }
		}
	}
}
