using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the example as a user would: a fresh launch, typed commands, and what they printed.
static class Play
{
	// The tests' own temp folder, beside the build output, holds their stand-in device: a user's
	// saves stay untouched.
	static readonly string s_temp = Path.Combine(AppContext.BaseDirectory, "tmp");

	public static string Launch()
	{
		EngineHost.deviceRoot = Path.Combine(s_temp, "swaptomatchcolor-device");
		// Clears saves so no test sees what an earlier one stored.
		PlayerPrefs.DeleteAll();
		Advertisement.supported = true;
		Advertisement.ready = true;
		Advertisement.result = ShowResult.Finished;
		ApplicationVariables.m_bShowBackButton = false;
		// The field is private and static, so it outlives a launch in this process and is reset
		// through reflection.
		typeof(MainGame).GetField("m_bItemAlreadyUsed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		return Capture(Program.Start);
	}

	// A new start of the program, in a process of its own on the tests' device: what it printed.
	public static string NewStart(params string[] commands)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"));
		// The child process's temp folder is the tests' own.
		start.Environment["TMPDIR"] = s_temp;
		start.RedirectStandardInput = start.RedirectStandardOutput = true;
		using (Process program = Process.Start(start))
		{
			program.StandardInput.Write(string.Join("\n", commands) + "\n");
			// Closing input ends the command stream, so the program can finish and ReadToEnd
			// returns.
			program.StandardInput.Close();
			// Output is read before WaitForExit, so a full pipe cannot block the child while it is
			// awaited.
			string output = program.StandardOutput.ReadToEnd();
			program.WaitForExit();
			return output;
		}
	}

	public static string Run(params string[] commands)
	{
		return Capture(() => Array.ForEach(commands, Program.Run));
	}

	static string Capture(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			// The real console comes back even when the action throws.
			Console.SetOut(console);
		}
		return output.ToString();
	}

	// Title -> Start -> difficulty -> How to play OK -> the game, level 0.
	public static string StartGame(string difficulty)
	{
		string output = Launch() + Run("press StartButtonPressed", "wait 40", "press " + difficulty + "ButtonPressed", "wait 40", "press OkButtonPressed", "wait 40");
		Assert.Equal(6, Application.loadedLevel);
		return output;
	}

	public static T Find<T>() where T : Component
	{
		// First throws when no active object has the component.
		return EngineHost.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).First(c => c != null);
	}

	public static bool Active(string name)
	{
		return GameObject.Find(name) != null;
	}

	public static string Digits(Numbers numbers)
	{
		return string.Concat(numbers.m_spriteRenderers.Select(r => r.sprite == null ? "-" : r.sprite.name));
	}

	public static List<ShapeBrain> Cubes(int direction)
	{
		return EngineHost.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<ShapeBrain>())
			.Where(b => b != null && b.m_direction == direction).OrderBy(b => b.m_rowNo * 10 + b.m_columnNo).ToList();
	}

	public static ShapeBrain Above(ShapeBrain bottom)
	{
		// Direction -1 selects the top cubes, matched by row and column.
		return Cubes(-1).First(b => b.m_rowNo == bottom.m_rowNo && b.m_columnNo == bottom.m_columnNo);
	}

	public static string Tap(ShapeBrain cube)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(cube.transform.position);
		return Run("tap " + p.x + " " + p.y);
	}

	// Swaps the bottom row by taps until each cube stands under the top cube of its colour
	// (a pair that lines up early speeds up and may melt away meanwhile).
	public static string Solve()
	{
		string output = "";
		for (int column = 0; column < 5; column++)
		{
			ShapeBrain bottom = Cubes(1).FirstOrDefault(b => b.m_rowNo == 0 && b.m_columnNo == column);
			if (bottom != null && bottom.m_colorNo != Above(bottom).m_colorNo)
			{
				// The partner lies further right, has the colour wanted above this column, and is
				// misplaced itself.
				ShapeBrain other = Cubes(1).First(b => b.m_columnNo > bottom.m_columnNo && b.m_colorNo == Above(bottom).m_colorNo && b.m_colorNo != Above(b).m_colorNo);
				output += Tap(bottom) + Tap(other) + Run("wait 20");
			}
		}
		return output;
	}

	// Waits for the next level's cubes to be built and started.
	public static string NextLevel()
	{
		// Five bottom cubes within 60 frames, then 2 frames for them to start.
		return WaitUntil(() => Cubes(1).Count == 5, 60) + Run("wait 2");
	}

	// Runs frames until the condition holds, at most the given number.
	public static string WaitUntil(Func<bool> condition, int frames = 1500)
	{
		string output = "";
		for (int i = 0; i < frames && !condition(); i++)
			output += Run("wait 1");
		// Fails the test when the frame limit runs out first.
		Assert.True(condition());
		return output;
	}
}
