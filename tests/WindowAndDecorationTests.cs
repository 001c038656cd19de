using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// J15, J16: windows and decorations.
public class WindowAndDecorationTests : GameTest
{
	void Buy(int mode, int item) => Run("press HUD.OpenMenu", "press ShopView.SetShowMode " + mode,
		"press ShopItemButton[" + item + "].Select", "press ShopItemButton[" + item + "].Select", "press ConfirmationView.Confirm");

	// The first free plant anchor listed after the focusable with this title.
	string AnchorOn(string title) => Regex.Match(screen, title + "\" #\\d+ at [^\n]*\n  \"plant anchor\" #\\d+ at (-?\\d+ -?\\d+)").Groups[1].Value;

	string Pos(string name) => Regex.Match(screen, Regex.Escape(name) + " at (-?\\d+ -?\\d+)").Groups[1].Value;

	static PlantAndPot Plant => PlantAndPot.AllPlantAndPots().Single();

	// J15: the pane slider raises the lower pane and is saved; closing the window boards it up, puts out
	// its light ray and leaves the plant on its sill without light; opening brings the light back.
	[Fact]
	public void PaneAndOpenClose()
	{
		Run("click 400 300", "type needcash");
		Buy(0, 0);
		Run("click " + AnchorOn("Window"));
		Assert.Equal(LightSource.LightAmount.high, Plant.plantAndPotData.lightAmount);
		Run("click " + Pos("\"Window\" #1"));
		Window window = Assert.IsType<Window>(FocusController.viewFocus);
		float y = window.lowerPane.transform.position.y;
		Run("set FurnitureView.visualFloatZeroSlider 1");
		Assert.Equal(window.upperPane.transform.position.y - 0.25f, window.lowerPane.transform.position.y, 3);
		Assert.NotEqual(y, window.lowerPane.transform.position.y);
		Run("press Window.Open false");
		Assert.False(window.lightRay.activeSelf);
		Assert.True(window.boards.activeSelf);
		Assert.Equal(LightSource.LightAmount.none, Plant.plantAndPotData.lightAmount);
		Run("press Window.Open true");
		Assert.True(window.lightRay.activeSelf && !window.boards.activeSelf);
		Assert.Equal(LightSource.LightAmount.high, Plant.plantAndPotData.lightAmount);
		Restart();
		Assert.Equal(1f, SaveLoad.gameState.furnitureData.Single(f => f.id == 1).visualFloatZero);
	}

	// A boarded window offers no pane and no sill anchors; opened, both come.
	[Fact]
	public void ClosedWindowHasNoPaneNorSill()
	{
		Run("click 400 300", "click " + Pos("\"Window\" #0"));
		Window window = Assert.IsType<Window>(FocusController.viewFocus);
		Assert.DoesNotContain("Open Pane", screen);
		Assert.All(window.plantAnchors, a => Assert.False(a.gameObject.activeSelf));
		Run("press Window.Open true", "press FocusController._ChangeViewToTopLevel");
		Run("click " + Pos("\"Window\" #0"));
		Assert.Contains("\"Open Pane\"", screen);
		Assert.All(window.plantAnchors, a => Assert.True(a.gameObject.activeSelf));
	}

	// J16: a lamp lights a plant in its cast until switched off; a doodad's colour is shown and saved.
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
		Run("click " + At("Lamp"), "press LightSourceDoodad.SetOn false");
		Assert.Equal(LightSource.LightAmount.none, Plant.plantAndPotData.lightAmount);
		Run("press LightSourceDoodad.SetOn true", "press PlaceableView.SetPlantPotColor 3");
		Assert.Equal(LightSource.LightAmount.high, Plant.plantAndPotData.lightAmount);
		Assert.Equal(Constants.colorPalette[3], ((Doodad)FocusController.viewFocus).colorRenderers[0].sharedMaterial.GetColor("_Color"));
		Restart();
		DoodadData lamp = SaveLoad.gameState.doodadData.Single();
		Assert.Equal((3, true), (lamp.color, lamp.on));
	}
}
