// The menus and the services behind them (settings, skill menu, IAP store, dialogs,
// sharing, leaderboard, the Store screen), driven through the host's Main scene and commands.
using System;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the menus and the services behind them through the Main scene: settings, the skill menu,
/// the in-app store, dialogs, sharing and boards. Most tests chain a screen-opening script with
/// clicks, key presses and waits. They then check state flags, panel positions, the lines the host
/// logs (opened URLs, store callbacks) and the screen dump, matched through Line. Where a rule must
/// hold across runs, a test reads the prefs file path from one Play and starts a second Play from
/// it. Tests that change static store switches or events always undo them in a finally block, so
/// later tests start clean.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Saved-data member that marks the tutorial as done, so the menus open without it.
    /// </summary>
    const string Done = "\"IsNeedTutorial\": \"False\"";
    /// <summary>
    /// Adds 500 coins, enough to buy a skill: one purchase takes the balance to 350.
    /// </summary>
    const string Rich = Done + ", \"CurrentCoin\": 500";
    /// <summary>
    /// Each script waits out the intro, presses a menu button and waits for the screen change. The
    /// trailing newline lets a test append more commands.
    /// </summary>
    const string ToSettings = "wait 6\nclick Canvas/MainMenu/SettingButtons/SettingButton\nwait 2.5\n";
    const string ToSkills = "wait 6\nclick Canvas/MainMenu/Buttons/SkillButton\nwait 2.5\n";
    const string ToPlay = "wait 6\nclick Canvas/MainMenu/PlayButtons/PlayButton\nwait 3\n";

    static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    static string Line(string path, string text)
    {
        // Builds one line of the screen dump: the path under Canvas, a colon and the text. Ending
        // with the newline makes Contains match the whole label text rather than only a prefix.
        return "Canvas/" + path + ": " + text + Environment.NewLine;
    }

    /// <summary>Ends the running round at once: three lives lost, as three rows reaching the palette
    /// would (a real round at level 0 takes about 40 s).</summary>
    static void EndRound(Play play)
    {
        // Calls the life trigger directly three times. The 2 s wait then lets the end screen come
        // in.
        for (int i = 0; i < 3; i++) InGameController.instance.OnPaletteLifeTriggered();
        play.Do("wait 2");
    }

    #region Settings
    [Fact]
    public void MusicAndSoundToggleTheirLinesMuteTheAudioAndAreKept()
    {
        string prefs;
        using (var play = new Play("Main", Done))
        {
            // The path of this run's saved prefs file, which the second Play reads back to show
            // the toggles were kept.
            prefs = play.prefs;
            play.Do(ToSettings + "click Canvas/SettingMenu/MusicButton\nclick Canvas/SettingMenu/SoundButton\nwait 0.2");
            SettingMenuController setting = Find<SettingMenuController>();
            AudioController audio = Find<AudioController>();
            Assert.True(setting.musicDisableLine.enabled);
            Assert.True(setting.soundDisableLine.enabled);
            Assert.True(audio.backgroundAudio.mute);
            Assert.True(audio.sfxAudio.mute);
        }
        // No saved-data members: this run starts only from the file the first run saved.
        using (var play = new Play("Main", null, prefs))
        {
            play.Do(ToSettings);
            Assert.True(Find<SettingMenuController>().musicDisableLine.enabled);
            Assert.True(Find<AudioController>().backgroundAudio.mute);
            Assert.True(Find<AudioController>().sfxAudio.mute);
            // One more press turns music back on while the sound line stays as saved.
            play.Do("click Canvas/SettingMenu/MusicButton\nwait 0.2");
            Assert.False(Find<SettingMenuController>().musicDisableLine.enabled);
            Assert.False(Find<AudioController>().backgroundAudio.mute);
        }
    }

    [Fact]
    public void LanguageButtonCyclesTheLanguagesAndEveryLabelFollows()
    {
        using (var play = new Play("Main", Done))
        {
            // From English, the first press gives French and every label is redrawn in it.
            string french = play.Do(ToSettings + "click Canvas/SettingMenu/LanguageButton\nwait 0.2\nscreen");
            Assert.Equal(SystemLanguage.French, GameData.currentLanguage);
            Assert.Contains(Line("SettingMenu/Title", "Réglages"), french);
            Assert.Contains(Line("SettingMenu/LanguageButton/Container/Language", "Français"), french);
            Assert.Contains(Line("MainMenu/TopScore", "Record: 0"), french);
            // Every localized label in the scene must show its key's current translation, so none
            // is left in the old language.
            foreach (UILocalizedLabel label in UnityEngine.Object.FindObjectsOfType<UILocalizedLabel>())
                Assert.Equal(LocalizationController.Translate(label.key), label.label.text);
            // The next press after French returns to English.
            string english = play.Do("click Canvas/SettingMenu/LanguageButton\nwait 0.2\nscreen");
            Assert.Contains(Line("SettingMenu/Title", "Settings"), english);
            Assert.Contains(Line("SettingMenu/LanguageButton/Container/Language", "English"), english);
        }
    }

    [Fact]
    public void CreditsSlideInUnlockTheirAchievementAndBackSlidesThemOut()
    {
        using (var play = new Play("Main", Rich))
        {
            // Buying a skill runs the achievement check: credits not yet opened stay locked.
            play.Do(ToSkills + "click Canvas/SkillMenu/PurchaseButton\nwait 0.2");
            Assert.False(GameData.IsAchievementUnlocked("roloc.achv.creditpage"));
            // Back, then 3 s for the main menu, then 2.5 s into settings, so the credits are
            // opened for the first time only now.
            play.Do("click Canvas/SkillMenu/BackButton\nwait 3\nclick Canvas/MainMenu/SettingButtons/SettingButton\nwait 2.5");
            RectTransform page = Find<SettingMenuController>().creditPage;
            play.Do("click Canvas/SettingMenu/CreditsButton\nwait 1.2");
            Assert.True(GameData.IsAchievementUnlocked("roloc.achv.creditpage"));
            // The page rests at (0, -13) when shown and at (0, 1300) when closed, each reached
            // within 1.2 s.
            Assert.Equal(new Vector2(0, -13), page.anchoredPosition);
            play.Do("click Canvas/SettingMenu/CreditPage/CloseButton\nwait 1.2");
            Assert.Equal(new Vector2(0, 1300), page.anchoredPosition);
            Assert.Equal(GameState.Setting, GameController.currentState);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void SupportFacebookTwitterAndVersionLabel()
    {
        using (var play = new Play("Main", Done))
        {
            // The three buttons are pressed with no waits between them; each is expected to log an
            // OpenURL line.
            string o = play.Do(ToSettings + "click Canvas/SettingMenu/SupportButton\nclick Canvas/SettingMenu/FacebookButton\n" +
                "click Canvas/SettingMenu/TwitterButton\nscreen");
            string version = GameConfig.instance.currentBuildInfo.bundleVersion;
            // Dots in the address and the version are escaped so the regex matches them literally.
            // The mail subject must end with the bundle version.
            Assert.Matches("OpenURL: mailto:" + GameConfig.instance.suppoerMail.Replace(".", "\\.") + "\\?subject=\\S*" + version.Replace(".", "\\."), o);
            Assert.Contains("OpenURL: https://www.facebook.com/", o);
            Assert.Contains("OpenURL: https://twitter.com/", o);
            Assert.Contains(Line("SettingMenu/Version", "v" + version), o);
        }
    }

    [Fact]
    public void StoreOpensTheIAPStoreRestoreFindsNothingAndBackReturnsToTheMainMenu()
    {
        using (var play = new Play("Main", Done))
        {
            play.Do(ToSettings);
            // With nothing bought, restore finishes with success true, but shows no success
            // message and grants no premium.
            string o = play.Do("click Canvas/SettingMenu/RestoreButton\nwait 0.5\nscreen");
            Assert.Contains("OnRestoreTransactionsFinished True", o);
            Assert.DoesNotContain("Restore Success", o);
            Assert.False(GameData.isPremium);
            play.Do("click Canvas/SettingMenu/StoreButton\nwait 1.2");
            Assert.Equal(GameState.IAP, GameController.currentState);
            // The board is at zero while shown and at (0, 1172) after back.
            Assert.Equal(Vector2.zero, Find<GameMenuController>().iapBoard.anchoredPosition);
            play.Do("click Canvas/GameMenu/IAPBackButton\nwait 1.2");
            Assert.Equal(GameState.Setting, GameController.currentState);
            Assert.Equal(new Vector2(0, 1172), Find<GameMenuController>().iapBoard.anchoredPosition);
            // After settings fade out, their buttons stop taking clicks while the main menu's
            // settings button takes them again.
            o = play.Do("click Canvas/SettingMenu/BackButton\nwait 3\nclick Canvas/SettingMenu/MusicButton");
            Assert.Equal(GameState.MainMenu, GameController.currentState);
            Assert.Contains("not clickable: Canvas/SettingMenu/MusicButton", o);
            Assert.DoesNotContain("not clickable", play.Do("click Canvas/MainMenu/SettingButtons/SettingButton"));
        }
    }
    #endregion

    #region Skill menu
    [Fact]
    public void PurchaseEquipAndUnequipAreKeptAndTheNextRunHasThem()
    {
        string prefs;
        using (var play = new Play("Main", Rich))
        {
            prefs = play.prefs;
            // The controller is found before the menu opens, because it is present in the scene
            // from the start.
            SkillMenuController skills = Find<SkillMenuController>();
            string o = play.Do(ToSkills + "click Canvas/SkillMenu/Select1\nwait 0.2\nscreen");
            Assert.Contains(Line("SkillMenu/Description", LocalizationController.Translate("Skill1_Desc")), o);
            play.Do("click Canvas/SkillMenu/PurchaseButton\nwait 0.2");
            // 500 - 350: the purchase costs 150 coins and marks Fever as owned.
            Assert.Equal(350, GameData.currentCoin);
            Assert.True(GameData.isOwnedSkill(Skill.Type.Fever));
            Assert.False(skills.purchaseButton.activeSelf);
            play.Do("click Canvas/SkillMenu/EquipButton\nwait 1");
            // The selection is saved as a comma list of three slots, with None for an empty slot.
            Assert.Equal("Cancel,Fever,None", PlayerPrefs.GetString("SelectedSkills"));
            Assert.True(skills.unequipButton.activeSelf);
            // Two equipped skills split the ring in halves; the third slice stays closed.
            Assert.Equal(new[] { 0.5f, 0.5f, 0f }, skills.skillPreviews.Select(p => p.previewImage.fillAmount));
            play.Do("click Canvas/SkillMenu/UnequipButton\nwait 1");
            Assert.Equal("Cancel,None,None", PlayerPrefs.GetString("SelectedSkills"));
            Assert.Equal(new[] { 1f, 0f, 0f }, skills.skillPreviews.Select(p => p.previewImage.fillAmount));
            // Equipping again leaves Cancel,Fever,None in the saved file that the third run starts
            // from.
            play.Do("click Canvas/SkillMenu/EquipButton\nwait 1");
        }
        // Unequipping the only equipped skill closes every slice.
        using (var play = new Play("Main", Done + ", \"SelectedSkills\": \"Fever,None,None\", \"OwnesSkill_Fever\": \"true\""))
        {
            play.Do(ToSkills + "click Canvas/SkillMenu/Select1\nwait 0.2\nclick Canvas/SkillMenu/UnequipButton\nwait 1");
            Assert.Equal("None,None,None", PlayerPrefs.GetString("SelectedSkills"));
            Assert.All(Find<SkillMenuController>().skillPreviews, p => Assert.Equal(0f, p.previewImage.fillAmount));
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
        // Starts from the first run's prefs file, not from the second run's saved data.
        using (var play = new Play("Main", null, prefs))
        {
            play.Do(ToPlay);
            // Both the preview slots and the ring's active buttons follow the saved order; the
            // None slot shows no ring button.
            Assert.Equal("Cancel,Fever,None", string.Join(",", Find<SkillMenuController>().skillPreviews.Select(p => p.pendingSkillType)));
            var ring = Find<SkillRingObj>().skillButtonList.Where(b => b.gameObject.activeSelf).Select(b => b.skillType);
            Assert.Equal("Cancel,Fever", string.Join(",", ring));
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void PurchaseWithTooFewCoinsOpensTheIAPStoreAndBackReturnsToTheSkillMenu()
    {
        using (var play = new Play("Main", Done))
        {
            // With no coins, the purchase opens the in-app store instead of buying.
            play.Do(ToSkills + "click Canvas/SkillMenu/PurchaseButton\nwait 1.2");
            Assert.Equal(GameState.IAP, GameController.currentState);
            Assert.False(GameData.isOwnedSkill(Skill.Type.Freeze));
            play.Do("click Canvas/GameMenu/IAPBackButton\nwait 1.2");
            Assert.Equal(GameState.Skill, GameController.currentState);
            // After back, the skill menu's buttons no longer take clicks.
            string o = play.Do("click Canvas/SkillMenu/BackButton\nwait 3\nclick Canvas/SkillMenu/Select0");
            Assert.Equal(GameState.MainMenu, GameController.currentState);
            Assert.Contains("not clickable: Canvas/SkillMenu/Select0", o);
        }
    }

    [Fact]
    public void MainMenuSkillButtonPulsesOnlyWhileASkillIsAffordable()
    {
        using (var play = new Play("Main", Rich))
        {
            Transform container = Find<MainMenuController>().skillButton.container;
            // At 6.2 s the pulse the intro starts at 5.5 s is shrinking (by 6.9 s it is back near
            // 0.95, too close to tell apart).
            play.Do("wait 6.2");
            Assert.True(container.localScale.x < 0.95f);
        }
        // Without coins no skill is affordable, so the button stays at exactly scale 1.
        using (var play = new Play("Main", Done))
        {
            Transform container = Find<MainMenuController>().skillButton.container;
            play.Do("wait 6.9");
            Assert.Equal(1f, container.localScale.x);
        }
    }
    #endregion

    #region IAP store
    [Fact]
    public void UnpaidPurchaseShowsLoadingThenEndsCancelledWithNothingGranted()
    {
        // Set to null first because the handler captures the variable; it is assigned before any
        // purchase can start.
        LoadingMenuController loading = null;
        bool shownWhileBuying = false;
        // Records whether both the blocker and the spinner are visible at the moment a purchase
        // starts.
        Action<PurchasableVirtualItem> onStarted = item => shownWhileBuying = loading.blocker.activeSelf && loading.loading.activeSelf;
        using (var play = new Play("Main", Done))
        {
            loading = Find<LoadingMenuController>();
            play.Do(ToSettings + "click Canvas/SettingMenu/StoreButton\nwait 1.2");
            // Subscribed only once the store is open; the finally block removes it so the static
            // event keeps no handler from this test.
            StoreEvents.OnMarketPurchaseStarted += onStarted;
            try
            {
                // Both purchases go ahead without payment, so each ends in a cancel callback
                // naming its item.
                string o = play.Do("screen\nclick Canvas/GameMenu/IAPBoard/Coin100Button\nclick Canvas/GameMenu/IAPBoard/RemoveAdButton\nwait 0.5");
                Assert.Contains(Line("GameMenu/IAPBoard/RemoveAdButton/Price", "$0.99"), o);
                Assert.Contains(Line("GameMenu/IAPBoard/Coin100Button/Price", "$0.99"), o);
                Assert.True(shownWhileBuying);
                Assert.Contains("OnMarketPurchaseCancelled: 100coins", o);
                Assert.Contains("OnMarketPurchaseCancelled: removeads", o);
                // After the cancels the loading overlay is gone, with no coins and no premium
                // granted.
                Assert.False(loading.blocker.activeSelf);
                Assert.False(loading.loading.activeSelf);
                Assert.Equal(0, GameData.currentCoin);
                Assert.False(GameData.isPremium);
            }
            finally
            {
                StoreEvents.OnMarketPurchaseStarted -= onStarted;
            }
        }
    }

    [Fact]
    public void PaidPurchasesGrantCoinsAndPremiumAndRestoreOfRemoveAdsSucceeds()
    {
        try
        {
            // The static switch makes purchases pay. The finally block turns it off and sets both
            // items back to zero, so later tests see an empty inventory.
            SoomlaStore.payForTests = true;
            using (var play = new Play("Main", Done))
            {
                play.Do(ToSettings + "click Canvas/SettingMenu/StoreButton\nwait 1.2\nclick Canvas/GameMenu/IAPBoard/Coin100Button\nwait 0.2");
                Assert.Equal(100, GameData.currentCoin);
                Assert.False(GameData.isPremium);
                play.Do("click Canvas/GameMenu/IAPBoard/RemoveAdButton\nwait 0.2");
                Assert.True(GameData.isPremium);
                // Remove-ads also grants the configured bonus on top of the 100 coins already
                // bought.
                Assert.Equal(100 + GameConfig.instance.removeAdBonus, GameData.currentCoin);
                string o = play.Do("click Canvas/GameMenu/IAPBackButton\nwait 1.2\nclick Canvas/SettingMenu/RestoreButton\nwait 1.2\nscreen");
                Assert.Contains(Line("GameMenu/OKDialog/Message", "Restore Success!"), o);
                // Restore reports success in the dialog but does not grant the bonus a second
                // time.
                Assert.Equal(100 + GameConfig.instance.removeAdBonus, GameData.currentCoin);
            }
        }
        finally
        {
            SoomlaStore.payForTests = false;
            StoreInventory.GiveItemForTests("removeads", 0);
            StoreInventory.GiveItemForTests("100coins", 0);
        }
    }
    #endregion

    #region Dialogs
    [Fact]
    public void OneEscapeIsTakenByOneScreenTheStoreGoesBackToSettingsAndTheQuitDialogCloses()
    {
        using (var play = new Play("Main", Done))
        {
            // One Escape on the store goes back only to settings, even after 3 s.
            play.Do(ToSettings + "click Canvas/SettingMenu/StoreButton\nwait 1.2\nkey Escape\nwait 3");
            Assert.Equal(GameState.Setting, GameController.currentState);
            RectTransform dialog = Find<GameMenuController>().okCancelDialog;
            // Back to the main menu, then Escape opens the quit dialog at zero.
            play.Do("click Canvas/SettingMenu/BackButton\nwait 3\nkey Escape\nwait 1.2");
            Assert.Equal(Vector2.zero, dialog.anchoredPosition);
            // A second Escape closes it to (0, 900) and stays on the main menu.
            play.Do("key Escape\nwait 1.2");
            Assert.Equal(new Vector2(0, 900), dialog.anchoredPosition);
            Assert.Equal(GameState.MainMenu, GameController.currentState);
        }
    }

    [Fact]
    public void EscapeOnTheMainMenuAsksToQuitCancelClosesOKQuits()
    {
        using (var play = new Play("Main", Done))
        {
            RectTransform dialog = Find<GameMenuController>().okCancelDialog;
            string o = play.Do("wait 6\nkey Escape\nwait 1.2\nscreen");
            Assert.Contains(Line("GameMenu/OKCancelDialog/Message", LocalizationController.Translate("Dialog_Quit")), o);
            Assert.Equal(Vector2.zero, dialog.anchoredPosition);
            o = play.Do("click Canvas/GameMenu/OKCancelDialog/CancelButton\nwait 1.2");
            Assert.Equal(new Vector2(0, 900), dialog.anchoredPosition);
            Assert.DoesNotContain("Application.Quit", o);
            o = play.Do("key Escape\nwait 1.2\nclick Canvas/GameMenu/OKCancelDialog/OKButton\nwait 0.1");
            Assert.Contains("Application.Quit", o);
            // OK does not also run the cancel callback, which ends the menu's backing.
            Assert.True((bool)typeof(MainMenuController).GetField("isBacking", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Find<MainMenuController>()));
            Assert.True(EngineLoop.quitRequested);
        }
    }

    [Fact]
    public void RateUsAfterTheSecondFinishedGameOpensTheStoreOnOK()
    {
        // One completed game is saved, so ending this round makes it two, which brings the rate-us
        // dialog.
        using (var play = new Play("Main", Done + ", \"CcompletedGame\": 1"))
        {
            play.Do(ToPlay);
            EndRound(play);
            string o = play.Do("wait 0.5\nscreen\nclick Canvas/GameMenu/OKCancelDialog/OKButton");
            Assert.Equal(2, GameData.completedGame);
            Assert.Contains(Line("GameMenu/OKCancelDialog/Message", LocalizationController.Translate("Dialog_RateUs")), o);
            // The newline check makes OK's logged URL exactly the direct store address.
            Assert.Contains("OpenURL: " + GameConfig.instance.currentBuildInfo.directStoreURL + Environment.NewLine, o);
        }
    }
    #endregion

    #region Sharing, leaderboard and the Store screen
    [Fact]
    public void FacebookSharesTheScoreMessageWithTheStoreAddress()
    {
        using (var play = new Play("Main", Done))
        {
            play.Do(ToPlay);
            EndRound(play);
            string o = play.Do("click Canvas/GameEndButtons/FacebookButton");
            // Sharing signs in first.
            Assert.True(Facebook.Unity.FB.IsLoggedIn);
            // The message's XXX placeholder is replaced by the round's score, which is 0 here.
            string message = LocalizationController.Translate("Game_ShareMessage").Replace("XXX", "0");
            Assert.Contains(message, o);
            Assert.Contains(GameConfig.instance.currentBuildInfo.storeURL, o);
        }
    }

    [Fact]
    public void TwitterDialogTweetsTheScoreMessageOrCancels()
    {
        using (var play = new Play("Main", Done))
        {
            // Found before play starts, so the same dialog is checked through the round.
            RectTransform dialog = Find<SocialController>().twitterDialog;
            play.Do(ToPlay);
            EndRound(play);
            string message = LocalizationController.Translate("Game_ShareMessage").Replace("XXX", "0");
            string o = play.Do("click Canvas/GameEndButtons/TwitterButton\nwait 1.2\nscreen");
            // The dialog opens with its input filled with the score message.
            Assert.Contains(Line("Social/TwitterDialog/Input", message), o);
            Assert.Equal(Vector2.zero, dialog.anchoredPosition);
            o = play.Do("click Canvas/Social/TwitterDialog/TweetButton\nwait 1.2");
            // Tweet logs the message in quotes and slides the dialog back to (0, 900).
            Assert.Contains("would post to TWITTER: \"" + message + "\"", o);
            Assert.Equal(new Vector2(0, 900), dialog.anchoredPosition);
            // Cancel also closes the dialog and posts nothing.
            o = play.Do("click Canvas/GameEndButtons/TwitterButton\nwait 1.2\nclick Canvas/Social/TwitterDialog/CancelButton\nwait 1.2");
            Assert.DoesNotContain("would post", o);
            Assert.Equal(new Vector2(0, 900), dialog.anchoredPosition);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void LeaderboardAndAchievementButtonsSignInAndShowTheBoards()
    {
        using (var play = new Play("Main", Done))
        {
            // Both buttons sign in and open their boards, with no wait between them.
            string o = play.Do("wait 6\nclick Canvas/MainMenu/Buttons/LeaderboardButton\nclick Canvas/MainMenu/Buttons/AchievementButton");
            Assert.True(Social.localUser.authenticated);
            Assert.Contains("Social: leaderboard UI", o);
            Assert.Contains("Social: achievements UI", o);
            play.Do("click Canvas/MainMenu/PlayButtons/PlayButton\nwait 3");
            EndRound(play);
            o = play.Do("click Canvas/GameEndButtons/RankButton\nwait 0.2\nscreen");
            Assert.Contains("Social: leaderboard UI", o);
            // After sign-in the end board shows the rank as #1.
            Assert.Contains(Line("GameEndBoard/Rank", LocalizationController.Translate("Game_Rank") + " #1"), o);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void StoreScreenBackReturnsToTheMainMenu()
    {
        using (var play = new Play("Main", Done))
        {
            play.Do("wait 6");
            // No button leads to the Store screen in this flow, so the test sets the state
            // directly.
            GameController.ChangeState(GameState.Store);
            play.Do("wait 1.2\nclick Canvas/StoreMenu/BackButton\nwait 3");
            Assert.Equal(GameState.MainMenu, GameController.currentState);
            // Back fades the store group fully out on the way to the main menu.
            Assert.Equal(0f, Find<StoreMenuController>().storeMenuGroup.canvasGroup.alpha);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }
    #endregion
}
