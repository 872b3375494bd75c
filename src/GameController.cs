using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns the global game state and reports session events; listeners receive the old and new state.
/// </summary>
public class GameController : MonoBehaviour {

    public static GameController instance;

    public static event System.Action<GameState, GameState> onGameStateChanged;
    public static GameState currentState;
    public static GameState lastState;

    public GameView gameView;

    // Use this for initialization
    void Start ()
    {
        instance = this;
        AnalyticController.ReportEvent("SESSION_START", new Dictionary<string, object>() { { "BestScore", GameData.topScore }, { "TotalCoin", GameData.currentCoin } });
        ChangeState(GameState.MainMenu);
    }

    void OnApplicationFocus(bool isFocus)
    {
        if (!isFocus)
        {
            AnalyticController.ReportEvent("SESSION_PAUSE", new Dictionary<string, object>() { { "BestScore", GameData.topScore }, { "TotalCoin", GameData.currentCoin } });
        }
    }

    void OnApplicationQuit()
    {
    	AnalyticController.ReportEvent("SESSION_QUIT", new Dictionary<string, object>() { { "BestScore", GameData.topScore }, { "TotalCoin", GameData.currentCoin } });
    }

    // Update is called once per frame
    void Update ()
    {
    }

    public static void ChangeState(GameState state)
    {
        // State changes are reported with an "@" prefix, keeping them apart from other custom
        // event names.
        AnalyticController.ReportEvent("@" + state.ToString());

        // lastState must be recorded before currentState is overwritten so listeners see the real
        // transition; changing to the same state still fires the event.
        lastState = currentState;
        currentState = state;
        if(onGameStateChanged != null)
        {
            onGameStateChanged(lastState, currentState);
        }
    }

    /// <summary>
    /// Starts the given level in the running game at once, without a state change, as a forced
    /// tutorial step needs.
    /// </summary>
    public static void ForceStartLevel(Level level)
    {
        InGameController.instance.InitLevel(level);
    }
}
