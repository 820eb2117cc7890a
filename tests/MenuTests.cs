/*
 * Drives the title, select, how-to-play, items and thank-you scenes by button presses and checks
 * the scene index reached and the sounds and quit calls printed. Scene indices seen: 0 title, 4
 * select, 1 how to play, 6 game, 3 items, 5 thank you.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void TitleStartGoesToSelect()
	{
		Play.Launch();
		string output = Play.Run("press StartButtonPressed", "wait 40");
		Assert.Contains("AudioSource.PlayOneShot Sounds/Sound04", output);
		Assert.Equal(4, Application.loadedLevel);
	}

	[Fact]
	public void TitleItemsGoesToItemsWithoutBackButton()
	{
		Play.Launch();
		// Set to true first, so the hidden back button shows the title route does not keep this
		// flag.
		ApplicationVariables.m_bShowBackButton = true;
		Play.Run("press ItemsButtonPressed", "wait 40");
		Assert.Equal(3, Application.loadedLevel);
		Assert.False(Play.Active("BackButton"));
	}

	[Fact]
	public void TitleQuitPlaysQuitSoundAndQuits()
	{
		Play.Launch();
		string output = Play.Run("press QuitButtonPressed", "wait 40");
		Assert.Contains("AudioSource.PlayOneShot Sounds/Sound64", output);
		Assert.Contains("Application.Quit", output);
		Assert.True(EngineHost.quit);
	}

	[Fact]
	public void SelectSetsDifficultyAndGoesToHowToPlay()
	{
		string[] buttons = { "EasyButtonPressed", "NormalButtonPressed", "HardButtonPressed" };
		// Each button sets the difficulty index 0, 1 or 2 and opens how-to-play.
		for (int difficulty = 0; difficulty < 3; difficulty++)
		{
			Play.Launch();
			Play.Run("press StartButtonPressed", "wait 40", "press " + buttons[difficulty], "wait 40");
			Assert.Equal(difficulty, ApplicationVariables.m_difficulty);
			Assert.Equal(1, Application.loadedLevel);
		}
	}

	[Fact]
	public void HowToPlayOkGoesToGame()
	{
		Play.Launch();
		// The change to the game takes between 20 and 40 frames after OK.
		Play.Run("press StartButtonPressed", "wait 40", "press NormalButtonPressed", "wait 40", "press OkButtonPressed", "wait 20");
		Assert.Equal(1, Application.loadedLevel);
		Play.Run("wait 20");
		Assert.Equal(6, Application.loadedLevel);
	}

	[Fact]
	public void ItemsBackGoesToTitle()
	{
		Play.Launch();
		Play.Run("press ItemsButtonPressed", "wait 40", "press BackButtonPressed", "wait 40");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void ThankYouBackPlaysThankYouThenGoesToTitle()
	{
		Play.Launch();
		Play.Run("press ItemsButtonPressed", "wait 40", "press GoGetItemButtonPressed", "wait 40");
		Assert.Equal(5, Application.loadedLevel);
		// The thank-you sound plays while the scene stays for 30 frames, and the title follows by
		// 50.
		string output = Play.Run("press BackButtonPressed", "wait 30");
		Assert.Contains("AudioSource.PlayOneShot Sounds/Sound51", output);
		Assert.Equal(5, Application.loadedLevel);
		Play.Run("wait 20");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void EscapeOrPauseQuitsOnAndroidOnlyAndAStartOrResumeDoesNot()
	{
		Assert.DoesNotContain("Application.Quit", Play.Launch() + Play.Run("press ItemsButtonPressed", "wait 40", "press GoGetItemButtonPressed", "wait 40"));
		Assert.Equal(5, Application.loadedLevel);
		// On the editor platform neither Escape nor pause quits.
		Application.platform = RuntimePlatform.WindowsEditor;
		Play.Run("key Escape", "pause");
		Assert.False(EngineHost.quit);

		Application.platform = RuntimePlatform.Android;
		Assert.Contains("Application.Quit", Play.Run("key Escape"));
		// Cleared so the pause check is not passed by the earlier quit.
		EngineHost.quit = false;
		Assert.Contains("Application.Quit", Play.Run("pause"));
	}
}
