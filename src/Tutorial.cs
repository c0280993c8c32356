/*
 * Runs a four-step in-match tutorial, only when Progress difficulty is 0 at start. StartMatch
 * reads the saved step and schedules StartTutorial, which types the step's text one character per
 * 0.03 s through WriteText while Update moves arrows or a cross over the targets. ArriveAtPlayer,
 * RefereeHit and PickupPowerup lead to InvokeNextStep, which clears the markers and, one second
 * later, saves and starts the next step. A saved step of 4 or more means every step has been
 * played.
 */
using UnityEngine;
using System;

public class Tutorial : MonoBehaviour
{
	/// <summary>
	/// tutorialStep indexes this array, so WriteText needs the step to be 0..3 while writing.
	/// </summary>
	private string[] texts = new string[]{"Pass to your own players", "Hit the referee with the ball", "Collect the power-ups", "Avoid opponent players"};
	public GUIText tutorialText;
	public GUITexture infoTexture;
	public Transform tutorialCross;
	public Game game;
	public Ball ball;
	public OpponentTeam opponentTeam;
	public Referee referee;
	public PowerUpManager powerUpManager;
	private bool running;
	private int tutorialStep;
	private int writingIndex;
	private bool paused;
	private bool writing;
	private int countPasses;
	public GameObject tutorialArrowPrefab;
	private Transform[] tutorialArrows;
	private Transform[] playerTransforms;
	private Transform opponentTransform;
	private int level;
	private bool tutorialActive;

	void Start()
	{
		// Decided once; when false nothing is shown or saved, though ArriveAtPlayer can still
		// count passes.
		tutorialActive = Progress.instance.Difficulty == 0;
		tutorialText.enabled = false;
		infoTexture.enabled = false;

		if(tutorialActive)
		{
			float screenScale = 0.5f * Screen.width / 960.0f + 0.5f * Screen.height / 640.0f;
			tutorialText.fontSize = (int) (tutorialText.fontSize * screenScale);

			InvokeRepeating("WriteText", 0.5f, 0.03f);
			
			// Eleven arrows, one per player from game.GetPlayers, which must return at least
			// eleven.
			tutorialArrows = new Transform[11];
			for(int i = 0; i < 11; ++i)
			{
				GameObject arrow = Instantiate(tutorialArrowPrefab, new Vector3(150, 150, 0), Quaternion.Euler(new Vector3(320, 180, 0)));
				tutorialArrows[i] = arrow.transform;
				tutorialArrows[i].parent = transform;
			}

			playerTransforms = game.GetPlayers();
			opponentTransform = opponentTeam.GetPositions()[0];
		}
	}

	void Update()
	{
		if(running && tutorialActive)
		{
			switch(tutorialStep)
			{
				case 0:
					for(int i = 0; i < 11; ++i)
					{
						tutorialArrows[i].position = playerTransforms[i].position;
					}
					
					// Two arrivals at own players complete step 0.
					if(countPasses >= 2)
					{
						InvokeNextStep();
					}
				break;

				case 1:
					// Step 1 uses only the first arrow, set 0.05 back along its forward axis from
					// the referee.
					tutorialArrows[0].position = referee.transform.position - tutorialArrows[0].forward * 0.05f;
				break;
				
				case 2:
					// Step 2 starts typing only once a power-up is visible; otherwise the arrow is
					// parked.
					if(powerUpManager.powerUpVisible)
					{
						writing = true;
						infoTexture.enabled = true;
						tutorialArrows[0].position = powerUpManager.powerupPosition;
					}
					else
					{
						tutorialArrows[0].position = new Vector3(150, 50, 0);
					}
				break;

				case 3:
					// Step 3 marks the first opponent only when the match level is not 0.
					if(level != 0)
					{
						tutorialCross.position = opponentTransform.position;
					}
				break;
			}
		}
	}

	private void InvokeNextStep()
	{
		if(tutorialActive && running)
		{
			// Stopping here keeps Update, and a second hit or pickup, from moving arrows or
			// advancing again during the one second delay.
			running = false;
			for(int i = 0; i < 11; ++i)
			{
				tutorialArrows[i].position = new Vector3(150, 150, 0);
			}
			tutorialCross.position = new Vector3(190, 0, 0);
			tutorialText.text = string.Empty;
			infoTexture.enabled = false;
			Invoke("NextStep", 1.0f);
		}
	}

	private void NextStep()
	{
		if(tutorialActive)
		{
			// The incremented step is saved before StartTutorial reads it back from Settings.
			tutorialStep++;
			Settings.NextTutorialStep(tutorialStep);
			Debug.Log("Next tutorial step: " + tutorialStep);
			StartTutorial();
		}
	}

	public bool StartMatch()
	{
		// The level of the match being played, and the saved step the check below decides on.
		level = Progress.instance.Difficulty;
		tutorialStep = Settings.GetTutorial();
		// The tutorial is always scheduled; the return value only reports whether an unplayed step
		// remains.
		Invoke("StartTutorial", 0.5f);

		if(tutorialActive && tutorialStep < 4)
		{
			return true;
		}
		
		return false;
	}

	private void StartTutorial()
	{
		if(tutorialActive)
		{
			tutorialStep = Settings.GetTutorial();
			if(tutorialStep < 4)
			{
				Debug.Log("Start tutorial: " + tutorialStep);
				tutorialText.text = string.Empty;
				writing = true;
				writingIndex = 0;
				tutorialText.enabled = true;
				infoTexture.enabled = true;
				countPasses = 0;
				running = true;
				// Step 0 places the arrows at once instead of waiting for Update.
				if(tutorialStep == 0)
				{
					for(int i = 0; i < 11; ++i)
					{
						tutorialArrows[i].position = playerTransforms[i].position;
					}
				}
				else if(tutorialStep == 2)
				{
					// Step 2 holds back its text until Update sees a power-up.
					writing = false;
					infoTexture.enabled = false;
				}
				else if(tutorialStep == 3 && Progress.instance.Difficulty == 0)
				{
					// At difficulty 0, step 3 types nothing and keeps the info texture hidden.
					writing = false;
					infoTexture.enabled = false;
				}
			}
			else
			{
				Debug.Log("All tutorials played.");
			}
		}
	}

	public void TogglePause(bool b)
	{
		if(tutorialActive)
		{
			paused = b;
			if(paused)
			{
				tutorialText.enabled = false;
				infoTexture.enabled = false;
			}
			else if(running)
			{
				tutorialText.enabled = true;
				// On resume the info texture stays hidden in step 3 at level 0.
				if((tutorialStep != 3 || level != 0))
				{
					infoTexture.enabled = true;
				}
			}
		}
	}

	public void Abort()
	{
		if(tutorialActive)
		{
			tutorialText.enabled = false;
			infoTexture.enabled = false;
			for(int i = 0; i < 11; ++i)
			{
				tutorialArrows[i].position = new Vector3(150, 150, 0);
			}
			tutorialCross.position = new Vector3(190, 0, 0);
			running = false;
			writing = false;
		}
	}

	public void ArriveAtPlayer()
	{
		// Passes count only during step 0.
		if(tutorialStep == 0)
		{
			countPasses++;
		}
	}

	public void RefereeHit()
	{
		if(tutorialStep == 1)
		{
			InvokeNextStep();
		}
		else if(tutorialStep == 3 && level != 0)
		{
			// Above level 0, a referee hit also completes step 3.
			InvokeNextStep();
		}
	}

	public void PickupPowerup()
	{
		if(tutorialStep == 2)
		{
			InvokeNextStep();
		}
	}

	private void WriteText()
	{
		if(writing && !paused)
		{
			writingIndex++;

			// The index runs one past the length to end typing: the 21-character "Collect the
			// power-ups" types on ticks 1..21 and stops on tick 22.
			if(writingIndex > texts[tutorialStep].Length)
			{
				writing = false;
			}
			else
			{
				tutorialText.text = texts[tutorialStep].Substring(0, writingIndex);
			}
		}
	}
}
