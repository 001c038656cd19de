// Stand-in for the StandaloneFileBrowser plugin (SFB): a panel prints its title and reads the chosen path, or several joined by ';', from a line of standard input; an empty or missing line cancels.
using System;

namespace SFB
{
	public class StandaloneFileBrowser
	{
		public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
		{
			string line = Ask(title);
			return string.IsNullOrEmpty(line) ? new string[0] : line.Split(';');
		}

		public static string SaveFilePanel(string title, string directory, string defaultName, string extension) => Ask(title) ?? "";

		static string Ask(string title)
		{
			Console.WriteLine(title);
			return Console.ReadLine();
		}
	}
}
