/*
 * Settings screen, shown when the state becomes Setting. It flips the music and sound flags in
 * GameData and shows a disable line for each one that is off, cycles the language, moves to the
 * IAP state, restarts the tutorial and slides a credits page in and out. Going back grows a
 * background in the previous color down from ten times its size. When that ends, the state becomes
 * MainMenu, and the settings group is hidden one second later.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingMenuController : MenuController
{
    public UICanvasGroup settingMenuGroup;
    public UGUIMenuButton backButton;
    public Image musicDisableLine;
    public Image soundDisableLine;
    public Image backBackground;
    public UILabel languageLabel;
    public Text versionLabel;
    public TutorialController tutorialController;
    public RectTransform creditPage;

    bool isShowingCredits;

    void Start()
    {
        // base.Start must stay, because it subscribes OnGameStateChanged.
        base.Start();
        SetMusicLineOnOff();
        SetSoundLineOnOff();
        SetLanguageLabel();
        versionLabel.text = "v" + GameConfig.instance.currentBuildInfo.bundleVersion;
    }

    protected override void OnGameStateChanged(GameState lastState, GameState nextState)
    {
        if (nextState == GameState.Setting)
        {
            settingMenuGroup.SetActive(true);
        }
    }

    public override void OnBackButtonPressed()
    {
        if (GameController.currentState != GameState.Setting) return;
        if (isBacking) return;

        // Escape first closes the credits by sliding the page back up to y 1300; only the next
        // press leaves the screen.
        if (isShowingCredits)
        {
            creditPage.DOAnchorPos(new Vector2(0f, 1300f), 1f);
            isShowingCredits = false;
        }
        else
        {
            OnBack();
        }     
    }

    public void OnMusicButtonPressed()
    {
        GameData.isMusic = !GameData.isMusic;
        SetMusicLineOnOff();
        AudioController.UpdateSoundLevel();
    }

    public void OnSoundButtonPressed()
    {
        GameData.isSound = !GameData.isSound;
        SetSoundLineOnOff();
        AudioController.UpdateSoundLevel();
    }

    public void OnLocalizationButtonPressed()
    {
        LocalizationController.NextLanguage();
        SetLanguageLabel();
    }

    public void OnStoreButtonPressed()
    {
        AnalyticController.ReportEvent("BUTTON_STORE");
        GameController.ChangeState(GameState.IAP);
    }

    public void OnTutorialButtonPressed()
    {
        tutorialController.ForceTutorial();
        // The tutorial forces a Red background with its last argument false, then starts play and
        // hides settings.
        if (GameView.currentColor != TileInfo.Color.Red)
        {
            GameView.UpdateBGColor(Vector2.zero, TileInfo.Color.Red, false);
        }
        GameController.ChangeState(GameState.Playing);
        settingMenuGroup.SetActive(false);
    }

    public void OnCreditButtonPressed()
    {
        GameData.didEnterCreditPage = true;
        AchievementController.instance.UpdateAchievementStatus();
        creditPage.DOAnchorPos(new Vector2(0f, -13f), 1f);
        isShowingCredits = true;
    }

    public void OnRestoreButtonPressed()
    {
        IAPController.Restore();
    }

    public void OnSupportButtonPressed()
    {
        string clientInfo = "[Support]ROLOC (" + GameConfig.instance.currentBuildInfo.ToString() + ")";
        Application.OpenURL("mailto:" + GameConfig.instance.suppoerMail + "?subject=" + WWW.EscapeURL(clientInfo).Replace("+", "%20"));
    }

    public void OnFacebookButtonPressed()
    {
        Application.OpenURL("https://www.facebook.com/fenremexstudio");
    }
    public void OnTwitterButtonPressed()
    {
        Application.OpenURL("https://twitter.com/fenremexstu");
    }

    public void OnBack()
    {
        // isBacking blocks Escape until the shrink finishes. The background starts at ten times
        // its size in the previous color and scales to one over 1.5 s.
        isBacking = true;
        backBackground.rectTransform.localScale = new Vector3(10, 10, 1);
        backBackground.color = Helper.GetColorValue(GameView.prevColor);
        backBackground.enabled = true;
        backBackground.transform.DOScale(Vector3.one, 1.5f).OnComplete(OnBackBackgroundFinished);
    }

    void SetMusicLineOnOff()
    {
        // The line is shown when music is off.
        musicDisableLine.enabled = !GameData.isMusic;
    }

    void SetSoundLineOnOff()
    {
        soundDisableLine.enabled = !GameData.isSound;
    }

    void OnBackBackgroundFinished()
    {
        // pendingColor is set before the state change so listeners that read it during the change
        // get the previous color. isBacking clears at once, while the hiding waits one second.
        GameView.pendingColor = GameView.prevColor;
        GameController.ChangeState(GameState.MainMenu);
        Invoke("OnBackToMainMenu", 1f);
        isBacking = false;
    }

    void OnBackToMainMenu()
    {
        settingMenuGroup.SetActive(false);
        GameView.UpdateBGColor(Vector2.zero, GameView.prevColor, true);
        backBackground.enabled = false;
    }

    void SetLanguageLabel()
    {
        languageLabel.text = LocalizationController.Translate("Setting_Language");
    }
}
