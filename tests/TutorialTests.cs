using System.Linq;
using Xunit;

public class TutorialTests : GameTest
{
	static int[] Active() => TutorialControl.activeTutorials.Select(t => t.tutorialData.id).OrderBy(i => i).ToArray();

	// The tutorials load with the save; dev key Y skips the active ones, and they stay done.
	[Fact]
	public void TutorialsLoadAndSkip()
	{
		Assert.Equal(new[] { 0, 1, 2, 3 }, Active());
		Run("click 500 500", "key Y");
		Assert.Equal(4, Active().Length);
		Run("type developer", "key Y");
		Assert.Empty(Active());
		Restart();
		Assert.Equal(4, TutorialControl.tutorials.Count);
		Assert.Empty(Active());
	}

	// A new game after a reset starts every tutorial afresh, the bathroom's too.
	[Fact]
	public void ResetRestartsTutorials()
	{
		Run("click 500 500", "type developer", "key Y", "press HUD.OpenMenu", "press ShopView.SwitchToSettings",
			"press SettingsView.TryResetGame", "press ConfirmationView.Confirm");
		Assert.Equal(new[] { 0, 1, 2, 3 }, Active());
	}

	// A save made before tutorials existed loads with none.
	[Fact]
	public void SaveWithoutTutorialsLoads()
	{
		Restart(g => g.tutorialData = null);
		Assert.Empty(SaveLoad.gameState.tutorialData);
		Assert.Empty(TutorialControl.tutorials);
	}
}
