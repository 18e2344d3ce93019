/*
 * Drives a round as a state machine. switchGameState enters a state once, setting its canvas and
 * timers, and UpdateGameState runs every frame to refresh texts and count timers down, switching
 * state when a timer passes zero. Other scripts reach it through the static instance to add shots,
 * toggle photo validity and change the round time. Entering Start also clears the previous round's
 * photos through TakePicture.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so scripts calling it from Start or later find it assigned; a second
	/// GameManager would overwrite it.
	/// </summary>
	public static GameManager instance;

	public enum GameStates { Start, Hide, Ready, Photo, Timesup, Shotchecking };
	public GameStates currentgameState = GameStates.Ready;

	public float roundTime = 20f;
	public float hideTime = 10f;
	public float runningRoundTimer;
	public float hideTimer;
	public int shotAmount;

	public GameObject StartScreenCanvas;
	public GameObject HideScreenCanvas;
	public GameObject ReadyScreenCanvas;
	public GameObject PhotoTakingCanvas;
	public GameObject TimesUpCanvas;
	public GameObject ShotCheckingCanvas;
	public GameObject HowToPlayCanvas;
	/// <summary>
	/// Holds the state canvases that ActivateOneCanvas hides; HowToPlayCanvas is not in it, so
	/// switching state leaves the tutorial as it was.
	/// </summary>
	private List<GameObject> canvases;

	public Text setupTimerText;
	public Text hideTimerText;
	public Text shotAmountText;
	public Text photoTimerText;
	public Text shotCheckingAmountText;

	public TakePicture takePictureScript;

	public AudioSource winnerMusic;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		canvases = new List<GameObject>();

		canvases.Add(StartScreenCanvas);
		canvases.Add(StartScreenCanvas);
		canvases.Add(HideScreenCanvas);
		canvases.Add(ReadyScreenCanvas);
		canvases.Add(PhotoTakingCanvas);
		canvases.Add(TimesUpCanvas);
		canvases.Add(ShotCheckingCanvas);

		switchGameState("start");
	}

	private void Update()
	{
		UpdateGameState();
	}

	public void CheckLibrary()
	{
		PhotoTakingCanvas.SetActive(false);
	}

	/// <summary>
	/// A string that matches no case changes nothing. Each case only sets the state, its canvas and
	/// its timers, while the per-frame work happens in UpdateGameState.
	/// </summary>
	public void switchGameState(string stateToSwitchTo)
	{
		switch (stateToSwitchTo)
		{
			case "start":
				currentgameState = GameStates.Start;
				ActivateOneCanvas(StartScreenCanvas);
				runningRoundTimer = roundTime;
				ClearPreviousPhotos();
				break;
			case "hide":
				currentgameState = GameStates.Hide;
				ActivateOneCanvas(HideScreenCanvas);
				hideTimer = hideTime;
				break;
			case "ready":
				currentgameState = GameStates.Ready;
				ActivateOneCanvas(ReadyScreenCanvas);
				break;
			case "photo":
				currentgameState = GameStates.Photo;
				ActivateOneCanvas(PhotoTakingCanvas);
				shotAmount = 0;
				// roundTime is in minutes but this timer counts seconds, so the default 20 gives
				// 1200 seconds.
				runningRoundTimer = roundTime * 60;
				break;
			case "timesup":
				currentgameState = GameStates.Timesup;
				ActivateOneCanvas(TimesUpCanvas);
				break;
			case "shotchecking":
				currentgameState = GameStates.Shotchecking;
				ActivateOneCanvas(ShotCheckingCanvas);
				break;
		}
	}

	private void UpdateGameState()
	{
		switch (currentgameState)
		{
			case GameStates.Start:
				// timer tekst
				setupTimerText.text = runningRoundTimer + " min.";
				break;
			case GameStates.Hide:
				// countdown
				hideTimer -= Time.deltaTime;
				hideTimerText.text = Mathf.RoundToInt(hideTimer).ToString();

				// Checked after the decrement, so the switch happens on the first frame the timer
				// drops below zero; Ready then waits for a button.
				if (hideTimer < 0)
				{
					switchGameState("ready");
				}
				break;
			case GameStates.Ready:
				// klop op knop om te beginnen
				break;
			case GameStates.Photo:
				shotAmountText.text = shotAmount.ToString();

				// foto timer
				if (runningRoundTimer > 60)
				{
					photoTimerText.text = Mathf.RoundToInt(runningRoundTimer / 60).ToString();
				}
				else
				{
					photoTimerText.text = Mathf.RoundToInt(runningRoundTimer).ToString() + "s";
				}

				runningRoundTimer -= Time.deltaTime;

				if (runningRoundTimer < 0)
				{
					switchGameState("timesup");
				}
				break;
			case GameStates.Timesup:
				break;
			case GameStates.Shotchecking:
				// foto library

				// foto's aantal
				shotCheckingAmountText.text = shotAmount.ToString();
				break;
		}
	}

	private void ActivateOneCanvas(GameObject canvasToActivate)
	{
		foreach (GameObject canvas in canvases)
		{
			canvas.SetActive(false);
		}

		// activeer de nodige
		canvasToActivate.SetActive(true);


	}

	public void AddValueToRunningRoundTimer(float valueToAdd)
	{
		roundTime += valueToAdd;
		// Keeps the round at 0.2 minutes or more, so 0.5 minus 1 becomes 0.2. Copying the value
		// into runningRoundTimer updates the start screen text.
		roundTime = Mathf.Clamp(roundTime, 0.2f, 9999);

		runningRoundTimer = roundTime;
	}

	public void AddShot()
	{
		shotAmount++;
	}

	// haal de gemaakte foto's weer weg
	private void ClearPreviousPhotos()
	{
		takePictureScript.ClearAllPhotos();

	}

	/// <summary>
	/// Called by each photo button as it toggles, so shotAmount ends up counting the photos still
	/// marked valid and not only those taken.
	/// </summary>
	public void TogglePhotoValid(bool valid)
	{
		if (valid)
		{
			shotAmount++;
		}
		else
		{
			shotAmount--;
		}
	}

	public void PlayWinnerMusic()
	{
		winnerMusic.Play();
	}

	public void SwitchTutorial(bool tutOn)
	{
		if (tutOn)
		{
			HowToPlayCanvas.SetActive(true);

		}
		else
		{
			HowToPlayCanvas.SetActive(false);
		}
	}


}
