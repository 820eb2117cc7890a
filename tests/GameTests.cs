/*
 * Plays whole games through the Play helpers and checks what the running scene shows and prints:
 * cube rows, sounds, score and item digits, and saved preferences. Each test starts from a fresh
 * launch, drives the game with taps, button presses and frame waits, and reads the live ShapeBrain
 * and MainGame components. Sound and quit calls are checked in the captured console text.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// Every cube on level 0 must take one of these four material colours.
	/// </summary>
	static readonly Color[] s_levelZeroColours = { new Color(1, 0, 0, 1), new Color(0, 1, 0, 1), new Color(0, 0, 1, 1), new Color(1, 1, 0, 1) };

	/// <summary>
	/// Counts literal, non-overlapping occurrences, because the text is escaped before use as a
	/// pattern.
	/// </summary>
	static int Count(string output, string text)
	{
		return Regex.Matches(output, Regex.Escape(text)).Count;
	}

	[Fact]
	public void LevelBuildsTwoMovingRowsWithGoSoundMusicAndUseItemWord()
	{
		string output = Play.StartGame("Easy");
		Assert.Contains("AudioSource.PlayOneShot Sounds/Sound61", output);
		Assert.Contains("AudioSource.Play Music/GameMusic6 volume 1 loop", output);
		Assert.True(Play.Active("WordUseItem"));

		var top = Play.Cubes(-1);
		var bottom = Play.Cubes(1);
		Assert.Equal(5, top.Count);
		Assert.Equal(5, bottom.Count);
		Assert.All(top.Concat(bottom), b => Assert.Contains(b.renderer.material.color, s_levelZeroColours));
		// Both rows hold the same multiset of colour numbers, so every top cube has a bottom
		// partner to be swapped under it.
		Assert.Equal(top.Select(b => b.m_colorNo).OrderBy(c => c), bottom.Select(b => b.m_colorNo).OrderBy(c => c));

		float[] before = top.Concat(bottom).Select(b => b.transform.position.y).ToArray();
		Play.Run("wait 60");
		// Only top cubes with no same-coloured cube beneath them are checked, since a matched pair
		// speeds up. After 60 frames the expected drop is 0.42 to 0.54 (0.35 or 0.45 times 0.02
		// times 60), with 0.001 slack.
		for (int i = 0; i < 5; i++)
		{
			float moved = before[i] - top[i].transform.position.y;
			if (bottom.All(b => b.m_columnNo != top[i].m_columnNo || b.m_colorNo != top[i].m_colorNo))
				Assert.InRange(moved, 0.35f * 0.02f * 60 - 0.001f, 0.45f * 0.02f * 60 + 0.001f);
		}
		// Both rows have moved inward past plus or minus 5.15 (5.5 less 0.35).
		Assert.All(top, b => Assert.True(b.transform.position.y < 5.5f - 0.35f));
		Assert.All(bottom, b => Assert.True(b.transform.position.y > -5.5f + 0.35f));

		Assert.True(Play.Active("WordUseItem"));
		// The use-item word is gone after this wait.
		Play.Run("wait 200");
		Assert.False(Play.Active("WordUseItem"));
	}

	[Fact]
	public void TapSelectsAndSecondTapSwapsAlongParabola()
	{
		Play.StartGame("Normal");
		// Already matched bottom cubes are left out, because they may melt away during the test.
		var bottom = Play.Cubes(1).Where(b => b.m_colorNo != Play.Above(b).m_colorNo).ToList();
		ShapeBrain a = bottom[0];
		// Null when no other unmatched bottom cube shares a's colour, so the block below is
		// skipped.
		ShapeBrain same = bottom.FirstOrDefault(b => b != a && b.m_colorNo == a.m_colorNo);
		ShapeBrain other = bottom.First(b => b.m_colorNo != a.m_colorNo);

		Assert.Contains("AudioSource.PlayOneShot Sounds/FLUB", Play.Tap(a));
		Play.Run("wait 5");
		Assert.True(a.m_bSelected);
		// A selected cube is turned, so its rotation's w is no longer 1 to three decimals.
		Assert.NotEqual(1f, System.Math.Abs(a.transform.rotation.w), 3);
		Play.Tap(a);
		Assert.False(a.m_bSelected);
		if (same != null)
		{
			// Tapping a same-coloured cube moves the selection to it instead of swapping.
			Play.Tap(a);
			Play.Tap(same);
			Assert.False(a.m_bSelected);
			Assert.True(same.m_bSelected);
			Play.Tap(same);
		}

		// Parent positions are compared because the swap moves the parent.
		Vector3 aStart = a.transform.parent.position;
		Vector3 otherStart = other.transform.parent.position;
		int aColumn = a.m_columnNo;
		int otherColumn = other.m_columnNo;
		Play.Tap(a);
		Play.Tap(other);
		Play.Run("wait 6");
		// Six frames into the swap, a has left the row plane towards negative z.
		Assert.True(a.transform.parent.position.z < -1.5f);
		Play.Run("wait 14");
		// After 20 frames both x positions and column numbers are exchanged, and neither cube
		// stays selected.
		Assert.Equal(otherStart.x, a.transform.parent.position.x, 3);
		Assert.Equal(aStart.x, other.transform.parent.position.x, 3);
		Assert.Equal(otherColumn, a.m_columnNo);
		Assert.Equal(aColumn, other.m_columnNo);
		Assert.False(a.m_bSelected || other.m_bSelected);
	}

	[Fact]
	public void MatchesScoreAndLevelUpUntilWrongColourEndsGame()
	{
		string output = Play.StartGame("Easy") + Play.Solve();
		MainGame game = Play.Find<MainGame>();
		ShapeBrain lit = Play.Cubes(1)[0];
		LineRenderer line = lit.GetComponent<LineRenderer>();
		// Solving lights the first bottom cube, and its line runs from that cube up to the top
		// cube above it.
		Assert.True(lit.GetComponent<ThunderLighting>().m_bLighting);
		Assert.Equal(lit.transform.position.y, line.positions[0].y, 3);
		Assert.Equal(Play.Above(lit).transform.position.y, line.positions[line.positions.Length - 1].y, 3);
		// Each of the five pairs adds 1 and plays both sounds once.
		output += Play.WaitUntil(() => Play.Digits(game.m_scoreNumbers) == "5-------");
		Assert.Equal(5, Count(output, "AudioSource.PlayOneShot Sounds/FLOOP_BE"));
		Assert.Equal(5, Count(output, "AudioSource.PlayOneShot Sounds/Sound22"));

		// level 1 builds anew; left unsolved, a wrong pair ends the game once the row has met
		output = Play.NextLevel();
		// The start sound of level 0 is not replayed on level 1.
		Assert.DoesNotContain("Sounds/Sound61", output);
		var mismatched = Play.Cubes(1).Where(b => b.m_colorNo != Play.Above(b).m_colorNo).ToList();
		// An active GlassCube child marks a mismatched pair that has met, and touch is then off
		// for it.
		Play.WaitUntil(() => mismatched.Any(b => b.transform.Find("GlassCube").gameObject.activeInHierarchy));
		ShapeBrain glass = mismatched.First(b => b.transform.Find("GlassCube").gameObject.activeInHierarchy);
		Assert.False(glass.m_bTouchDownEnable);
		// The tap is still logged, but it selects nothing.
		output = Play.Tap(glass);
		Assert.Contains("OnDoTouchDown: " + glass.m_uniqueNo, output);
		Assert.DoesNotContain("Sounds/FLUB", output);
		// The game-over menu must appear within 400 frames.
		output = Play.WaitUntil(() => Play.Active("GameOverMenu"), 400);
		Assert.Contains("AudioSource.PlayOneShot Sounds/A1_07135", output);

		// Try again resets the score to 0 and replays the start sound.
		output = Play.Run("press TryAgainButtonPressed", "wait 40");
		Assert.False(Play.Active("GameOverMenu"));
		Assert.Equal("0-------", Play.Digits(game.m_scoreNumbers));
		Assert.Contains("Sounds/Sound61", output);
		Play.Run("press TitleButtonPressed", "wait 40");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void HintsLeadOnFirstLevelsAndHiScoreIsKeptPerDifficultyWithNewWord()
	{
		Play.StartGame("Easy");
		MainGame game = Play.Find<MainGame>();
		// The first NextLevel call passes at once on level 0, so the loop covers levels 0, 1 and
		// 2.
		for (int level = 0; level < 3; level++)
		{
			Play.NextLevel();
			if (level < 2)
			{
				// Hand hints sit 0.5 to the right of the cubes they point at, within 0.01.
				ShapeBrain first = Play.Cubes(1).Single(b => System.Math.Abs(b.transform.position.x + 0.5f - GameObject.Find("HandTap1").transform.position.x) < 0.01f);
				ShapeBrain second = Play.Cubes(1).Single(b => System.Math.Abs(b.transform.position.x + 0.5f - GameObject.Find("HandTap2").transform.position.x) < 0.01f);
				Assert.NotEqual(first.m_colorNo, Play.Above(first).m_colorNo);
				// The second hint is the cube holding the colour the first cube needs.
				Assert.Equal(second.m_colorNo, Play.Above(first).m_colorNo);
				Assert.True(Play.Active("WordTap1") && Play.Active("WordTap2"));
			}
			else
				Assert.False(Play.Active("HandTap1") || Play.Active("HandTap2"));
			Play.Solve();
			// The score adds up to 5, 10, then 15; one digit is padded with seven dashes, two
			// digits with six.
			int score = 5 * (level + 1);
			Play.WaitUntil(() => Play.Digits(game.m_scoreNumbers) == score + (score < 10 ? "-------" : "------"));
		}
		Assert.Equal("15------", Play.Digits(game.m_hiScoreNumbers));
		Assert.Equal(15, PlayerPrefs.GetInt("HiScoreEasy"));
		bool shown = false, hidden = false;
		// Over 30 frames the new-record word must both appear and disappear, so it blinks.
		for (int i = 0; i < 30; i++)
		{
			Play.Run("wait 1");
			shown |= Play.Active("WordNew");
			hidden |= !Play.Active("WordNew");
		}
		Assert.True(shown && hidden);

		// The high score is kept per difficulty, so Normal starts at 0.
		Play.Run("press TitleButtonPressed", "wait 40", "press StartButtonPressed", "wait 40", "press NormalButtonPressed", "wait 40", "press OkButtonPressed", "wait 40");
		Assert.Equal("0-------", Play.Digits(Play.Find<MainGame>().m_hiScoreNumbers));
	}

	[Fact]
	public void HelpAndSlowDownItemsAreFreeOnLevelZeroThenCountedAndShownOnItemsScreen()
	{
		Play.StartGame("Easy");
		MainGame game = Play.Find<MainGame>();
		string output = Play.Run("press ItemHelpButtonPressed", "wait 5");
		// The help item pulls two bottom cubes out of the row plane (z below -0.5).
		Assert.Equal(2, Play.Cubes(1).Count(b => b.transform.parent.position.z < -0.5f));
		Assert.Contains("Sounds/Sound04", output);
		// On level 0 the count stays at 3 of 9, so that use is free.
		Assert.Equal("-39-", Play.Digits(game.m_itemHNumbers));

		Play.Run("wait 15");
		ShapeBrain cube = Play.Cubes(1).First(b => b.m_colorNo != Play.Above(b).m_colorNo);
		float y = cube.transform.position.y;
		// Slow-down steps must be equal over two frames. Each is a third of normal speed: about
		// 0.00233 to 0.003.
		Play.Run("press ItemSlowDownButtonPressed", "wait 1");
		float step = cube.transform.position.y - y;
		Play.Run("wait 1");
		Assert.Equal(y + 2 * step, cube.transform.position.y, 4);
		Assert.InRange(step, 0.35f * 0.02f / 3 - 0.0001f, 0.45f * 0.02f / 3 + 0.0001f);
		// A second press is refused with Sound10, and the count is unchanged.
		Assert.Contains("Sounds/Sound10", Play.Run("press ItemSlowDownButtonPressed"));
		Assert.Equal("-39-", Play.Digits(game.m_itemSNumbers));

		Play.Run("wait 20");
		Play.Solve();
		Play.WaitUntil(() => Play.Cubes(1).Count == 0);
		// Help is refused once the level's cubes are gone.
		Assert.Contains("Sounds/Sound10", Play.Run("press ItemHelpButtonPressed"));
		Play.NextLevel();
		Play.Run("press ItemHelpButtonPressed", "press ItemSlowDownButtonPressed");
		// On level 1 each use takes one away: 3 becomes 2.
		Assert.Equal("-29-", Play.Digits(game.m_itemHNumbers));
		Assert.Equal("-29-", Play.Digits(game.m_itemSNumbers));

		Play.Run("press TitleButtonPressed", "wait 40", "press ItemsButtonPressed", "wait 40");
		Assert.Equal(3, Application.loadedLevel);
		Assert.Equal("-29-", Play.Digits(Play.Find<MainItems>().m_itemHNumbers));
		Assert.Equal("-29-", Play.Digits(Play.Find<MainItems>().m_itemSNumbers));
	}

	[Fact]
	public void EscapeInGameSavesAndQuitsAndANewStartReadsTheSaves()
	{
		Play.StartGame("Hard");
		Play.Solve();
		Play.WaitUntil(() => Play.Cubes(1).Count == 0);
		Play.NextLevel();
		Play.Run("press ItemHelpButtonPressed");
		MainGame game = Play.Find<MainGame>();
		// Saved as digits before quitting, to be matched in the new process.
		string hiScore = Play.Digits(game.m_hiScoreNumbers);
		Assert.NotEqual("0-------", hiScore);
		// Escape during play quits and writes the high score, key and help count to preferences.
		Assert.Contains("Application.Quit", Play.Run("key Escape"));
		Assert.Equal("sample studio swap to match color", PlayerPrefs.GetString("Key"));
		Assert.Equal(2, PlayerPrefs.GetInt("ItemHelpCount"));

		// A separate process reads those saves, and the show command prints the restored digits.
		string output = Play.NewStart("press StartButtonPressed", "wait 40", "press HardButtonPressed", "wait 40", "press OkButtonPressed", "wait 40", "show");
		Assert.Matches("\nHiScore .* digits " + hiScore, output);
		Assert.Matches("\nItemHelp .* digits -29-", output);
	}
}
