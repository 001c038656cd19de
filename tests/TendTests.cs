/*
 * Tends the plant that PlantInLight leaves as id 5 through PlaceableView buttons, checks the pot's
 * material, scale, mesh and rotation and the tag text, then restarts to check the saved record.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Tend a plant: pot colour, size, style, rotation and name, saved; the tag shows the name.
public class TendTests : GameTest
{
	[Fact]
	public void PotAndNameChangesAreShownAndSaved()
	{
		PlantInLight();
		PlantAndPot p = PlantAndPot.Find(5);
		Run("click 611 162", "press PlaceableView.SetPlantPotColor 3", "press PlaceableView.SetPlantPotScale 1");
		Assert.DoesNotContain("growthDebugSlider", screen);
		// The screen marks the pressed colour and scale buttons with a trailing *.
		Assert.Contains("[PlaceableView.SetPlantPotColor 3 *]", screen);
		Assert.Contains("[PlaceableView.SetPlantPotScale 1 *]", screen);
		Assert.Equal(Constants.colorPalette[3], p.pot.meshRenderer.sharedMaterial.GetColor("_Color"));
		Assert.Equal(Vector3.one * Pot.potScales[1], p.pot.transform.localScale);

		// Each +1 or -1 press moves one style; back on Vase, the pot uses potMeshes[3].
		Assert.Contains("\"Vase\"", Run("press PlaceableView.SetPotStyle 1"));
		Assert.Contains("\"Planter\"", Run("press PlaceableView.SetPotStyle 1"));
		Assert.Contains("\"Vase\"", Run("press PlaceableView.SetPotStyle -1"));
		Assert.Same(p.pot.potMeshes[3], p.pot.meshFilter.sharedMesh);

		Run("set PlaceableView.rotationSlider 90");
		// Pot and plant turn together; the last argument compares to three decimal places.
		Assert.Equal(90, p.pot.transform.eulerAngles.y, 3);
		Assert.Equal(90, p.plant.transform.eulerAngles.y, 3);

		Run("press PlaceableView.OpenNameDialog");
		Assert.Contains("Enter a name!", screen);
		Run("set InputView.inputField Fernando", "press InputView.Submit");
		Assert.Contains("\nPlaceableView: \"Fernando\" \"Garden Plant\"", screen);
		Assert.Equal("Fernando\nGarden Plant", p.plantTag.text.text);

		Restart();
		PlantAndPotData d = SaveLoad.gameState.plantData.Single(x => x.id == 5);
		// Every tend change is in the reloaded record, and the rebuilt pot gets its scale back.
		Assert.Equal((3, 1, Pot.PotStyles.vase, 90f, "Fernando"), (d.potColor, d.potScaleMod, d.potStyle, d.potRotation, d.name));
		Assert.Contains("\"Fernando Garden Plant\" #5", screen);
		Assert.Equal(Vector3.one * Pot.potScales[1], PlantAndPot.Find(5).pot.transform.localScale);
	}
}
