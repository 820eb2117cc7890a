using System.IO;
using System.Linq;
using Image = SixLabors.ImageSharp.Image;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class DeviceTests
{
	// Title -> Items -> Go get item -> the ad level, with the ad service set to answer so.
	static string GoGetItem(ShowResult result, bool ready, bool supported = true)
	{
		Play.Launch();
		Advertisement.supported = supported;
		Advertisement.result = result;
		Advertisement.ready = ready;
		return Play.Run("press ItemsButtonPressed", "wait 40", "press GoGetItemButtonPressed") + Play.WaitUntil(() => Application.loadedLevel == 2, 40);
	}

	[Fact]
	public void AdRecordsEachResultThenGoesToThankYou()
	{
		ShowResult[] results = { ShowResult.Finished, ShowResult.Skipped, ShowResult.Failed };
		string[] logs = { "The ad was successfully shown.", "The ad was skipped before reaching the end.", "Error: The ad failed to be shown." };
		// The index is also the expected m_adsResult (0 finished, 1 skipped, 2 failed), which is
		// not the ShowResult enum's own order.
		for (int i = 0; i < 3; i++)
		{
			GoGetItem(results[i], true);
			Assert.Contains(logs[i], Play.Run("wait 1"));
			Assert.Equal(i, ApplicationVariables.m_adsResult);
			Assert.Equal(5, Application.loadedLevel);
		}
	}

	[Fact]
	public void AdNotReadyTimesOutAfterTenSecondsAsFailedAndNotSupportedFailsAtOnce()
	{
		GoGetItem(ShowResult.Finished, false);
		// Cleared so that the 2 asserted below can only come from the timeout.
		ApplicationVariables.m_adsResult = 0;
		int frames = 0;
		for (; Application.loadedLevel == 2 && frames < 700; frames++)
			Play.Run("wait 1");
		// Ten seconds is 600 steps of 1/60 s.
		Assert.InRange(frames, 600, 602);
		Assert.Equal(2, ApplicationVariables.m_adsResult);
		Assert.Equal(5, Application.loadedLevel);

		Assert.Contains("Platform not supported", GoGetItem(ShowResult.Finished, true, false));
		ApplicationVariables.m_adsResult = 0;
		Play.Run("wait 1");
		Assert.Equal(2, ApplicationVariables.m_adsResult);
		Assert.Equal(5, Application.loadedLevel);
	}

	[Fact]
	public void ScreenshotWritesPngToCameraFolderOnAndroidAndToDataPathOnIPhone()
	{
		Play.StartGame("Easy");
		EngineHost.deviceRoot = Path.Combine(Path.GetTempPath(), "swaptomatchcolor-test-" + System.Guid.NewGuid());
		string output = Play.Run("press Take");
		// Single() needs exactly one file, and the fresh deviceRoot holds only this run's.
		string shot = Directory.GetFiles(Path.Combine(EngineHost.deviceRoot, "DCIM", "Camera")).Single();
		Assert.Matches(@"Screenshot\d+\.png$", shot);
		Assert.Contains("android.media.MediaScannerConnection.scanFile(com.unity3d.player.UnityPlayer.currentActivity.getApplicationContext(), [", output);
		Assert.Contains(Path.GetFileName(shot) + "], null, null)", output);
		var png = Image.Identify(shot);
		Assert.Equal(480, png.Width);
		Assert.Equal(800, png.Height);

		Application.platform = RuntimePlatform.IPhonePlayer;
		Play.Run("press Take");
		Assert.Equal(800, Image.Identify(Directory.GetFiles(Application.persistentDataPath).Single()).Height);
		Directory.Delete(EngineHost.deviceRoot, true);
	}

	[Fact]
	public void TitleCubeIsTexturedFramedAndWireframed()
	{
		Play.Launch();
		GameObject cube = GameObject.Find("Cube");
		Vector2[] uv = cube.GetComponent<MeshFilter>().mesh.uv;
		Assert.Equal(new Vector2(0.333f, 0), uv[1]);
		Assert.Equal(new Vector2(1, 0.666f), uv[21]);

		Play.Run("wait 1");
		LineRenderer frame = cube.GetComponent<LineRenderer>();
		Assert.Equal(5, frame.positions.Length);
		Assert.Equal(frame.positions[0], frame.positions[4]);
		Assert.All(frame.positions, p => Assert.InRange(p.y, 2 - 0.56f, 2 + 0.56f));
		// EngineHost.lines holds only the segments drawn through GL in the last frame.
		Assert.Equal(48, EngineHost.lines.Count);
		Assert.All(EngineHost.lines, l => Assert.InRange(l.Value[0].y, 2 - 0.56f, 2 + 0.56f));
		Color frameColour = frame.startColor;
		Color wireColour = EngineHost.lines[0].Key;
		Play.Run("wait 4");
		Assert.NotEqual(frameColour, frame.startColor);
		Assert.NotEqual(wireColour, EngineHost.lines[0].Key);

		GameObject plain = new GameObject("Plain");
		// This object has no MeshFilter, so the script should log its error.
		plain.AddComponent<CubeTexture>();
		Assert.Contains("Script needs to be attached to built-in cube", Play.Run("wait 1"));
	}
}
