using System.Linq;
using UnityEngine;
using Xunit;

// Rooms and the bathroom.
public class RoomTests : GameTest
{
	static FurnitureData Record(int id) => SaveLoad.gameState.furnitureData.Single(f => f.id == id);
	static int Trails() => Object.FindObjectsOfType<Condensation>().Sum(c => c.transform.childCount);

	void BuyBathroomAndBox()
	{
		Run("click 400 300", "type needcash", "press HUD.OpenMenu", "press ShopView.SetShowMode 1",
			"press ShopItemButton[14].Select", "press ShopItemButton[14].Select", "press ConfirmationView.Confirm", "press ConfirmationView.Deny",
			"press ShopItemButton[0].Select", "press ShopItemButton[0].Select", "press ConfirmationView.Confirm");
	}

	// Switching saves and unloads the living room's placed items and loads the bathroom with its fixed
	// windows and tub; the shower makes it steamy, and only then can the steam be drawn on.
	[Fact]
	public void SwitchToBathroomShowerAndSteam()
	{
		BuyBathroomAndBox();
		Run("click " + At("furnitureHorizontal anchor"), "press ChangeRoomView.NextRoom");
		Assert.Equal((1, 1), (RoomControl.currentRoom.id, General.roomID));
		Assert.DoesNotContain("Cardboard Box", screen);
		Assert.False(Record(3).inInventory);
		Assert.Equal((0, 0), (Record(3).roomID, Record(3).anchorID));
		Assert.Contains("\"Window\" #-10", screen);
		Assert.Contains("\"Window\" #-11", screen);
		Assert.Contains("\"Bathtub\" #-12", screen);

		string window = At("Window");
		int dry = Trails();
		Run("click " + window);
		Run("click " + At("Window"), "press FocusController._ChangeViewToTopLevel");
		Assert.Equal(dry, Trails());
		Run("click " + At("Bathtub"), "set FurnitureView.visualBoolZeroToggle true");
		Assert.True(Shower.steamyBathroom && Record(-12).visualBoolZero);
		Run("press FocusController._ChangeViewToTopLevel");
		Run("click " + window);
		int trails = Trails();
		Run("click " + At("Window"));
		Assert.Equal(trails + 1, Trails());

		// Dragged, a stroke fills the gap between frames with marks about 0.06 apart.
		Vector3 from = Input.mousePosition, to = from + new Vector3(30, 0, 0);
		float gap = Vector3.Distance(Camera.main.ScreenToWorldPoint(from), Camera.main.ScreenToWorldPoint(to));
		trails = Trails();
		foreach (Vector3 at in new[] { from, to })
		{
			Input.SetMouse(at);
			Input.PressMouse(0);
			EngineLoop.RunFrame(1f / Player.FramesPerSecond);
		}
		Assert.InRange(Trails() - trails, 2 + gap / 0.06f, 3 + gap / 0.06f);

		Run("press ChangeRoomView.NextRoom");
		Assert.Equal(0, General.roomID);
		Assert.Contains("\"Cardboard Box\" #3", screen);
	}

	// Items keep the room they were set down in: a restart opens the room last shown with its items,
	// the other room's items stay saved but unloaded, and a reset's new game has none of them and its bathroom's shower off.
	[Fact]
	public void ItemsStayInTheirRoom()
	{
		BuyBathroomAndBox();
		Run("click " + At("furnitureHorizontal anchor"), "press ChangeRoomView.NextRoom", "press HUD.OpenMenu",
			"press ShopItemButton[0].Select", "press ShopItemButton[0].Select", "press ConfirmationView.Confirm");
		Run("click " + At("furnitureHorizontal anchor"));
		Run("click " + At("Bathtub"), "set FurnitureView.visualBoolZeroToggle true");
		Assert.Equal((1, true), (Record(5).roomID, Record(-12).visualBoolZero));
		Restart();
		Run("click 400 300");
		Assert.Equal(1, RoomControl.currentRoom.id);
		Assert.Contains("\"Cardboard Box\" #5", screen);
		Assert.DoesNotContain("#3", screen);
		Run("press ChangeRoomView.NextRoom");
		Assert.Contains("\"Cardboard Box\" #3", screen);
		Assert.DoesNotContain("#5", screen);
		Assert.Equal((1, false), (Record(5).roomID, Record(5).inInventory));

		Run("press HUD.OpenMenu", "press ShopView.SwitchToSettings", "press SettingsView.TryResetGame", "press ConfirmationView.Confirm");
		Assert.False(Record(-12).visualBoolZero);
		Assert.DoesNotContain(SaveLoad.gameState.furnitureData, f => f.id == 3 || f.id == 5);
		Assert.DoesNotContain("Cardboard Box", screen);
	}
}
