// Skills, pause, the end screen and continuing a run, played through the host.
// The end screen is reached through InGameController.OnPaletteLifeTriggered, the handler the palette's
// life trigger calls when a row reaches it (the real fall takes about 33 s at level 0).
using System;
using UnityEngine;
using Xunit;

public class RunControlTests
{
    const string Done = "\"IsNeedTutorial\": \"False\"";
    const string Skills = Done + ", \"SelectedSkills\": \"Cancel,Freeze,Heal\", \"OwnesSkill_Freeze\": \"true\", \"OwnesSkill_Heal\": \"true\"";
    // A run left at level 3 with 17 points.
    const string Continue = "\"CanContinue\": \"True\", \"ContinueLevel\": 2, \"ContinueScore\": 17";
    // From the main menu to the Playing state (the play button's press animation).
    const string ToPlaying = "wait 6\nclick Canvas/MainMenu/PlayButtons/PlayButton\nwait 3";
    const string FeverEquipped = Done + ", \"SelectedSkills\": \"Fever,None,None\", \"OwnesSkill_Fever\": \"true\"";
    // Casts Fever from its button and paints the whole palette of level 1's two columns.
    const string FeverPaintsThePalette = "\nclick Canvas/InGame/SkillButton0\nwait 0.2\ntouch 277.5 98\nwait 0.2\nmove 277.5 183\nwait 0.1\nmove 277.5 268\nwait 0.1\nmove 362.5 268\nwait 0.1\nmove 362.5 183\nwait 0.1\nmove 362.5 98\nwait 0.1\nrelease\nwait 0.3";

    static InGameController Game { get { return InGameController.instance; } }

    static PaletteTileObj Tile(int column, int row)
    {
        return Game.allInputIiles[column].tileList[row];
    }

    static float RingScale { get { return Game.skillRing.transform.localScale.x; } }

    static bool SkillButton(int i)
    {
        return Game.skillRing.skillButtonList[i].gameObject.activeSelf;
    }

    static void LoseAllLives()
    {
        for (int i = 0; i < 3; i++) Game.OnPaletteLifeTriggered();
    }

    [Fact]
    public void HoldShowsTheRingAndReleaseOrButtonCastsCancelHealFreeze()
    {
        using (var play = new Play("Main", Skills))
        {
            play.Do(ToPlaying + "\ntouch 277.5 98\nwait 0.2\nrelease\nwait 0.3");
            Assert.Equal(TileInfo.Color.Red, Tile(0, 0).color);
            Assert.True(SkillButton(0) && SkillButton(1) && SkillButton(2));

            // Hold on the colour circle: the ring opens where the finger is.
            play.Do("touch 320 700\nwait 0.5");
            Assert.True(RingScale > 0.9f, "ring scale " + RingScale);
            Assert.Equal(700 - 568, Game.skillRing.transform.position.y, 1);

            // Straight down is the first segment (Cancel): it clears the palette and is never used up.
            string o = play.Do("move 320 600\nwait 0.1\nrelease\nwait 0.5");
            Assert.Contains("CastSkill Cancel", o);
            Assert.Equal(TileInfo.Color.None, Tile(0, 0).color);
            Assert.True(RingScale < 0.1f);
            Assert.True(SkillButton(0) && SkillButton(1) && SkillButton(2));

            // A life lost shrinks the bottom palette row; Heal (to the right) gives it back.
            Game.OnPaletteLifeTriggered();
            play.Do("wait 1");
            Assert.False(Tile(0, 0).gameObject.activeSelf);
            o = play.Do("touch 320 700\nwait 0.5\nmove 420 700\nwait 0.1\nrelease\nwait 1");
            Assert.Contains("CastSkill Heal", o);
            Assert.True(Tile(0, 0).gameObject.activeSelf);
            Assert.False(SkillButton(1));
            Assert.Equal(2, Game.skillRing.transform.childCount);

            // Freeze from its button once rows fall: the rows stop.
            play.Do("wait 8");
            Transform row = Game.puzzleGenerator.tileParent.GetChild(0);
            float y = row.position.y;
            o = play.Do("click Canvas/InGame/SkillButton2\nwait 1");
            Assert.Contains("CastSkill Freeze", o);
            Assert.True(y - row.position.y < 5, "row fell from " + y + " to " + row.position.y);
            y = row.position.y;
            play.Do("wait 1");
            Assert.Equal(y, row.position.y);
            Assert.False(SkillButton(2));
            Assert.Equal(1, Game.skillRing.transform.childCount);

            // Cancel is what is left on the ring, in every direction.
            o = play.Do("touch 320 700\nwait 0.5\nmove 420 700\nwait 0.1\nrelease\nwait 0.5");
            Assert.Contains("CastSkill Cancel", o);
            Assert.DoesNotContain("CastSkill Heal", o);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void FeverAndFastReleaseCastFromATwoSegmentRing()
    {
        string saved = Done + ", \"SelectedSkills\": \"Fever,FastRelease,None\", \"OwnesSkill_Fever\": \"true\", \"OwnesSkill_FastRelease\": \"true\"";
        using (var play = new Play("Main", saved))
        {
            // Rows are falling after the level banner.
            play.Do(ToPlaying + "\nwait 9");
            string o = play.Do("touch 320 700\nwait 0.5\nmove 320 600\nwait 0.1\nrelease\nwait 0.5");
            Assert.Contains("CastSkill Fever", o);
            Assert.True(InGameController.isFever);
            play.Do("touch 277.5 98\nwait 0.2\nrelease\nwait 0.3");
            Assert.Equal(TileInfo.Color.All, Tile(0, 0).color);
            Assert.False(SkillButton(0));

            o = play.Do("touch 320 700\nwait 0.5\nmove 320 800\nwait 0.1\nrelease\nwait 0.5");
            Assert.Contains("CastSkill FastRelease", o);
            // A finished drag now fires the palette by itself.
            o = play.Do("touch 277.5 183\nwait 0.2\nmove 362.5 183\nwait 0.1\nrelease\nwait 0.6");
            Assert.Contains("OnTileDragFinished", o);
            Assert.Equal(TileInfo.Color.None, Tile(0, 1).color);
            Assert.Equal(TileInfo.Color.None, Tile(1, 1).color);
            Assert.Equal(0, Game.skillRing.transform.childCount);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void PauseResumeRestartAndQuitWorkEveryTime()
    {
        using (var play = new Play("Main", Done))
        {
            // Not during the level banner (the level would start behind the main menu after a quit).
            play.Do(ToPlaying + "\nkey Escape\nwait 1");
            Assert.False(InGameController.isPause);

            // Escape pauses once the banner is gone: pause menu and banner ad.
            string o = play.Do("wait 4.5\nkey Escape\nwait 3.5\nscreen");
            Assert.True(InGameController.isPause);
            Assert.Contains("Heyzap: showing a banner", o);
            Assert.Contains("Canvas/Pause/PausedLabel: " + LocalizationController.Translate("Game_Paused"), o);

            o = play.Do("click Canvas/Pause/ResumeButton\nwait 2.5");
            Assert.False(InGameController.isPause);
            Assert.Contains("Heyzap: hiding the banner", o);

            // The pause button pauses too; restart starts level 1 again.
            play.Do("click Canvas/InGame/PauseButton\nwait 3.5");
            Assert.True(InGameController.isPause);
            o = play.Do("click Canvas/Pause/RestartButton\nwait 3");
            Assert.Contains("OnRestart", o);
            Assert.Contains("Analytics: LEVEL {Level=0}", o);
            Assert.False(InGameController.isPause);

            // The pause menu works again after a restart: quit goes to the main menu.
            o = play.Do("wait 6\nclick Canvas/InGame/PauseButton\nwait 3.5\nclick Canvas/Pause/QuitButton\nwait 3");
            Assert.DoesNotContain("not clickable", o);
            Assert.Contains("OnQuit", o);
            Assert.Equal(GameState.MainMenu, GameController.currentState);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void ARestartDuringFeverEndsTheFever()
    {
        string saved = FeverEquipped;
        using (var play = new Play("Main", saved))
        {
            // The bar drains slowly, so it is still high when the restart comes.
            Game.nativeFeverTime = 60;
            play.Do(ToPlaying + "\nwait 6\nclick Canvas/InGame/SkillButton0\nwait 0.5");
            Assert.True(InGameController.isFever);
            play.Do("click Canvas/InGame/PauseButton\nwait 3.5\nclick Canvas/Pause/RestartButton\nwait 3");
            Assert.False(InGameController.isFever);
            // The new run's fever bar starts empty.
            Assert.Equal(0f, Game.inGameView.feverBar_fill.fillAmount);
            // The new run's blocks don't all match: a fever no longer counts down on its own.
            play.Do("wait 10");
            Assert.False(InGameController.isFever);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void QuittingWhileTheNextLevelComesStartsNoLevelBehindTheMenu()
    {
        string saved = FeverEquipped;
        using (var play = new Play("Main", saved))
        {
            // Under Fever one launch of the whole palette breaks level 1's six blocks.
            play.Do(ToPlaying + "\nwait 12" + FeverPaintsThePalette);
            string o = play.Do("touch 320 183\nrelease\ntouch 320 183\nrelease\nwait 0.5\nclick Canvas/InGame/PauseButton\nwait 3.5\nclick Canvas/Pause/QuitButton\nwait 8");
            Assert.Contains("NextLevelRoutine", o);
            Assert.Contains("OnQuit", o);
            Assert.DoesNotContain("Start Level 1", o.Substring(o.IndexOf("OnQuit")));
            Assert.Equal(GameState.MainMenu, GameController.currentState);
            Assert.Equal(0, InGameController.instance.puzzleGenerator.GetNumBlockTile());
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    // Ends the round once the level has started (its banner and the second before rows fall).
    static string End(Play play, string before)
    {
        play.Do(before + "\nwait 7");
        LoseAllLives();
        string o = play.Do("wait 2\nscreen");
        Assert.Equal(GameState.End, GameController.currentState);
        return o;
    }

    [Fact]
    public void EndScreenVideoPaysThenRestartAndQuitWork()
    {
        using (var play = new Play("Main", Done))
        {
            play.Do(ToPlaying);
            Game.AddCoin();
            Game.AddCoin();
            string o = End(play, "");
            Assert.Contains("Canvas/GameEndBoard/Coin: 2" + Environment.NewLine, o);
            bool x2 = o.Contains("Canvas/GameEndBoard/AdButton/Container/X2: x2");
            Assert.NotEqual(x2, o.Contains("Canvas/GameEndBoard/AdButton/Container/X3: x3"));

            // The video pays the round's coins once more (x2) or twice more (x3).
            o = play.Do("click Canvas/GameEndBoard/AdButton\nwait 1\nscreen");
            Assert.Contains("rewarded video", o);
            int paid = x2 ? 4 : 6;
            Assert.Contains("Canvas/GameEndBoard/Coin: " + paid + Environment.NewLine, o);
            Assert.Equal(paid, GameData.currentCoin);

            o = play.Do("click Canvas/GameEndButtons/RestartButton\nwait 3");
            Assert.Contains("OnRestart", o);
            Assert.Equal(GameState.Playing, GameController.currentState);

            // The next end screen's quit works, though the restart had hidden it.
            End(play, "");
            o = play.Do("click Canvas/GameEndButtons/QuitButton\nwait 3");
            Assert.DoesNotContain("not clickable", o);
            Assert.Equal(GameState.MainMenu, GameController.currentState);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void EndScreenSkillButtonOpensSkillsAndEscapeQuits()
    {
        using (var play = new Play("Main", Done))
        {
            End(play, ToPlaying);
            string o = play.Do("click Canvas/GameEndButtons/SkillButton\nwait 3");
            Assert.DoesNotContain("not clickable", o);
            Assert.Equal(GameState.EndSkill, GameController.currentState);

            play.Do("click Canvas/SkillMenu/BackButton\nwait 3");
            End(play, "click Canvas/MainMenu/PlayButtons/PlayButton\nwait 3");
            o = play.Do("key Escape\nwait 3");
            Assert.Contains("OnQuit", o);
            Assert.Equal(GameState.MainMenu, GameController.currentState);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void AFreshStartBeginsAtLevel1AndPassingALevelSavesTheRunForTheNextPlay()
    {
        string saved = FeverEquipped + ", " + Continue;
        using (var play = new Play("Main", saved))
        {
            // A fresh start from the continue offer begins at level 1 with no score.
            string o = play.Do("wait 6\nclick Canvas/MainMenu/PlayButtons/PlayButton\nwait 1\nclick Canvas/MainMenu/PlayButtons/NewGameButton\nwait 4\nscreen");
            Assert.Equal(GameState.Playing, GameController.currentState);
            Assert.Contains("Analytics: LEVEL {Level=0}", o);
            Assert.DoesNotContain("Continue 2", o);
            Assert.Contains("Canvas/InGame/Score: 0" + Environment.NewLine, o);
            Assert.Contains("Canvas/InGame/NextLevel/Number: 1" + Environment.NewLine, o);
            Assert.Equal(0, GameData.continueLevel);

            // Level 1's three rows of two are all down; under Fever one launch of the whole palette
            // breaks all six blocks.
            play.Do("wait 13" + FeverPaintsThePalette);
            o = play.Do("touch 320 183\nrelease\ntouch 320 183\nrelease\nwait 9");
            Assert.Contains("Analytics: LEVEL {Level=1}", o);
            Assert.Equal(1, GameData.continueLevel);
            int score = GameData.continueScore;
            Assert.True(score >= 6, "score " + score);

            // Left through the pause menu's quit, the run is kept and Play offers it.
            play.Do("click Canvas/InGame/PauseButton\nwait 3.5\nclick Canvas/Pause/QuitButton\nwait 3");
            Assert.Equal(GameState.MainMenu, GameController.currentState);
            Assert.True(GameData.canContinue);
            Assert.Equal(score, GameData.continueScore);
            o = play.Do("click Canvas/MainMenu/PlayButtons/PlayButton\nwait 1\nscreen");
            Assert.Contains("Canvas/MainMenu/PlayButtons/ContinueLevel: Lv.2" + Environment.NewLine, o);

            // The offer's buttons work a second time in the session.
            o = play.Do("click Canvas/MainMenu/PlayButtons/NewGameButton\nwait 4");
            Assert.DoesNotContain("not clickable", o);
            Assert.Equal(GameState.Playing, GameController.currentState);
            Assert.Contains("Analytics: LEVEL {Level=0}", o);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void ContinueResumesTheSavedLevelAndScoreAfterTheVideoOrAtOnceWhenPremium()
    {
        string saved = Done + ", " + Continue;
        foreach (bool premium in new[] { false, true })
        {
            using (var play = new Play("Main", saved + ", \"IsPremium\": \"" + premium + "\""))
            {
                string o = play.Do("wait 6\nclick Canvas/MainMenu/PlayButtons/PlayButton\nwait 1\nscreen");
                Assert.Contains("Canvas/MainMenu/PlayButtons/ContinueLevel: Lv.3" + Environment.NewLine, o);
                o = play.Do("click Canvas/MainMenu/PlayButtons/ContinueButton\nwait 4\nscreen");
                Assert.Equal(!premium, o.Contains("Heyzap: showing a rewarded video"));
                Assert.Equal(GameState.Playing, GameController.currentState);
                Assert.Contains("Continue 2", o);
                Assert.Contains("Analytics: LEVEL {Level=2}", o);
                Assert.Contains("Canvas/InGame/Score: 17" + Environment.NewLine, o);
                Assert.Contains("Canvas/InGame/NextLevel/Number: 3" + Environment.NewLine, o);
                Assert.False(GameData.canContinue);
                Assert.Equal(0, EngineLoop.exceptionCount);
            }
        }
    }
}
