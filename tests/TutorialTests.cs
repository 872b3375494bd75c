// The tutorial runs step by step, on a first launch and from Settings.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Prefix of the screen-dump line that holds the tutorial text; Message returns whatever
    /// follows it.
    /// </summary>
    const string Label = "Canvas/TutorialMessage: ";
    /// <summary>
    /// Input scripts: Tap touches and releases at (320,700) and then waits a second; Paint drags
    /// from (277,98) to (277,183); DoubleTap is two taps with no wait between them; Hold keeps the
    /// touch down 0.6 s and moves it 100 down before releasing.
    /// </summary>
    const string Tap = "touch 320 700\nrelease\nwait 1\n";
    const string Paint = "touch 277 98\nwait 0.3\nmove 277 183\nwait 0.1\nrelease\n";
    const string DoubleTap = "touch 320 700\nrelease\ntouch 320 700\nrelease\nwait 1\n";
    const string Hold = "touch 320 700\nwait 0.6\nmove 320 800\nrelease\n";

    static string Message(string screen)
    {
        // First throws when no line carries the label, so a dump without the message line fails
        // the test; a step with no text yields "".
        string line = screen.Split('\n').First(l => l.StartsWith(Label));
        // Strips a trailing carriage return so the comparisons also hold for CRLF dumps.
        return line.Substring(Label.Length).TrimEnd('\r');
    }

    /// <summary>The five steps of Texts/Tutorials, each moved on by its one action (the row by
    /// landing), with the actions it does not allow ignored; gives back what the last step printed.</summary>
    static string RunSteps(Play play)
    {
        // Step one ignores DoubleTap and Paint, so its message is unchanged; in each later call
        // only one action advances the step.
        string step1 = play.Do(DoubleTap + Paint + "wait 1\nscreen");
        Assert.Equal("Tap the circle to change your colour.", Message(step1));
        // Tap advances to step two; Hold is ignored.
        Assert.Equal("Swipe over the palette to paint it.", Message(play.Do(Tap + Hold + "wait 1\nscreen")));
        // Paint advances to step three; DoubleTap is ignored.
        Assert.Equal("A red row is coming!", Message(play.Do(DoubleTap + Paint + "wait 0.5\nscreen")));
        // No input is given here: the row landing after 2.5 s is what moves the tutorial to the
        // launch step.
        Assert.Equal("Double tap to launch your paint at the row.", Message(play.Do("wait 2.5\nscreen")));
        TileRowObj row = UnityEngine.Object.FindObjectsOfType<TileRowObj>().Single(r => r.isHasTarget);
        // The landed target row must sit between y 520 and 530 and hold exactly one red block.
        Assert.InRange(row.transform.position.y, 520f, 530f);
        Assert.Equal(new[] { TileInfo.Color.Red }, row.GetComponentsInChildren<BlockTileObj>().Select(t => t.color).ToArray());
        // Only the final DoubleTap advances; the Tap and Hold before it are ignored.
        Assert.Equal("Hold on the circle, then release over a skill.", Message(play.Do(Tap + Hold + "wait 1\n" + DoubleTap + "screen")));
        // The launch fired the palette at the dropped row: its block broke or a miss went under it.
        Assert.True(GameData.numDestroyBlock + GameData.numWrongBlock > 0);
        // Hold finishes the last step, and the dump is expected to show the skill cast cancelled,
        // with the tutorial flag cleared and no blocks left.
        string last = play.Do(Tap + DoubleTap + Hold + "wait 3\nscreen");
        Assert.Contains("CastSkill Cancel", last);
        Assert.False(GameData.isNeedTutorial);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BlockTileObj>());
        return last;
    }

    [Fact]
    public void FirstLaunchPlayRunsTheTutorialThenLevelOne()
    {
        // The prefs written by the first run are kept so the second run starts from the saved
        // state.
        string prefs;
        using (var play = new Play())
        {
            prefs = play.prefs;
            // Waits, presses Play, then waits 8.5 s before the first step's input.
            string start = play.Do("wait 6\nclick Canvas/MainMenu/PlayButtons/PlayButton\nwait 8.5");
            Assert.Contains("TUTORIAL_START", start);
            string after = RunSteps(play);
            Assert.Contains("LEVEL {Level=0}", after);
            Assert.Contains("Canvas/InGame/NextLevel/Number: 1", after);
            Assert.Equal("", Message(after));
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
        using (var play = new Play(prefsFile: prefs))
        {
            string again = play.Do("wait 6\nclick Canvas/MainMenu/PlayButtons/PlayButton\nwait 2");
            // With the saved prefs, Play starts level 0 directly and no tutorial line is logged.
            Assert.DoesNotContain("TUTORIAL", again);
            Assert.Contains("LEVEL {Level=0}", again);
        }
    }

    [Fact]
    public void AMissedLaunchThenALongWaitAtTheSkillStepStillFinishesWithEveryLife()
    {
        using (var play = new Play())
        {
            play.Do("wait 6\nclick Canvas/MainMenu/PlayButtons/PlayButton\nwait 8.5\n" + Tap + Paint + "wait 3");
            // The launch step's palette is random; its first tile made blue misses the red row.
            InGameController.instance.allInputIiles[0].tileList[0].Reset(TileInfo.Color.Blue);
            // Launches the blue tile, then idles 30 s at the skill step, which must not advance
            // without a Hold.
            play.Do(DoubleTap + "wait 30");
            Assert.Equal("Hold on the circle, then release over a skill.", Message(play.Do("screen")));
            Assert.True(GameData.numWrongBlock > 0);
            string after = play.Do(Hold + "wait 3\nscreen");
            Assert.Contains("Canvas/InGame/NextLevel/Number: 1", after);
            // Checks the whole log, not only the last call's output, for any game end.
            Assert.DoesNotContain("GAME_END", play.All);
            Assert.Equal(GameState.Playing, GameController.currentState);
            // Every tile in the first two input entries must still be active.
            Assert.All(InGameController.instance.allInputIiles.Take(2).SelectMany(c => c.tileList), tile => Assert.True(tile.gameObject.activeSelf));
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void SettingsTutorialReturnsToTheMainMenu()
    {
        // Saved prefs start with the tutorial flag off, so only the Settings button can start it.
        using (var play = new Play("Main", "\"IsNeedTutorial\": \"False\""))
        {
            string start = play.Do("wait 6\nclick Canvas/MainMenu/SettingButtons/SettingButton\nwait 3\nclick Canvas/SettingMenu/TutorialButton\nwait 8.5");
            Assert.Contains("TUTORIAL_SETTING_START", start);
            string menu = RunSteps(play);
            Assert.Contains("@MainMenu", menu);
            Assert.Equal("", Message(menu));
            string run = play.Do("click Canvas/MainMenu/PlayButtons/PlayButton\nwait 2");
            Assert.DoesNotContain("TUTORIAL", run);
            Assert.Contains("LEVEL {Level=0}", run);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }
}
