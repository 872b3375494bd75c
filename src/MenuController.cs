/*
 * Base for the settings, skill and store screens: it subscribes to GameController state changes in
 * Start, unsubscribes in OnDestroy, and passes every Escape press to OnBackButtonPressed, which
 * subclasses override and limit to their own state.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
    protected bool isBacking;

    protected void Start()
    {
        AddListener();
    }

    protected void OnDestroy()
    {
        RemoveListener();
    }

    protected void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackButtonPressed();
        }
    }

    void AddListener()
    {
        GameController.onGameStateChanged += OnGameStateChanged;
    }

    void RemoveListener()
    {
        GameController.onGameStateChanged -= OnGameStateChanged;
    }

    protected virtual void OnGameStateChanged(GameState lastState, GameState nextState) { }

    public virtual void OnBackButtonPressed() { }
}
