using System.Collections.Generic;
using Xunit;

// Quests and the to-do list.
public class QuestTests : GameTest
{
	// A fourth piece of furniture in the room brings the to-do list.
	void PlaceBox()
	{
		Run("click 400 300", "press HUD.OpenMenu", "press ShopView.SetShowMode 1",
			"press ShopItemButton[0].Select", "press ShopItemButton[0].Select", "press ConfirmationView.Confirm");
		Run("click " + At("furnitureHorizontal anchor"));
	}

	void OpenWindowZero()
	{
		Run("click " + At("Window"));
		Run("press Window.OpenAnimation", "press FocusController._ChangeViewToTopLevel");
	}

	// The list comes once the room fills; opening the boarded window completes quest 2, and with the
	// list in focus it is claimed for 3 blossoms, replaced by quest 3, and the story lines move on.
	[Fact]
	public void TodoListClaimsAndReplacesQuests()
	{
		PlaceBox();
		Assert.Contains("\"To-do List\" #4", screen);
		Assert.Equal(113, TodoList.todoList.furnitureData.anchorID);
		OpenWindowZero();
		Assert.Equal(new List<int> { 2 }, General.questsComplete);
		Assert.Contains("[StatusButton[0].OnClick notification #4]", screen);
		Run("press StatusButton[0].OnClick", "wait 2");
		Assert.Equal(3, General.blossoms);
		Assert.Equal(new List<int> { 0, 1, 3 }, General.questsActive);
		Assert.Contains("\"• Name one of your plants <sprite=1><size=75%>x1\"", screen);
		Assert.Contains("\"• need wifi!\" \"• check if BCBS payment went through\"", screen);
		Assert.DoesNotContain("notification", screen);
	}

	// Phase 1 waits for the window quest: a claimed slot stays crossed out while no phase 0 quest is
	// left; then phase 1 quests fill the slots in list order, and nine completions open phase 2.
	[Fact]
	public void PhasesGateTheNextQuest()
	{
		PlaceBox();
		General.questsComplete = new List<int> { 0, 1 };
		Run("click " + At("To-do List"), "wait 3");
		Assert.Equal(new List<int> { 3, 1, 2 }, General.questsActive);
		Assert.Equal(3, General.blossoms);
		Assert.Contains("\"<s>• Fully grow a <i>Prairie Star</i>", screen);
		Run("press FocusController._ChangeViewToTopLevel");
		OpenWindowZero();
		Run("click " + At("To-do List"), "wait 3");
		Assert.Equal(new List<int> { 3, 100, 101 }, General.questsActive);
		Assert.Equal(6, General.blossoms);
		Run("type developer", "type comp", "wait 3");
		Assert.Equal(new List<int> { 102, 103, 104 }, General.questsActive);
		Assert.Equal(17, General.blossoms);
		Run("type comp", "wait 3");
		Assert.Equal(new List<int> { 200, 201, 202 }, General.questsActive);
		Assert.Equal(new List<int> { 0, 1, 2, 3, 100, 101, 102, 103, 104 }, General.questsClaimed);
	}
}
