// Stand-in for Unity's textures: Texture2D keeps its pixels and encodes and decodes PNG through BigGustave; render textures stay blank.
using BigGustave;

namespace UnityEngine
{
	public enum TextureFormat { RGB24, RGBA32 }

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		TextureFormat format;

		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
		public Color GetPixel(int x, int y) => pixels[y * width + x];
		public void Apply() { }

		// Reads from the active render target, which is always blank here.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					SetPixel(destX + x, destY + y, default);
		}

		public byte[] EncodeToPNG()
		{
			// Always with alpha: BigGustave 1.0.6 writes broken palette PNGs for some sizes without it.
			PngBuilder png = PngBuilder.Create(width, height, true);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color c = GetPixel(x, y);
					png.SetPixel(new Pixel(Byte(c.r), Byte(c.g), Byte(c.b), format == TextureFormat.RGB24 ? (byte)255 : Byte(c.a), false), x, height - 1 - y);
				}
			return png.Save();
		}

		public bool LoadImage(byte[] data)
		{
			Png png = Png.Open(data);
			width = png.Width;
			height = png.Height;
			pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Pixel p = png.GetPixel(x, height - 1 - y);
					SetPixel(x, y, new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f));
				}
			return true;
		}

		static byte Byte(float v) => (byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255f);
	}

	public class RenderTexture : Texture
	{
		public int depth;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public RenderTexture(RenderTexture source) : this(source.width, source.height, source.depth) { }
	}
}
