/*
 * Checks the text session through Program.Build and Program.Command by sending commands and
 * searching the printed scene. Each instance points saved files at a new temporary folder and
 * writes a small PNG there for the camera to read through WEBCAM_IMAGE. Saved photos can then be
 * compared byte for byte with that image. Dispose deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using StbImageWriteSharp;
using UnityEngine;
using Xunit;

// One class, so the tests run one at a time: the player loop is static.
public class GameTests : IDisposable
{
	private readonly string folder = Directory.CreateTempSubdirectory().FullName;
	private readonly byte[] picture;

	public GameTests()
	{
		Application.persistentDataPath = folder;
		string path = Path.Combine(folder, "camera.png");
		using (FileStream stream = File.Create(path))
		{
			// 4 channels × 4 wide × 3 high gives 48 bytes; i*5 peaks at 235, so the byte cast
			// never overflows.
			new ImageWriter().WritePng(Enumerable.Range(0, 4 * 3 * 4).Select(i => (byte)(i * 5)).ToArray(), 4, 3, ColorComponents.RedGreenBlueAlpha, stream);
		}
		picture = File.ReadAllBytes(path);
		Environment.SetEnvironmentVariable("WEBCAM_IMAGE", path);
	}

	public void Dispose()
	{
		Directory.Delete(folder, true);
	}

	private static string Run(params string[] commands)
	{
		// Aggregate keeps only the last command's printout; earlier outputs are discarded.
		return commands.Aggregate("", (_, command) => Program.Command(command));
	}

	private static string Play(params string[] commands)
	{
		Program.Build(false);
		return Run(commands);
	}

	// A round of 12 s with the given shots, then shot checking.
	private static string Round(params string[] shots)
	{
		// The -30 is clamped to 0.2 min, which is 12 s. "wait 11" outlasts the hide countdown of
		// about 10 s, and "wait 13" outlasts the 12 s round.
		return Run(["add -30", "play", "wait 11", "go", .. shots, "wait 13", "check"]);
	}

	private byte[] Saved(string name)
	{
		return File.ReadAllBytes(Path.Combine(folder, name));
	}

	[Fact]
	public void AddChangesTheRoundLengthWithinItsBounds()
	{
		Assert.Contains("SetupTimer: 25 min.", Play("add 5"));
		Assert.Contains("SetupTimer: 0.2 min.", Play("add -30"));
	}

	[Fact]
	public void HowToPlayShowsAndCloses()
	{
		Assert.Contains("HowToPlay", Play("howto"));
		// Closing the tutorial gives the same printout as a freshly built scene.
		Assert.Equal(Program.Build(false), Run("howto", "close"));
	}

	[Fact]
	public void HideCountsDownToReady()
	{
		Assert.Contains("HideTimer: 5", Play("play", "wait 5"));
		Assert.Contains("HideScreen", Run("wait 4.9"));
		Assert.Contains("ReadyScreen", Run("wait 0.2"));
	}

	[Fact]
	public void PhotoRoundCountsMinutesThenSecondsToTimesUp()
	{
		// "add 5" gives 25, so the round starts at 20 min and "add -18" leaves 2 min. Then 120 s −
		// 108 s leaves the 12 s checked next.
		Assert.Contains("PhotoTimer: 2\n", Play("add -18", "play", "wait 11", "go"));
		Assert.Contains("PhotoTimer: 12s", Run("wait 108"));
		Assert.Contains("TimesUp", Run("wait 12.5"));
	}

	[Fact]
	public void ShootSavesCountsAndAddsToTheLibrary()
	{
		Program.Build(false);
		string checking = Round("shoot", "shoot");
		Assert.Contains("ShotAmount: 2", checking);
		// Splitting on the name yields one more piece than there are clones.
		Assert.Equal(2, checking.Split("Photo(Clone)").Length - 1);
		Assert.Equal(picture, Saved("photo0.png"));
		Assert.Equal(picture, Saved("photo1.png"));
	}

	[Fact]
	public void LibraryHidesPhotoTaking()
	{
		// After "library", no screen root remains active; only GameManager and the trailing blank
		// line print.
		Assert.Equal("GameManager\n\n", Play("play", "wait 11", "go", "library"));
	}

	[Fact]
	public void ToggleCrossesAPhotoOutAndBackIn()
	{
		Program.Build(false);
		Round("shoot", "shoot");
		string crossed = Run("toggle 2");
		Assert.Contains("ShotAmount: 1", crossed);
		// The cross appears only under the second photo, at the next indent level.
		Assert.Contains("Photo(Clone)\n      Photo(Clone)\n        Cross", crossed);
		string restored = Run("toggle 2");
		Assert.Contains("ShotAmount: 2", restored);
		Assert.DoesNotContain("Cross", restored);
	}

	[Fact]
	public void WinnerPlaysTheMusic()
	{
		Program.Build(false);
		Round();
		Assert.Contains("GameManager (playing)", Run("winner"));
	}

	[Fact]
	public void RestartShowsTheStartAndEmptiesTheLibrary()
	{
		Program.Build(false);
		Round("shoot");
		Assert.Contains("StartScreen", Run("restart"));
		Assert.DoesNotContain("Photo(Clone)", Round());
	}

	[Fact]
	public void DebugSavesTheFirstFrameOutsideTheLibrary()
	{
		Program.Build(true);
		// In debug mode the library stays empty, yet photo0.png still holds the camera image.
		Assert.DoesNotContain("Photo(Clone)", Round());
		Assert.Equal(picture, Saved("photo0.png"));
	}
}
