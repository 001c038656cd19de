using System.Linq;
using UnityEngine;
using Xunit;

// Windows and decorations.
public class WindowAndDecorationTests : GameTest
{
	static PlantAndPot Plant => PlantAndPot.AllPlantAndPots().Single();

	// The pane slider raises the lower pane and is saved; the window's close button boards it up,
	// puts out its light ray and leaves the plant on its sill without light; its open button brings the light back.
	[Fact]
	public void PaneAndOpenClose()
	{
		Run("click 400 300", "type needcash");
		Buy(0, 0);
		Run("click " + AnchorOn("Window"));
		Assert.Equal(LightSource.LightAmount.high, Plant.plantAndPotData.lightAmount);
		Run("click " + At("Window", "1"));
		Window window = Assert.IsType<Window>(FocusController.viewFocus);
		float y = window.lowerPane.transform.position.y;
		Run("set FurnitureView.visualFloatZeroSlider 1");
		Assert.Equal(window.upperPane.transform.position.y - 0.25f, window.lowerPane.transform.position.y, 3);
		Assert.NotEqual(y, window.lowerPane.transform.position.y);
		Assert.DoesNotContain("Window.OpenAnimation", screen);
		Run("press Window.CloseAnimation");
		Assert.DoesNotContain("Window.CloseAnimation", screen);
		Assert.False(window.lightRay.activeSelf);
		Assert.True(window.boards.activeSelf);
		Assert.Equal(LightSource.LightAmount.none, Plant.plantAndPotData.lightAmount);
		Run("press Window.OpenAnimation");
		Assert.True(window.lightRay.activeSelf && !window.boards.activeSelf);
		Assert.Equal(LightSource.LightAmount.high, Plant.plantAndPotData.lightAmount);
		Restart();
		Assert.Equal(1f, SaveLoad.gameState.furnitureData.Single(f => f.id == 1).visualFloatZero);
	}

	// A boarded window offers its open button but no pane and no sill anchors; opened, both come.
	[Fact]
	public void ClosedWindowHasNoPaneNorSill()
	{
		Run("click 400 300", "click " + At("Window", "0"));
		Window window = Assert.IsType<Window>(FocusController.viewFocus);
		Assert.Contains("focused: [Window.OpenAnimation]", screen);
		Assert.DoesNotContain("Open Pane", screen);
		Assert.All(window.plantAnchors, a => Assert.False(a.gameObject.activeSelf));
		Run("press Window.OpenAnimation", "press FocusController._ChangeViewToTopLevel");
		Run("click " + At("Window", "0"));
		Assert.Contains("\"Open Pane\"", screen);
		Assert.All(window.plantAnchors, a => Assert.True(a.gameObject.activeSelf));
	}

	// A lamp lights a plant in its cast until switched off by its own switch, which no other
	// decoration shows; a doodad's colour is shown and saved.
	[Fact]
	public void LampLightsPlantAndDoodadColour()
	{
		Run("click 400 300", "type needcash");
		Buy(1, 0);
		Run("click " + At("furnitureHorizontal anchor"));
		Buy(0, 0);
		Run("click " + AnchorOn("Cardboard Box"));
		Assert.Equal(LightSource.LightAmount.none, Plant.plantAndPotData.lightAmount);
		Buy(2, 2);
		Run("click " + AnchorOn("Cardboard Box"));
		Assert.Equal(LightSource.LightAmount.high, Plant.plantAndPotData.lightAmount);
		Buy(2, 0);
		Run("click " + AnchorOn("Window"));
		Run("click " + At("Candle"));
		Assert.Contains("! no button on screen", Run("press LightSourceDoodad.SetOn False"));
		Assert.Equal(LightSource.LightAmount.high, Plant.plantAndPotData.lightAmount);
		Run("press FocusController._ChangeViewToTopLevel");
		Run("click " + At("Lamp"), "press LightSourceDoodad.SetOn False");
		Assert.Equal(LightSource.LightAmount.none, Plant.plantAndPotData.lightAmount);
		Run("press LightSourceDoodad.SetOn True", "press PlaceableView.SetPlantPotColor 3");
		Assert.Equal(LightSource.LightAmount.high, Plant.plantAndPotData.lightAmount);
		Assert.Equal(Constants.colorPalette[3], ((Doodad)FocusController.viewFocus).colorRenderers[0].sharedMaterial.GetColor("_Color"));
		Restart();
		DoodadData lamp = SaveLoad.gameState.doodadData.Single(d => d.subType == "Lamp");
		Assert.Equal((3, true), (lamp.color, lamp.on));
	}
}
