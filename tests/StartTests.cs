/*
 * Checks a fresh game before and after the title click: 4 leaves, quests 0 to 2, windows 0 to 2 in
 * room 0, and no button to the locked bathroom.
 */
using System.Linq;
using Xunit;

// Start a game.
public class StartTests : GameTest
{
	[Fact]
	public void NewGameShowsTitleThenRoom()
	{
		Assert.Equal(4, General.leaves);
		Assert.Equal(0, General.blossoms);
		Assert.Equal(new[] { 0, 1, 2 }, General.questsActive);
		Assert.Equal(new[] { 0, 1, 2 }, SaveLoad.gameState.furnitureData.Where(f => f.roomID == 0 && f.subType == "Window").Select(f => f.id));
		Assert.True(TitleScreenView.titleScreenView.IsOpen());
		Assert.DoesNotContain("\nRoomView:", screen);
		Run("click 400 300");
		Assert.False(TitleScreenView.titleScreenView.IsOpen());
		Assert.Contains("\nRoomView:", screen);
		Assert.Contains("\"Window\" #2", screen);
		Assert.DoesNotContain("SwitchToRoom 1", screen);
	}
}
