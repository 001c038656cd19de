/*
 * Moves furniture, plants and decorations through the running game and checks the anchors and save
 * records they end up with. Furniture snaps to free floor or wall anchors and may span several of
 * them; plants and decorations snap to anchors on furniture and move with it. Restart checks that
 * placement, and a piece still being carried, both persist through a save and reload.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Place and move furniture; place and move plants and decorations.
public class PlacingTests : GameTest
{
	static FurnitureData Furn(int id) => SaveLoad.gameState.furnitureData.Single(f => f.id == id);
	/// <summary>
	/// Plants and decorations are looked up together by id, so Placed works for either.
	/// </summary>
	static PlaceableData Placed(int id) => SaveLoad.gameState.plantData.Cast<PlaceableData>().Concat(SaveLoad.gameState.doodadData).Single(p => p.id == id);

	[Fact]
	public void FurnitureSnapsToFreeAnchorMovesAndStashesWithWhatStandsOnIt()
	{
		Run("click 400 300", "type needcash");
		Buy(1, 0);
		// The shared material's _PlacementTint shows the carried box as red when it isn't over a
		// free anchor and white when it is.
		Material tint = Furniture.FindFurniture(3).meshRenderers[0].sharedMaterial;
		Run("click 700 500");
		Assert.Contains("carried \"Cardboard Box\" #3", screen);
		Assert.True(Furn(3).pickedUp);
		Assert.Equal(Color.red, tint.GetColor("_PlacementTint"));
		// Moving over an anchor previews the box at that anchor's spot before the click places it.
		Assert.Contains("\"Cardboard Box\" #3 at 639 81", Run("move 700 200"));
		Assert.Equal(Color.white, tint.GetColor("_PlacementTint"));
		Run("click 639 81");
		Assert.Contains("carried -", screen);
		Assert.Equal(3, Furn(3).anchorID);
		Assert.False(Furn(3).pickedUp);

		Restart();
		Assert.Contains("\"Cardboard Box\" #3 at 639 81", Run("click 400 300"));
		Assert.True(Anchor.FindAnchor(3, Anchor.movementTypes.furnitureHorizontal).occupied);
		Buy(2, 0);
		Run("click 667 162");
		// The candle records the box as the furniture it stands on.
		Assert.Equal(3, Placed(5).furnitureId);

		Run("click 639 81", "press FurnitureView.MoveFurniture");
		Assert.Contains("carried \"Cardboard Box\" #3", screen);
		// Picking the box up again frees its floor anchor right away.
		Assert.False(Anchor.FindAnchor(3, Anchor.movementTypes.furnitureHorizontal).occupied);
		// Still carried after a restart, and its old slot stays free.
		Restart();
		Assert.Contains("carried \"Cardboard Box\" #3", Run("click 400 300"));
		Assert.False(Anchor.FindAnchor(3, Anchor.movementTypes.furnitureHorizontal).occupied);
		Run("click 963 81");
		Assert.Equal(5, Furn(3).anchorID);
		// The candle moves with the box: from 667 162 over 639 81 to 991 162 over 963 81, the same
		// offset.
		Assert.Contains("\"Candle\" #5 at 991 162", screen);

		Run("click 963 81", "press FurnitureView.TryStashFurniture");
		Assert.Contains("Put Cardboard Box in inventory? This will also stash everything on it.", screen);
		Run("press ConfirmationView.Confirm");
		Assert.True(Furn(3).inInventory && Placed(5).inInventory);
		Assert.DoesNotContain("Cardboard Box", screen);
		Assert.DoesNotContain("Candle", screen);
	}

	[Fact]
	public void PlantsAndDecorationsSetDownFocusStepMoveDropAndStash()
	{
		Run("click 400 300", "type needcash");
		Buy(1, 0);
		Run("click 639 81");
		Buy(0, 0);
		Assert.Contains("carried \"Garden Plant\" #5", screen);
		Run("click 611 162");
		// The focus view offers DropPlant only while a plant is carried.
		Assert.DoesNotContain("DropPlant", Run("click 639 81"));
		Run("press FocusController._ChangeViewToTopLevel");
		Buy(2, 0);
		Run("click 667 162");
		Assert.Contains("carried -", screen);
		// The plant took plant anchor 0 of box #3, and the candle the next free one, 1.
		Assert.Equal((3, 0, false), (Placed(5).furnitureId, Placed(5).furnitureAnchorId, Placed(5).pickedUp));
		Assert.Equal((3, 1), (Placed(6).furnitureId, Placed(6).furnitureAnchorId));

		Assert.Contains("focus \"Garden Plant\" #5", Run("click 611 162"));
		Assert.Contains("\nPlaceableView:", screen);
		Assert.Contains("focus \"Candle\" #6", Run("press PlaceableView.NextOrPrevPlaceable True"));
		Assert.Contains("focus \"Garden Plant\" #5", Run("press PlaceableView.NextOrPrevPlaceable False"));

		Run("press PlaceableView.MovePlaceable");
		Assert.Contains("carried \"Garden Plant\" #5", screen);
		Run("click 720 429");
		Assert.Equal((1, 1), (Placed(5).furnitureId, Placed(5).furnitureAnchorId));

		// Drop puts a carried plant back where it stood: the to-do list's status button, shown once
		// the boarded window is opened, focuses furniture while the plant is carried.
		Run("click " + At("Window", "0"), "press Window.OpenAnimation", "press FocusController._ChangeViewToTopLevel");
		// The plant is picked up from furniture 1, and then the status button focuses that
		// furniture so DropPlant can be pressed.
		Run("click 720 429", "press PlaceableView.MovePlaceable", "press StatusButton[0].OnClick");
		Run("press FurnitureView.DropPlant", "press FocusController._ChangeViewToTopLevel");
		Assert.Contains("carried -", screen);
		Assert.False(Placed(5).pickedUp);
		Assert.True(Furniture.FindFurniture(1).plantAnchors[1].occupied);

		Run("click 667 162", "press PlaceableView.StashPlaceable");
		Assert.True(Placed(6).inInventory);
		Assert.Equal(-1, Placed(6).furnitureId);
		Restart();
		Assert.Contains("\"Garden Plant\" #5 at 720 429", screen);
		// Only the stashed candle is missing after the reload; the plant keeps its spot.
		Assert.DoesNotContain("Candle", screen);
	}

	[Fact]
	public void AnchorsTakeTheNearestFreeSlotThatFitsTheWholeSpan()
	{
		Anchor A(int i) => Anchor.FindAnchor(i, Anchor.movementTypes.furnitureHorizontal);
		var floor = Anchor.movementTypes.furnitureHorizontal;
		Run("click 400 300", "type needcash");
		Buy(1, 0);
		// TrySnapToAnchor returns the free anchor of the given movement type at the point; a point
		// raised 3 units, the wall type, or an occupied slot all give null.
		Assert.Same(A(3), Anchor.TrySnapToAnchor(A(3).transform.position, 150, floor, Vector2Int.one));
		Assert.Null(Anchor.TrySnapToAnchor(A(3).transform.position + Vector3.up * 3, 150, floor, Vector2Int.one));
		Assert.Null(Anchor.TrySnapToAnchor(A(3).transform.position, 150, Anchor.movementTypes.furnitureVertical, Vector2Int.one));
		Run("click 639 81");
		Assert.Same(Furniture.FindFurniture(3), A(3).occupiedBy);
		Assert.Null(Anchor.TrySnapToAnchor(A(3).transform.position, 150, floor, Vector2Int.one));

		// A piece two slots wide needs a free right neighbour.
		var two = new Vector2Int(2, 1);
		// A(2) fits two slots only with the flag set, and then reports A(3) as the far slot; A(7)
		// can't fit them even with it.
		Assert.False(A(2).CanFitOccupierHere(two, false, out _));
		Assert.True(A(2).CanFitOccupierHere(two, true, out Anchor far) && far == A(3));
		Assert.False(A(7).CanFitOccupierHere(two, true, out _));
		Run("click 639 81", "press FurnitureView.MoveFurniture");
		Furniture box = Furniture.FindFurniture(3);
		box.anchorSize = two;
		// At 1287 81 the two-wide box finds no fit and stays carried.
		Run("click 1287 81");
		Assert.Contains("carried \"Cardboard Box\"", screen);
		Run("click 963 81");
		Assert.Equal((box, box, null), (A(5).occupiedBy, A(6).occupiedBy, A(7).occupiedBy));
		// The box takes slots 5 and 6 and sits midway between them; with slot 5 at 963 and slot 6
		// at 1125, it is clicked at 1044 below.
		Assert.Equal((A(5).posHere.position + A(6).posHere.position) / 2, box.transform.position);
		Run("click 1044 81", "press FurnitureView.MoveFurniture");
		Assert.False(A(5).occupied || A(6).occupied);

		// A piece two slots tall needs the slot below its own, and takes it too.
		Anchor W(int i) => Anchor.FindAnchor(i, Anchor.movementTypes.furnitureVertical);
		Run("click 639 81");
		Buy(1, 1);
		Furniture shelf = Furniture.pickedUpFurniture;
		shelf.anchorSize = new Vector2Int(1, 2);
		// Anchor 100 doesn't take the tall shelf, because a piece two tall needs the slot below
		// its own.
		Run("click " + At("furnitureVertical anchor", "100"));
		Assert.Null(W(100).occupiedBy);
		Run("click " + At("furnitureVertical anchor", "108"));
		// Placed at 108, the shelf also takes 100 but not 101.
		Assert.Equal((shelf, shelf, null), (W(108).occupiedBy, W(100).occupiedBy, W(101).occupiedBy));
		Run("click " + At("Small Shelf"), "press FurnitureView.MoveFurniture");
		Assert.False(W(108).occupied || W(100).occupied);
	}
}
