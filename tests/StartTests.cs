using System.Linq;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void NewGameShowsTitleThenRoom()
	{
		Assert.Equal(4, General.leaves);
		Assert.Equal(0, General.blossoms);
		Assert.True(TitleScreenView.titleScreenView.IsOpen());
	}
}
