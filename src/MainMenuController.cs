/*
 * Runs the main menu: a timed intro fades in the title, slides the title pieces to their targets
 * and then reveals the buttons, and each GameController state change that lands on the main menu
 * shows it again and recolors its buttons. Each button handler reports an analytics event, raises
 * the pressed button to a higher layer and lets the button's press call OnPlay, OnSetting or
 * OnSkill. Those hide the menu, tint the background with that button's color and change the game
 * state. The play button either starts a fresh game or, when a saved level can be resumed, gives
 * way to continue and confirm buttons, and continuing may first need a finished video ad. Escape
 * opens a quit dialog, and isBacking keeps a second one from opening.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    public UGUIMenuButton playButton;
    public UGUIMenuButton settingButton;
    public UGUIMenuButton skillButton;
    public UGUIMenuButton confirmPlayButton;
    public UGUIMenuButton continuePlayButton;

    public UICanvasGroup mainmenuGroup;
    public RectTransform[] titles;
    public Vector2[] titleTargets;
    public UICanvasGroup titleCanvas;
    public UICanvasGroup playButtonCanvas;
    public UICanvasGroup settingButtonCanvas;
    public UICanvasGroup buttonsGroupCanvas;

    public UILabel continueLevelLabel;
    public Text topScoreLabel;

    public Image continueIcon;
    public Image continueNoVideoIcon;

    public GameMenuController gameMenuController;

    /// <summary>
    /// Remembered colors, so that reaching the menu from any state other than End, Playing or
    /// EndSkill restores the same button colors instead of picking new ones.
    /// </summary>
    TileInfo.Color lastPlayColor;
    TileInfo.Color lastOtherButtonColor;

    /// <summary>
    /// True while the quit dialog is open; set in OnBack and cleared only by the dialog's cancel
    /// callback.
    /// </summary>
    bool isBacking;

    void Start()
    {
        GameData.isFirstLaunch = false;
        // Starting colors for the first visit to the menu, in case it isn't reached from a state
        // that picks new ones.
        lastPlayColor = TileInfo.Color.Red;
        lastOtherButtonColor = TileInfo.Color.Yellow;
        AddListener();
        // The intro runs as a coroutine so its waits don't block; the best-score label is filled
        // right away rather than on the first localization event.
        StartCoroutine(TitleAnimation());
        OnLocalizationUpdated();
    }

    void OnDestroy()
    {
        RemoveListener();
    }

    void Update()
    {
        // Other screens check for Escape under their own states, so here it only counts on the
        // main menu.
        if (GameController.currentState != GameState.MainMenu) return;
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackButtonPressed();
        }
    }

    public void OnGameStateChanged(GameState lastState, GameState nextState)
    {
        if (nextState == GameState.MainMenu)
        {
            // While the tutorial is needed, the extra button group stays hidden and no banner ad
            // is shown.
            if (!GameData.isNeedTutorial)
            {
                buttonsGroupCanvas.SetActive(true, 0);
                ADController.ShowBannerAd();
            }
            OnLocalizationUpdated();

            mainmenuGroup.SetActive(true);
            // After a game, new colors are picked: play avoids the pending background color, and
            // settings and skill share one color that avoids both, so no button matches the
            // background. Example: with pending Red, play may become Yellow, and the other two
            // then get a color that is neither Red nor Yellow.
            if (lastState == GameState.End || lastState == GameState.Playing || lastState == GameState.EndSkill)
            {
                playButton.color = TileInfo.GetRandomColorExclude(GameView.pendingColor);
                TileInfo.Color color = TileInfo.GetRandomColorExclude(new TileInfo.Color[] { playButton.color, GameView.pendingColor });
                settingButton.color = color;
                skillButton.color = color;
                lastPlayColor = playButton.color;
                lastOtherButtonColor = settingButton.color;
            }
            else
            {
                playButton.color = lastPlayColor;
                settingButton.color = lastOtherButtonColor;
                skillButton.color = lastOtherButtonColor;
            }

            // Continue and confirm take the play color because they appear in its place.
            continuePlayButton.color = playButton.color;
            confirmPlayButton.color = playButton.color;
            playButton.SetActive(true, true, true);
            playButtonCanvas.ResetButton();
            settingButton.SetActive(true, true, true);

            // Returns to the single play button layout, with play at full scale and continue and
            // confirm at zero, passing isSnap as true.
            ShowContinueButtons(false, true);

            // The scale is reset to one before the pulse is scheduled; it starts one second later,
            // and only if Helper.IsAffordSkill returns true.
            skillButton.container.localScale = Vector3.one;
            if (Helper.IsAffordSkill()) Invoke("StartScaleSkillButton", 1.0f);
        }
        // Leaving the main menu stops the skill pulse, and one still waiting to start.
        if (lastState == GameState.MainMenu)
        {
            if (nextState != GameState.MainMenu) CancelInvoke("StartScaleSkillButton");
            // On a MainMenu-to-MainMenu change the running pulse stops, but the invoke scheduled
            // above is kept, so the pulse starts again a second later.
            skillButton.SetScaleAnimation(false);
        }
    }

    public void OnBackButtonPressed()
    {
        if (GameController.currentState != GameState.MainMenu) return;
        if (isBacking) return;

        OnBack();
    }

    public void OnPlayButtonPressed()
    {
        AnalyticController.ReportEvent("BUTTON_PLAY");

        // Continue is offered only when canContinue is set and continueLevel is above 0; the label
        // shows continueLevel plus one, so a stored 4 reads "Lv.5". Otherwise continueLevel is
        // reset to 0 before play starts.
        if (GameData.canContinue && GameData.continueLevel > 0)
        {
            continueLevelLabel.text = "Lv." + (GameData.continueLevel + 1);
            continueLevelLabel.active = true;
            ShowContinueButtons(true);
        }
        else
        {
            ADController.HideBannerAd();
            GameData.continueLevel = 0;
            playButton.ToHigherLayer();
            playButton.OnPressed(OnPlay);
        }
    }

    public void OnSettingButtonPressed()
    {
        AnalyticController.ReportEvent("BUTTON_SETTING");
        ADController.HideBannerAd();
        buttonsGroupCanvas.transform.SetAsLastSibling();
        settingButton.ToHigherLayer();
        settingButton.OnPressed(OnSetting);
    }

    public void OnSkillButtonPressed()
    {
        AnalyticController.ReportEvent("BUTTON_SKILL");
        ADController.HideBannerAd();
        buttonsGroupCanvas.transform.SetAsLastSibling();
        skillButton.ToHigherLayer();
        skillButton.OnPressed(OnSkill);
    }

    public void OnConfirmPlayButton()
    {
        AnalyticController.ReportEvent("BUTTON_CONFIRM");
        ADController.HideBannerAd();
        buttonsGroupCanvas.transform.SetAsLastSibling();
        // Confirming gives up the saved run by clearing canContinue before play starts.
        GameData.canContinue = false;
        confirmPlayButton.ToHigherLayer();
        confirmPlayButton.OnPressed(OnPlay);
    }

    public void OnContinuePlayButton()
    {
        AnalyticController.ReportEvent("BUTTON_CONTINUE");
        ADController.HideBannerAd();
        // Players who aren't premium must watch a video. The handler is subscribed before
        // ShowVideo so it can't miss the result, and it unsubscribes itself. Premium players go
        // straight to ContinuePlay.
        if (!GameData.isPremium)
        {
            continuePlayButton.icon = continueIcon;
            AnalyticController.ReportEvent("VIDEO_CONTINUE", new Dictionary<string, object> { { "Level", GameData.continueLevel } });
            ADController.onVideoADCompleted += OnVideoADCompleted;
            ADController.ShowVideo();
        }
        else
        {
            continuePlayButton.icon = continueNoVideoIcon;
            ContinuePlay();
        }
    }

    public void OnLeaderboardButtonPressed()
    {
        AnalyticController.ReportEvent("BUTTON_RANK");
        PlatformSocialController.ShowLeaderboard();
    }

    public void OnAchievementButtonPressed()
    {
        AnalyticController.ReportEvent("BUTTON_ACHV");
        PlatformSocialController.ShowAchievement();
    }

    void OnLocalizationUpdated()
    {
        topScoreLabel.text = LocalizationController.Translate("Main_Best") + ": " + GameData.topScore;
    }

    /// <summary>
    /// Reached through the play, confirm or continue button's press callback. The state change
    /// comes last, after the menu is hidden and the background is tinted, so listeners see the new
    /// background.
    /// </summary>
    public void OnPlay()
    {
        mainmenuGroup.SetActive(false);
        GameView.UpdateBGColor(Vector2.zero, playButton.color, true);
        GameController.ChangeState(GameState.Playing);
    }

    public void OnSetting()
    {
        mainmenuGroup.SetActive(false);
        GameView.UpdateBGColor(Vector2.zero, settingButton.color, true);
        GameController.ChangeState(GameState.Setting);
    }

    public void OnSkill()
    {
        mainmenuGroup.SetActive(false);
        GameView.UpdateBGColor(Vector2.zero, skillButton.color, true);
        GameController.ChangeState(GameState.Skill);
    }

    /// <summary>
    /// Subscribed in Start and removed in OnDestroy; the two must stay paired so a destroyed menu
    /// is never called back.
    /// </summary>
    void AddListener()
    {
        GameController.onGameStateChanged += OnGameStateChanged;
        LocalizationController.onLocalizationUpdated += OnLocalizationUpdated;
    }

    void RemoveListener()
    {
        GameController.onGameStateChanged -= OnGameStateChanged;
        LocalizationController.onLocalizationUpdated -= OnLocalizationUpdated;
    }

    /// <summary>
    /// isShow true shrinks play to zero and grows continue and confirm to full size; false does the
    /// reverse. The video icon shows only for players who aren't premium, and only while
    /// ADController.isHasVideo is true.
    /// </summary>
    void ShowContinueButtons(bool isShow, bool isSnap = false)
    {
        playButton.ToScale(isShow ? Vector3.zero : Vector3.one, isSnap);
        continuePlayButton.ToScale(isShow ? Vector3.one : Vector3.zero, isSnap);
        confirmPlayButton.ToScale(isShow ? Vector3.one : Vector3.zero, isSnap);

        if (GameData.isPremium)
        {
            UpdateContinueVideoGraphic(false);
        }
        else
        {
            UpdateContinueVideoGraphic(ADController.isHasVideo);
        }
    }

    void OnVideoADCompleted(bool isSuccess)
    {
        // Unsubscribing first means each ShowVideo call is handled at most once. On failure
        // nothing happens, and the continue and confirm buttons stay on screen.
        ADController.onVideoADCompleted -= OnVideoADCompleted;

        if (isSuccess)
        {
            AnalyticController.ReportEvent("VIDEO_CONTINUE_SUCCESS");
            ContinuePlay();
        }
    }

    void ContinuePlay()
    {
        buttonsGroupCanvas.transform.SetAsLastSibling();
        continueLevelLabel.active = false;
        continuePlayButton.ToHigherLayer();
        continuePlayButton.OnPressed(OnPlay);
    }

    void StartScaleSkillButton()
    {
        skillButton.SetScaleAnimation(true);
    }

    void UpdateContinueVideoGraphic(bool isVideo)
    {
        continueIcon.gameObject.SetActive(isVideo);
        continueNoVideoIcon.gameObject.SetActive(!isVideo);
    }

    /// <summary>
    /// Confirm quits the application; cancel clears isBacking. Confirm leaves isBacking set.
    /// </summary>
    void OnBack()
    {
        isBacking = true;
        gameMenuController.ShowOKCancelDialog(LocalizationController.Translate("Dialog_Quit"), () =>
        {
            Debug.Log("Quit");
            Application.Quit();
        }, () =>
        {
            isBacking = false;
        });
    }

    /// <summary>
    /// Timeline: wait 1 s, fade the title in over 1 s, at 2.5 s move each title over 1 s, and at
    /// 4.5 s fade the buttons in over 1 s; the skill pulse may start at 5.5 s. titles and
    /// titleTargets are paired by index, so titleTargets needs at least as many entries.
    /// </summary>
    IEnumerator TitleAnimation()
    {
        yield return new WaitForSeconds(1f);
        titleCanvas.SetActive(true, 1f, Ease.Linear);
        yield return new WaitForSeconds(1.5f);
        for (int i = 0; i < titles.Length; i++)
        {
            titles[i].DOAnchorPos(titleTargets[i], 1f).SetEase(Ease.Linear);
        }
        yield return new WaitForSeconds(2f);
        playButtonCanvas.SetActive(true, 1f, Ease.Linear);
        settingButtonCanvas.SetActive(true, 1f, Ease.Linear);
        if (!GameData.isNeedTutorial)
        {
            buttonsGroupCanvas.SetActive(true, 1f, Ease.Linear);
            if (Helper.IsAffordSkill()) Invoke("StartScaleSkillButton", 1.0f);
        }
    }
}
