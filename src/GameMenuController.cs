/*
 * Drives the in-game menu overlays: the purchase board and two popup dialogs. Each one slides in
 * and out with a DOTween anchor tween, and a blocker object is switched on and off with it. A
 * change into the IAP state opens the purchase board, and its back button closes the board and
 * returns to the previous state. The OK/cancel dialog holds its two callbacks in fields until it
 * is dismissed. The shared isShowingDialog flag lets the device back button dismiss whichever
 * dialog is up.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GameMenuController : MenuController {
    public RectTransform iapBoard;
    public UICanvasGroup iapBackButton;
    public GameObject iapBlocker;
    public UICanvasGroup iapCoinGroup;

    public RectTransform okDialog;
    public RectTransform okCancelDialog;

    public Text okDialogMessage;
    public Text okCancelDialogMessage;

    public GameObject okDialogBlocker;
    public GameObject okCancelDialogBlocker;

    private System.Action onDialogOKButtonPressed;
    private System.Action onDialogCancelButtonPressed;

    /// <summary>
    /// Shared by both dialogs: either Show method sets it and either Dismiss method clears it.
    /// </summary>
    private bool isShowingDialog = false;

    // Use this for initialization
    void Start () {
        base.Start();
    }

    /// <summary>
    /// Back goes to the IAP menu first. Otherwise, if a dialog is up and the OK/cancel dialog is
    /// not mid-tween, both dialogs are dismissed, so a pending cancel callback runs.
    /// </summary>
    public override void OnBackButtonPressed() {
        if(GameController.currentState == GameState.IAP) {
            OnIAPBackButtonPressed();
        }else if(isShowingDialog && !DG.Tweening.DOTween.IsTweening(okCancelDialog)) {
            DismissOKDialog();
            DismissOKCancelDialog();
        }
    }

    protected override void OnGameStateChanged(GameState lastState, GameState nextState) {
        if(nextState == GameState.IAP) {
            ShowIAPMenu(true);
        }
    }

    public void OnIAPBackButtonPressed() {
        ShowIAPMenu(false);
        // Returns to whatever state GameController recorded as lastState.
        GameController.ChangeState(GameController.lastState);
    }

    #region PopupDialog
    /// <summary>
    /// The OK callback runs, then the dialog is dismissed without its cancel callback.
    /// </summary>
    public void OnOKButtonPressed() {
        if (onDialogOKButtonPressed != null) onDialogOKButtonPressed();
        onDialogCancelButtonPressed = null;
        DismissOKCancelDialog();
        onDialogOKButtonPressed = null;
    }

    public void ShowOKDialog(string message) {
        // Each showing tints the dialog's background Graphic with a random secondary tile colour.
        Color c = Helper.GetColorValue(TileInfo.GetRandomSecondaryColor());
        okDialog.GetComponent<Graphic>().color = c;
        okDialogMessage.text = message;
        // Slides to anchored (0, 0) over 1 second; dismissal slides it back to (0, 900).
        okDialog.DOAnchorPos(new Vector2(0, 0), 1);
        okDialogBlocker.SetActive(true);
        isShowingDialog = true;
    }

    public void DismissOKDialog() {
        okDialog.DOAnchorPos(new Vector2(0, 900), 1);
        okDialogBlocker.SetActive(false);

        isShowingDialog = false;
    }

    public void ShowOKCancelDialog(string message, System.Action onDialogOKButtonPressed, System.Action onDialogCancelButtonPressed = null) {
        Color c = Helper.GetColorValue(TileInfo.GetRandomSecondaryColor());
        okCancelDialog.GetComponent<Graphic>().color = c;
        okCancelDialogMessage.text = message;
        okCancelDialog.DOAnchorPos(new Vector2(0, 0), 1);
        okCancelDialogBlocker.SetActive(true);

        // A dialog shown again before it is dismissed takes the new callbacks in place of the old.
        this.onDialogOKButtonPressed = onDialogOKButtonPressed;
        this.onDialogCancelButtonPressed = onDialogCancelButtonPressed;

        isShowingDialog = true;
    }

    public void DismissOKCancelDialog() {
        // The cancel callback runs on every dismissal but OK's, including the back button.
        if (onDialogCancelButtonPressed != null) onDialogCancelButtonPressed();
        okCancelDialog.DOAnchorPos(new Vector2(0, 900), 1);
        okCancelDialogBlocker.SetActive(false);

        // The callbacks are cleared after the cancel call, so neither can fire a second time for
        // the same showing.
        onDialogCancelButtonPressed = null;
        onDialogOKButtonPressed = null;
        isShowingDialog = false;
    }
    #endregion

    public void ShowORateUsDialog() {
        // Reuses the OK/cancel dialog with only an OK callback, so dismissing it any other way
        // runs nothing.
        ShowOKCancelDialog(LocalizationController.Translate("Dialog_RateUs"), OnRateUsOK);
    }

    void ShowIAPMenu(bool isShow) {
        // Shown at (0, 0) and hidden at (0, 1172), with a 1-second slide either way.
        iapBoard.DOAnchorPos(isShow ? new Vector2(0, 0) : new Vector2(0, 1172), 1);
        iapBackButton.SetActive(isShow, 1f, Ease.OutExpo);
        iapBlocker.SetActive(isShow);

        // The coin group is toggled only when the state before IAP, as recorded in lastState, was
        // Setting.
        if(GameController.lastState == GameState.Setting) {
            iapCoinGroup.SetActive(isShow, 1f, Ease.OutExpo);
        }
    }

    void OnRateUsOK() {
        // Opens the store URL taken from the current build's info.
        Application.OpenURL(GameConfig.instance.currentBuildInfo.directStoreURL);
    }
}
