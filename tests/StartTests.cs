/*
 * Boots the game: the menu scene shows the splash within 60 frames, and a tap reaches the title
 * menu within 120.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void StartShowsSplashThenTapOpensTitleMenu()
	{
		GameHarness game = new GameHarness();
		Assert.True(game.runUntil("SplashState", 60));
		Assert.IsType<SplashState>(Main.m_menuScene.m_stateMachine.getCurrentState());
		game.tap(480, 320);
		Assert.True(game.runUntil("MainMenuState", 120));
		Assert.IsType<MainMenuState>(Main.m_menuScene.m_stateMachine.getCurrentState());
	}
}
