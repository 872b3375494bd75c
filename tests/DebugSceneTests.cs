// The TestLevel and Debug scenes, InitController in the Main scene, and the level tooling's
// JSON round trip.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

public class DebugSceneTests
{
    /// <summary>
    /// A JSON property fragment that is passed to Play with the scene name; it sets IsNeedTutorial
    /// to False for the TestLevel and Main runs.
    /// </summary>
    const string NoTutorial = "\"IsNeedTutorial\": \"False\"";

    [Fact]
    public void TestLevelPlaysTheFormsValuesUntilABlockReachesTheBottomThenRestarts()
    {
        using (var play = new Play("TestLevel", NoTutorial))
        {
            // The asserts below show what the form does: field 0 set to 3 gives three active input
            // tiles, and field 1 set to 300 becomes every row's fall speed once Start is pressed.
            play.Do("wait 0.5\nfield 0 3\nwait 0.2\nfield 1 300\nwait 0.2\ngui Start\nwait 2");
            Assert.Equal(GameState.Playing, TestLevel_GameController.currentState);
            Assert.Equal(3, InGameController.instance.allInputIiles.Count(c => c.isActive));
            TileRowObj[] rows = UnityEngine.Object.FindObjectsOfType<TileRowObj>();
            Assert.NotEmpty(rows);
            Assert.All(rows, row => Assert.Equal(300f, row.speed));

            // Rows spawn after a second and fall 1233 units at 300 a second.
            string end = play.Do("wait 4.5\nscreen");
            Assert.Equal(GameState.End, TestLevel_GameController.currentState);
            Match survive = Regex.Match(end, @"\[button\] Survive:([0-9.]+) \| Restart");
            Assert.True(survive.Success, end);
            // By the timing above, rows land about 1 + 1233/300 ≈ 5.1 seconds after Start, so the
            // range 4.5–6 allows for frame steps. InvariantCulture makes the decimal point parse
            // the same in every locale.
            Assert.InRange(float.Parse(survive.Groups[1].Value, CultureInfo.InvariantCulture), 4.5f, 6f);

            string form = play.Do("gui Restart\nwait 0.5\nscreen");
            Assert.Equal(GameState.MainMenu, TestLevel_GameController.currentState);
            // After Restart the form shows 2 and 20.0, not the 3 and 300 entered earlier. The
            // trailing newline stops "2" from also matching a longer value such as "20".
            Assert.Contains("[field 0] 2" + Environment.NewLine, form);
            Assert.Contains("[field 1] 20.0" + Environment.NewLine, form);
            Assert.Contains("[button] Start | CS_D1", form);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void HeyzapButtonsShowTheTestSuiteAnInterstitialAndAVideo()
    {
        using (var play = new Play("Debug"))
        {
            // Buttons are pressed by label in order, with a short wait after each. The asserts
            // read the log text that Do returns.
            string text = play.Do("wait 0.5\ngui Test Suite\nwait 0.1\ngui Show Takeover\nwait 0.1\ngui Show Video\nwait 0.1");
            Assert.Contains("Heyzap: showing the mediation test suite", text);
            Assert.Contains("Heyzap: showing an interstitial", text);
            Assert.Contains("HZVideoAd.IsAvailable(): True", text);
            Assert.Contains("Heyzap: showing a video", text);
        }
    }

    [Fact]
    public void ThreadCounterRisesAndTheThreadEndsWithTheScene()
    {
        // The thread is declared outside the using block so it can be joined after Play is
        // disposed, which shows that the thread stops once the scene is torn down.
        Thread thread;
        using (var play = new Play("Debug"))
        {
            int first = Counter(play.Do("wait 0.3\nscreen"));
            // The two screens are taken 0.3 seconds apart, so a higher value in field 0 shows the
            // thread kept counting while the scene ran.
            int second = Counter(play.Do("wait 0.3\nscreen"));
            Assert.True(second > first, first + " then " + second);
            ThreadTest test = UnityEngine.Object.FindObjectOfType<ThreadTest>();
            // qrThread is private, so it is read by reflection. If the field were renamed,
            // GetField would return null and GetValue would throw.
            thread = (Thread)typeof(ThreadTest).GetField("qrThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(test);
            Assert.True(thread.IsAlive);
        }
        // The thread gets up to 2000 ms to finish after disposal before the assert fails.
        Assert.True(thread.Join(2000));
    }

    static int Counter(string screen)
    {
        // Reads the first integer after "[field 0] ". A failed match reports the whole screen text
        // in the assert message.
        Match field = Regex.Match(screen, @"\[field 0\] (\d+)");
        Assert.True(field.Success, screen);
        return int.Parse(field.Groups[1].Value);
    }

    [Fact]
    public void DoTweenKeysFadeTheCanvasGroupOutAndIn()
    {
        using (var play = new Play("Debug"))
        {
            CanvasGroup group = UnityEngine.Object.FindObjectOfType<TestDoTween>().canvasGroup;
            Assert.Contains("Fade out", play.Do("wait 0.1\nkey A\nwait 1"));
            // One second after key A the alpha must lie strictly between 0 and 1, so the fade is
            // still running. After another 1.1 seconds it must be fully 0.
            Assert.InRange(group.alpha, 0.05f, 0.95f);
            play.Do("wait 1.1");
            Assert.Equal(0f, group.alpha);
            Assert.Contains("Fade in", play.Do("key S\nwait 2.1"));
            Assert.Equal(1f, group.alpha);
        }
    }

    [Fact]
    public void GameColorKeyAStepsThroughThePrimaries()
    {
        using (var play = new Play("Debug"))
        {
            string text = play.Do("wait 0.1\nkey A\nwait 0.1\nkey A\nwait 0.1\nkey A\nwait 0.1");
            // Only log lines that are exactly the name of a TileInfo.Color value are kept, because
            // Enum.IsDefined matches a string against the enum names case-sensitively. Three
            // presses of A must log Yellow, Blue and Red in that order.
            string[] colors = text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                .Where(line => Enum.IsDefined(typeof(TileInfo.Color), line)).ToArray();
            Assert.Equal(new[] { "Yellow", "Blue", "Red" }, colors);
        }
    }

    [Fact]
    public void TestUIButtonClickRunsOnClick()
    {
        using (var play = new Play("Debug"))
        {
            // The button is clicked by its hierarchy path. The newline requires "OnClick" to
            // appear as a whole log line.
            Assert.Contains("OnClick" + Environment.NewLine, play.Do("wait 0.1\nclick Canvas/TestButton\nwait 0.1"));
        }
    }

    [Fact]
    public void InitControllerStartsWithTheMainScene()
    {
        using (var play = new Play("Main", NoTutorial))
        {
            play.Do("wait 0.5");
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<InitController>());
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void LevelsAndTutorialsJsonReadBackToTheSameValues()
    {
        // The round trip parses the Levels text, writes it back with Levels2Json and print, and
        // parses that output again. Packing each level's fields into object arrays lets a single
        // Assert.Equal compare them element by element and report every field on a mismatch.
        List<Level> levels = Helper.Text2Levels(Resources.Load<TextAsset>("Texts/Levels").text);
        List<Level> levelsBack = Helper.Text2Levels(Helper.Levels2Json(levels).print());
        Assert.Equal(levels.Count, levelsBack.Count);
        for (int i = 0; i < levels.Count; i++)
        {
            Level a = levels[i], b = levelsBack[i];
            Assert.Equal(new object[] { a.id, a.numRow, a.numColumn, a.tileDropSpeed, a.scoreToComplete, a.primaryTileInitialDifficulty, a.primaryTileDifficulty, a.secondaryTileDifficulty },
                new object[] { b.id, b.numRow, b.numColumn, b.tileDropSpeed, b.scoreToComplete, b.primaryTileInitialDifficulty, b.primaryTileDifficulty, b.secondaryTileDifficulty });
        }

        // Tutorial steps get the same parse, write and reparse round trip, and are compared field
        // by field in the same way.
        List<TutorialInfo> steps = Helper.Text2Tutorials(Resources.Load<TextAsset>("Texts/Tutorials").text);
        List<TutorialInfo> stepsBack = Helper.Text2Tutorials(Helper.Tutorials2Json(steps).print());
        Assert.Equal(steps.Count, stepsBack.Count);
        for (int i = 0; i < steps.Count; i++)
        {
            TutorialInfo a = steps[i], b = stepsBack[i];
            Assert.Equal(new object[] { a.message, a.animationName, a.canChangeColor, a.canInputPalette, a.canLaunch, a.canSkill, a.customTileColor },
                new object[] { b.message, b.animationName, b.canChangeColor, b.canInputPalette, b.canLaunch, b.canSkill, b.customTileColor });
        }
    }
}
