/*
 * Tests wall art in two ways. One test plays the game through scripted input to buy a poster,
 * recolour it and reroll it, then checks the saved record and the texture, which it reads by
 * reflection. The other builds pictures straight from the poster's art prefab and flattens each
 * one into a string of its parts, so that two builds can be compared.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ArtTests : GameTest
{
	static Texture Baked(ArtFurniture a) => (Texture)typeof(ArtFurniture).GetField("artTexture", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(a);

	// A bought poster hangs on the wall; recolouring and rerolling bake a new picture and are saved.
	[Fact]
	public void BuyRecolourAndRerollArt()
	{
		Run("click 500 500", "type needcash", "press HUD.OpenMenu", "press ShopView.SetShowMode 2",
			"press ShopItemButton[4].Select", "press ShopItemButton[4].Select", "press ConfirmationView.Confirm");
		string anchor = At("furnitureVertical anchor");
		Run("move " + anchor, "click " + anchor, "click " + anchor);
		ArtFurniture art = Assert.IsType<ArtFurniture>(FocusController.viewFocus);
		// The needcash cheat leaves 504 leaves in the cheat tests, so 499 here means the poster
		// took 5.
		Assert.Equal(499, General.leaves);
		Texture first = Baked(art);
		Assert.NotNull(first);
		ArtFurnitureData d = art.artFurnitureData;
		ArtFurnitureData Disk() => (ArtFurnitureData)Saved().furnitureData.Single(x => x.id == d.id);
		// Adding one modulo 5 always picks a different colour index, e.g. 4 becomes 0.
		int primary = (d.primaryColor + 1) % 5, secondary = (d.secondaryColor + 1) % 5, seed = d.artSeed;
		Run("press FurnitureView.SetPrimaryColor " + primary);
		Assert.Equal(primary, Disk().primaryColor);
		Run("press FurnitureView.SetSecondaryColor " + secondary);
		Assert.Equal(secondary, Disk().secondaryColor);
		Run("press FurnitureView.Reroll");
		// Arguments are evaluated left to right, so the old seed is compared with the saved one,
		// and seed then holds the new value for the check after Restart.
		Assert.NotEqual(seed, seed = Disk().artSeed);
		Assert.NotSame(first, Baked(art));
		Assert.Same(art.artMat, art.artRenderer.sharedMaterial);
		Assert.Empty(Object.FindObjectsOfType<Art>());
		Restart();
		art = ArtFurniture.AllArtFurniture().Single();
		Assert.Equal((primary, secondary, seed), (art.artFurnitureData.primaryColor, art.artFurnitureData.secondaryColor, art.artFurnitureData.artSeed));
		Assert.NotNull(Baked(art));
	}

	// The same seed and colours give the same picture, another seed another one; sheets take the
	// primary colour and the background the secondary one.
	[Fact]
	public void PictureFollowsSeedAndPalette()
	{
		GameObject prefab = PrefabHelper.prefabHelper.posterPrefab.GetComponent<ArtFurniture>().artPrefab;
		string Picture(int seed)
		{
			Art art = Object.Instantiate(prefab).GetComponent<Art>();
			(art.seed, art.primaryColor, art.secondaryColor) = (seed, Color.red, Color.white);
			art.Generate();
			art.Generate();
			// The test takes the first transform below parentToThis as the background.
			var parts = art.parentToThis.GetComponentsInChildren<Transform>().Where(t => t != art.parentToThis).ToList();
			MeshRenderer background = parts[0].GetComponent<MeshRenderer>();
			Assert.Equal(Color.white, background.sharedMaterial.GetColor("_Color"));
			Assert.All(parts.Skip(1).Select(t => t.GetComponent<MeshRenderer>()).Where(r => r != null), r => Assert.Equal(Color.red, r.sharedMaterial.GetColor("_Color")));
			// Each part adds its position, scale, rotation and any TextMeshPro text; a part
			// without text adds an empty field.
			string text = string.Join(";", parts.Select(t => $"{t.localPosition} {t.localScale} {t.localEulerAngles} {t.GetComponent<TMPro.TextMeshPro>()?.text}"));
			Object.DestroyImmediate(art.gameObject);
			return text;
		}
		string a = Picture(1234);
		Assert.Equal(a, Picture(1234));
		Assert.NotEqual(a, Picture(4321));
	}
}
