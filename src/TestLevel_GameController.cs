/*
 * Test harness for tuning a level. In the MainMenu state its IMGUI edits column count, drop speed
 * and three difficulty values, and Start builds a Level and switches to Playing. Static
 * ChangeState records survival time on End and raises onGameStateChanged. Escape forces End, Q
 * quits, and the End screen shows the time and reloads the scene.
 */
using UnityEngine;

public class TestLevel_GameController:MonoBehaviour
{
	/// <summary>
	/// Set in Start, and ChangeState(End) reads it, so Start must run first.
	/// </summary>
	public static TestLevel_GameController instance;

	public static event System.Action<GameState> onGameStateChanged;
	public static GameState currentState;

	public InGameController inGameController;

	/// <summary>
	/// Holds the start time while playing and the elapsed seconds once End is reached.
	/// </summary>
	float playedTime;
	int numRow;
	int numColumn;
	float dropSpeed;
	float primaryInitialDifficulty;
	float primaryDifficulty;
	float secondaryTileDifficulty;

	void Start()
	{
		instance = this;

		currentState = GameState.MainMenu;

		numRow = numColumn = 2;
		dropSpeed = 20;
		primaryInitialDifficulty = 1;
		primaryDifficulty = 0.5f;
		secondaryTileDifficulty = -1;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
			ChangeState(GameState.End);

		if (Input.GetKeyDown(KeyCode.Q))
			Application.Quit();
	}

	public static void ChangeState(GameState state)
	{
		if (state == GameState.End)
		{
			// Turns the start time into elapsed seconds; started at 12.5 and ended at 40 gives
			// 27.5.
			instance.playedTime = Time.time - instance.playedTime;
		}

		currentState = state;

		// Listeners run after currentState is updated, so they see the new state.
		if (onGameStateChanged != null)
			onGameStateChanged(state);
	}

	void OnGUI()
	{
		if (currentState == GameState.MainMenu)
		{
			float spaceY = 0;
			float deltaSpace = Screen.height * 0.15f;
			GUI.Button(new Rect(0, spaceY, Screen.width *0.5f, Screen.height*0.1f), "Num Column");
			// A field left empty or holding a non-number reads as 0.
			int.TryParse(GUI.TextField(new Rect(Screen.width * 0.5f, spaceY, Screen.width *0.5f, Screen.height*0.1f), numColumn.ToString()), out numColumn);
			spaceY += deltaSpace;

			GUI.Button(new Rect(0, spaceY, Screen.width *0.5f, Screen.height*0.1f), "Drop Speed");
			// The field is redrawn from the value with one decimal, so a typed 7.06 shows back as
			// 7.1 on the next frame.
			float.TryParse(GUI.TextField(new Rect(Screen.width * 0.5f, spaceY, Screen.width *0.5f, Screen.height*0.1f), dropSpeed.ToString("0.0")), out dropSpeed);
			spaceY += deltaSpace;

			GUI.Button(new Rect(0, spaceY, Screen.width *0.5f, Screen.height*0.1f), "Primary Tile Initial Difficulty");
			float.TryParse(GUI.TextField(new Rect(Screen.width * 0.5f, spaceY, Screen.width *0.5f, Screen.height*0.1f), primaryInitialDifficulty.ToString("0.0")), out primaryInitialDifficulty);
			spaceY += deltaSpace;

			GUI.Button(new Rect(0, spaceY, Screen.width *0.5f, Screen.height*0.1f), "Primary Tile Difficulty");
			float.TryParse(GUI.TextField(new Rect(Screen.width * 0.5f, spaceY, Screen.width *0.5f, Screen.height*0.1f), primaryDifficulty.ToString("0.0")), out primaryDifficulty);
			spaceY += deltaSpace;

			GUI.Button(new Rect(0, spaceY, Screen.width *0.5f, Screen.height*0.1f), "Secondary Tile Difficulty");
			float.TryParse(GUI.TextField(new Rect(Screen.width * 0.5f, spaceY, Screen.width *0.5f, Screen.height*0.1f), secondaryTileDifficulty.ToString("0.0")), out secondaryTileDifficulty);
			spaceY += deltaSpace;

			if (GUI.Button(new Rect(0.3f * Screen.width, spaceY, Screen.width * 0.4f, Screen.height * 0.2f), "Start\n" +"CS_D1"))
			{

				//Scene - > Change Level, MUST Call OnDestroy, change to Instance/Prefab to change this
				if (Application.loadedLevel != 0)
					Application.LoadLevel(0);

				// Only numColumn is editable; numRow stays 2 from Start. Rows keep coming until one
				// reaches the BottomTrigger.
				inGameController.InitLevel(new Level(0, numRow, numColumn, dropSpeed, int.MaxValue, primaryInitialDifficulty, primaryDifficulty, secondaryTileDifficulty), false, false);
				ChangeState(GameState.Playing);

				// Stamped after the state change; End later subtracts it.
				playedTime = Time.time;
			}
		}

		if (currentState == GameState.End)
		{
			// playedTime is shown as raw float seconds.
			if (GUI.Button(new Rect(0.2f * Screen.width, 0.4f*Screen.height, Screen.width * 0.6f, Screen.height * 0.2f), "Survive:" + playedTime + "\nRestart"))
			{
				// Statics survive the reload; the new instance's Start sets currentState back to
				// MainMenu.
				Application.LoadLevel(Application.loadedLevelName);
			}
		}

	}
}
