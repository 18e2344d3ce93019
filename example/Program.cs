/*
 * Runs the game as a text session: Build makes a fresh scene wired into a GameManager, records
 * which command words belong to which screen object, and runs one frame. Command then reads one
 * input line. It either advances frames at 30 per second for "wait", or runs the action of a
 * button whose screen is active. It returns a printout of every active object in the scene. Main
 * feeds each input line to Command until input ends. Build must run before Command, since buttons
 * is set only there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Does the engine's part: builds the scene, runs the frames and taps the buttons typed in.
public static class Program
{
	/// <summary>
	/// Each entry holds the object whose active state makes the button available, the command word,
	/// and a function of the command's argument that returns true only when the tap was carried
	/// out.
	/// </summary>
	private static List<(GameObject screen, string name, Func<string, bool> tap)> buttons;

	public static void Main(string[] args)
	{
		// "debug" anywhere among the arguments adds the debug camera object to the scene.
		Console.Write(Build(args.Contains("debug")));
		for (string line; (line = Console.ReadLine()) != null;)
		{
			Console.Write(Command(line));
		}
	}

	// Builds the scene and runs its first frame.
	public static string Build(bool debug)
	{
		// Clears the static object and behaviour lists, so a second Build starts from an empty
		// scene; the tests rely on this.
		PlayerLoop.NewScene();
		GameManager manager = Create<GameManager>("GameManager", null);
		manager.winnerMusic = manager.gameObject.AddComponent<AudioSource>();

		GameObject start = manager.StartScreenCanvas = new GameObject("StartScreen");
		manager.setupTimerText = Create<Text>("SetupTimer", start);
		GameObject howTo = manager.HowToPlayCanvas = new GameObject("HowToPlay");
		// Only this screen is made inactive here, so "close" is not offered until the tutorial is
		// shown.
		howTo.SetActive(false);
		manager.hideTimerText = Create<Text>("HideTimer", manager.HideScreenCanvas = new GameObject("HideScreen"));
		GameObject ready = manager.ReadyScreenCanvas = new GameObject("ReadyScreen");
		GameObject photoTaking = manager.PhotoTakingCanvas = new GameObject("PhotoTaking");
		manager.photoTimerText = Create<Text>("PhotoTimer", photoTaking);
		manager.shotAmountText = Create<Text>("ShotAmount", photoTaking);
		TakePicture camera = manager.takePictureScript = Create<RawImage>("Camera", photoTaking).gameObject.AddComponent<TakePicture>();
		GameObject timesUp = manager.TimesUpCanvas = new GameObject("TimesUp");
		GameObject shotChecking = manager.ShotCheckingCanvas = new GameObject("ShotChecking");
		manager.shotCheckingAmountText = Create<Text>("ShotAmount", shotChecking);

		// The library is a child of ShotChecking, so it and its photos print only while that
		// screen is active.
		PhotoLibrary library = camera.photoLibrary = Create<PhotoLibrary>("PhotoLibrary", shotChecking);
		library.libraryParentObject = new GameObject("Photos").transform;
		library.libraryParentObject.SetParent(library.transform);

		// The photo prefab, an asset off screen.
		var prefabs = new GameObject("Prefabs");
		// Inactive, so Print skips the prefab, and the player loop never runs its behaviours,
		// which are not active in hierarchy.
		prefabs.SetActive(false);
		library.imagePrefab = Create<Image>("Photo", prefabs);
		// The cross is a child of the prefab, so each clone gets its own cross, and the clone's
		// disabledCrossVisual points to that cross.
		library.imagePrefab.gameObject.AddComponent<PhotoButtonScript>().disabledCrossVisual = Create<Image>("Cross", library.imagePrefab.gameObject).gameObject;

		if (debug)
		{
			Create<RawImage>("DebugCamera", null).gameObject.AddComponent<DebugTakePicture>();
		}

		// Only "add" and "toggle" use their argument; for example, "add x" fails to parse and
		// returns false, so the button list is printed instead.
		buttons =
		[
			(start, "add", minutes => float.TryParse(minutes, out float value) && Tap(() => manager.AddValueToRunningRoundTimer(value))),
			(start, "howto", _ => Tap(() => manager.SwitchTutorial(true))),
			(start, "play", _ => Tap(() => manager.switchGameState("hide"))),
			(howTo, "close", _ => Tap(() => manager.SwitchTutorial(false))),
			(ready, "go", _ => Tap(() => manager.switchGameState("photo"))),
			(photoTaking, "shoot", _ => Tap(camera.TakePhoto)),
			(photoTaking, "library", _ => Tap(manager.CheckLibrary)),
			(timesUp, "check", _ => Tap(() => manager.switchGameState("shotchecking"))),
			(shotChecking, "toggle", n =>
			{
				// The index is 1-based over the Photos children in order: "toggle 2" takes
				// ElementAtOrDefault(1). A non-number, an index out of range or a child without
				// PhotoButtonScript gives null, and so false.
				PhotoButtonScript photo = int.TryParse(n, out int index) ? library.libraryParentObject.Cast<Transform>().ElementAtOrDefault(index - 1)?.GetComponent<PhotoButtonScript>() : null;
				return photo != null && Tap(photo.TogglePhoto);
			}),
			(shotChecking, "winner", _ => Tap(manager.PlayWinnerMusic)),
			(shotChecking, "restart", _ => Tap(() => manager.switchGameState("start"))),
		];
		return Frames(1);
	}

	// Taps the button named or waits, and prints the screen; else lists the buttons shown.
	public static string Command(string line)
	{
		// Appending "" makes words[1] exist for one-word lines, so "wait" alone fails the float
		// parse and falls through to the button list.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("").ToArray();
		if (words[0] == "wait" && float.TryParse(words[1], out float seconds))
		{
			// Rounds to whole frames: "wait 4.9" runs 147 frames, and "wait 0.01" runs none and
			// only prints; a negative time also runs none.
			return Frames((int)Math.Round(seconds * 30));
		}
		// Taken before any tap, so matching and the list printed after a failed tap use the
		// screens active before the command.
		var shown = buttons.Where(b => b.screen.activeInHierarchy).ToList();
		// Any stops at the first button of that name whose tap succeeds.
		if (shown.Any(b => b.name == words[0] && b.tap(words[1])))
		{
			return Frames(1);
		}
		return "Buttons: " + string.Join(", ", shown.Select(b => b.name)) + ", wait SECONDS\n";
	}

	private static T Create<T>(string name, GameObject parent) where T : Component
	{
		var gameObject = new GameObject(name);
		gameObject.transform.SetParent(parent?.transform);
		return gameObject.AddComponent<T>();
	}

	private static bool Tap(Action action)
	{
		// Returning true lets Tap close a && chain, so a button counts as tapped only once its
		// argument parsed.
		action();
		return true;
	}

	private static string Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			// Each frame advances time by a fixed 1/30 s, the same rate Command uses to turn
			// seconds into frames.
			PlayerLoop.RunFrame(1f / 30);
		}
		// Roots print in creation order, and a blank line follows the whole scene.
		return string.Concat(PlayerLoop.roots.Select(root => Print(root.transform, ""))) + "\n";
	}

	private static string Print(Transform transform, string indent)
	{
		// Returning "" here drops the whole subtree, so only objects active in hierarchy are
		// printed.
		if (!transform.gameObject.activeSelf)
		{
			return "";
		}
		Text text = transform.GetComponent<Text>();
		// "== true" turns the null from a missing AudioSource into false.
		bool playing = transform.GetComponent<AudioSource>()?.isPlaying == true;
		// Each level indents by two spaces, and a Text adds its string; for example, "
		// SetupTimer: 25 min." under StartScreen.
		return indent + transform.gameObject.name + (text != null ? ": " + text.text : "") + (playing ? " (playing)" : "") + "\n"
			+ string.Concat(transform.Cast<Transform>().Select(child => Print(child, indent + "  ")));
	}
}
