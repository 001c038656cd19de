using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class FilePanelTests : GameTest
{
	// The file panel reads the chosen path, or several joined by ';', from a line of input.
	string Panel(string line, string command)
	{
		Console.SetIn(new StringReader(line + "\n"));
		return Run(command);
	}

	// The five samples save a text and a red 100x100 PNG, and open one text, several texts and an image.
	[Fact]
	public void SamplesSaveAndOpenFiles()
	{
		string desktop = Path.Combine(dir, "home", "Desktop"), txt = Path.Combine(desktop, "a.txt"), more = Path.Combine(desktop, "b.txt"), png = Path.Combine(desktop, "c.png");
		Panel(txt, "press CanvasSampleSaveFileText.OnClick");
		Assert.Equal("Example text created by StandaloneFileBrowser", File.ReadAllText(txt));
		Panel(png, "press CanvasSampleSaveFileImage.OnClick");
		var image = new Texture2D(1, 1);
		image.LoadImage(File.ReadAllBytes(png));
		Assert.Equal((100, 100), (image.width, image.height));
		Assert.True(image.GetPixel(0, 0) == Color.red && image.GetPixel(99, 99) == Color.red);

		File.WriteAllText(more, ", twice");
		Assert.Contains("\"Example text created by StandaloneFileBrowser\"", Panel(txt, "press CanvasSampleOpenFileText.OnClick"));
		Assert.Contains("\"Example text created by StandaloneFileBrowser, twice\"", Panel(txt + ";" + more, "press CanvasSampleOpenFileTextMultiple.OnClick"));
		File.WriteAllBytes(png, new Texture2D(7, 3).EncodeToPNG());
		Assert.Contains("[CanvasSampleOpenFileImage.OnClick image 7x3]", Panel(png, "press CanvasSampleOpenFileImage.OnClick"));
	}

	// A cancelled panel writes and shows nothing, nor does a text file that isn't there.
	[Fact]
	public void CancelledPanelsDoNothing()
	{
		string desktop = Path.Combine(dir, "home", "Desktop");
		Panel("", "press CanvasSampleSaveFileText.OnClick");
		Panel("", "press CanvasSampleSaveFileImage.OnClick");
		Assert.Empty(Directory.GetFiles(desktop));
		Texture blank = Object.FindObjectOfType<CanvasSampleOpenFileImage>().output.texture;
		Panel("", "press CanvasSampleOpenFileText.OnClick");
		Assert.Contains("[CanvasSampleOpenFileText.OnClick]", Panel(Path.Combine(desktop, "none.txt"), "press CanvasSampleOpenFileText.OnClick"));
		Panel("", "press CanvasSampleOpenFileImage.OnClick");
		Assert.True(string.IsNullOrEmpty(Object.FindObjectOfType<CanvasSampleOpenFileText>().output.text));
		Assert.Same(blank, Object.FindObjectOfType<CanvasSampleOpenFileImage>().output.texture);
	}
}
