/*
 * Store screen, shown when the state becomes Store. Its back button gets a random color other than
 * the current background. Escape plays that button's press, and the callback hides the store,
 * tints the background with the button's color and returns to MainMenu.
 */
using UnityEngine;

public class StoreMenuController : MenuController
{
    public UICanvasGroup storeMenuGroup;
    public UGUIMenuButton backButton;

    void Start()
    {
        base.Start();
    }

    protected override void OnGameStateChanged(GameState lastState, GameState nextState)
    {
        if (nextState == GameState.Store)
        {
            storeMenuGroup.SetActive(true);
            backButton.color = TileInfo.GetRandomColorExclude(GameView.currentColor);
            backButton.SetActive(true, true, true);
        }
    }

    public override void OnBackButtonPressed()
    {
        if (GameController.currentState != GameState.Store) return;
        backButton.ToHigherLayer();
        backButton.OnPressed(OnBack);
    }

    public void OnBack()
    {
        storeMenuGroup.SetActive(false);
        GameView.UpdateBGColor(Vector2.zero, backButton.color, true);
        GameController.ChangeState(GameState.MainMenu);
    }
}
