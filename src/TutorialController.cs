using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class TutorialController:MonoBehaviour
{
	/// <summary>
	/// Set in Awake with no guard, so the last TutorialController to wake becomes the one other
	/// code reaches.
	/// </summary>
	public static TutorialController instance;

	public InGameController inGameController;
	public PuzzleTileGenerator puzzleGenerator;

	public event Action onTutorialFinished;
	public bool isTutorial = false;

	//Convert text to TutorialInfo
	public TutorialInfo currentTutorial;
	Queue<TutorialInfo> tutorialInfoQueue;

	public Text messageLabel;
	public TutorialAnimationObj tutorialAnimation;
	public GameObject[] tutorialArrows;
	public SpriteRenderer colorSequence;

	public bool isDebugTutor;

	public bool isReady;
	public bool isForceTutorial;
	int currentTutorialIndex;

	void Awake()
	{
		instance = this;

		// The queue is only built when a tutorial is needed; otherwise tutorialInfoQueue stays
		// null until ForceTutorial runs.
		if (IsNeedTutorial ())
		{
			isTutorial = true;
			InitTutorialInfos ();
		}
	}

	void Start()
	{
		AddListener ();
	}

	void OnDestroy()
	{
		RemoveListener ();
	}

	void Update()
	{

	}

	public void OnGameStateChanged(GameState lastState, GameState nextState)
	{
		if(nextState == GameState.Playing)
		{
			
		}
	}

	public bool IsNeedTutorial()
	{
		return this.isDebugTutor || GameData.isNeedTutorial || this.isForceTutorial;
	}

	public void ForceTutorial()
	{
		this.isTutorial = true;
		this.isForceTutorial = true;

		InitTutorialInfos ();
	}

	public void StartTutorial()
	{
		// Starts at -1 so the first dequeue makes the index 0, which is when a forced tutorial
		// looks up the puzzle generator.
		currentTutorialIndex = -1;

		tutorialAnimation.SetActive(true);
		NextTutorial ();
	}


	public void NextTutorial()
	{
		isReady = false;
		StartCoroutine ("NextTutorialRoutine");
	}

	/// <summary>
	/// Waits until fewer than two fingers touch and the count equals the current step's
	/// requiredFingers (before the first step, until fewer than two touch), then steps on.
	/// </summary>
	IEnumerator NextTutorialRoutine()
	{
		{
			SpriteRenderer[] blankObj = tutorialAnimation.blankImages;

			SpriteRenderer[] fadeOutObjs;
			
			if (Input.touchCount >= 2)
				fadeOutObjs = tutorialAnimation.doubleTouchs;
			else
				fadeOutObjs = tutorialAnimation.singleTouchs;
			foreach (var item in blankObj)
				item.enabled = false;
			foreach (var item in fadeOutObjs)
				item.enabled = false;

			SpriteRenderer[] listAnimObj = tutorialAnimation.touchAnimObjs;
				
				
			if (Input.touchCount >= 2)
				listAnimObj = tutorialAnimation.doubleTouchAnimObjs;

			foreach (var item in listAnimObj)
				item.enabled = false;

			while (true)
			{
				// Yields at least one frame before checking touches, so this routine never steps
				// on in the frame it was started.
				yield return 0;
				if (Input.touchCount < 2 && (currentTutorial == null || Input.touchCount == currentTutorial.requiredFingers))
				{
					foreach (var item in blankObj)
						item.enabled = true;
					foreach (var item in fadeOutObjs)
						item.enabled = true;
					break;
				}
			}
		}

		if (tutorialInfoQueue.Count > 0)
		{
			currentTutorialIndex++;
			currentTutorial = tutorialInfoQueue.Dequeue();

			// A normal run clears the saved flag as soon as the first step shows, so quitting
			// part-way does not bring the tutorial back. A forced run leaves the flag alone.
			if (!isForceTutorial)
			{
				GameData.isNeedTutorial = false;
			}

			messageLabel.text = currentTutorial.message;

			for (int i = 0; i < tutorialArrows.Length; i++)
			{ //Only show the first (Depends on required finger)
				// A step needing one finger shows arrow 0 and a step needing two shows arrow 1. If
				// requiredFingers is 0 or larger than the array, every arrow is hidden.
				if (i == currentTutorial.requiredFingers - 1)
				{
					tutorialArrows[i].SetActive(true);
				}
				else
				{
					tutorialArrows[i].SetActive(false);
				}
			}

			//Init color sequence & Level Data
			//Primary Level
			Level level = new Level();

			int numSequenceColor = currentTutorial.colorSequence.Length;
			colorSequence.transform.localPosition = new Vector3(0,20f, 0);
			// With an empty colorSequence the sprite keeps its last color and the level gets
			// numColor 0.
			if (numSequenceColor != 0)
				colorSequence.color = Helper.ParseHexColorString(currentTutorial.colorSequence[0]);

			level.numColumn = 2;
			// The speed goes unused: a step keeps the tutorial level's generator, and while a step
			// shows only its dropped row moves (TileRowObj), so the step does not hurry the player.
			level.tileDropSpeed = Mathf.Infinity;
			level.primaryTileInitialDifficulty = 1;
			level.primaryTileDifficulty = 1;
			level.numColor = numSequenceColor;

			if (isForceTutorial)
			{
				GameController.ForceStartLevel(level);
				if (currentTutorialIndex == 0)
					this.puzzleGenerator = GameObject.FindObjectOfType<PuzzleTileGenerator>();
			}
			else
				inGameController.InitLevel(level);


			// Turning it off before turning it on restarts the animation for the finger count
			// touching now.
			tutorialAnimation.SetActive(false);
			tutorialAnimation.SetActive(true, Input.touchCount);
		} 
		else
			FinishTutorial ();
	}

	/// <summary>
	/// Ends the tutorial: hides its message, arrows and animation and tells the listeners. A forced
	/// run keeps isForceTutorial set, because the listeners read it to choose where to go next.
	/// </summary>
	public void FinishTutorial()
	{
		isTutorial = false;
		messageLabel.text = "";
		foreach (GameObject arrow in tutorialArrows)
			arrow.SetActive(false);
		tutorialAnimation.StopAnimation();
		tutorialAnimation.SetActive(false);

		if (onTutorialFinished != null)
			onTutorialFinished();
	}

	public Level GetTutorialLevel()
	{
		Level level = new Level();
		level.numColumn = 1;
		level.tileDropSpeed = 40;
		level.primaryTileInitialDifficulty = 1;
		level.primaryTileDifficulty = 1;
		level.id = -1;

		return level;
	}


	private void AddListener()
	{
		GameController.onGameStateChanged += OnGameStateChanged;
	}

	private void RemoveListener()
	{
		GameController.onGameStateChanged -= OnGameStateChanged;
	}

	private void InitTutorialInfos()
	{
		// Needs Resources/Texts/Tutorials; if it is missing, Load returns null and reading .text
		// throws.
		List<TutorialInfo> list = Helper.Text2Tutorials(Resources.Load<TextAsset>("Texts/Tutorials").text);  
		tutorialInfoQueue = new Queue<TutorialInfo>(list);
	}
   
}
