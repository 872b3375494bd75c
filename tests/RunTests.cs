// A run from Play to the end screen, played through the host's commands as a
// player would, with the tutorial already done.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays whole rounds of the Main scene as a player would: start or continue a run from the menu,
/// paint palette tiles by touch and drag, cycle the colour circle and double-tap to fire. Blocks
/// groups the falling blocks under each shown column, and ClearRows works out which primaries each
/// target tile needs and paints them in at most three colour steps. LevelChange edits a listed
/// level for one test and puts it back. WaitFor polls state where timing depends on drop speed, and
/// tests check the log, the screen dump and game statics.
/// </summary>
public class RunTests
{
    const string NoTutorial = "\"IsNeedTutorial\": \"False\"";
    /// <summary>
    /// The screen point of the colour circle; every tap and double tap lands there.
    /// </summary>
    const string Circle = "320 700";

    /// <summary>Opens the main menu and presses Play; saved adds members to the saved data.</summary>
    static Play StartRun(string saved = "", string afterPlay = "wait 1")
    {
        // The saved text is appended after NoTutorial, so it must start with a comma.
        var play = new Play("Main", NoTutorial + saved);
        // afterPlay runs right after the Play press; the default waits one second.
        play.Do("wait 6\nclick Canvas/MainMenu/PlayButtons/PlayButton\n" + afterPlay);
        return play;
    }

    /// <summary>After Play, the continue offer's button and its video.</summary>
    const string ThenContinue = "wait 1\nclick Canvas/MainMenu/PlayButtons/ContinueButton\nwait 2.5";

    /// <summary>Plays from the saved continue data (level and score) through the menu's continue
    /// button and its video.</summary>
    static Play ContinueRun(int level, int score)
    {
        // The level is an id, and the banner shows it one higher: continuing at 5 shows Number: 6.
        return StartRun(", \"ContinueLevel\": " + level + ", \"ContinueScore\": " + score + ", \"CanContinue\": \"True\"", ThenContinue);
    }

    static List<TileColumnObj> ShownColumns()
    {
        // Only active columns, sorted by name so Column0 comes first.
        return InGameController.instance.allInputIiles.Where(c => c.gameObject.activeSelf).OrderBy(c => c.name).ToList();
    }

    /// <summary>The falling blocks of each shown palette column, bottom first.</summary>
    static List<List<BlockTileObj>> Blocks()
    {
        // The false argument leaves out inactive blocks.
        BlockTileObj[] all = InGameController.instance.puzzleGenerator.tileParent.gameObject.GetComponentsInChildren<BlockTileObj>(false);
        // A block belongs to a column when its x is within 10 units of the column's. Sorting by y
        // puts the lowest block at index 0.
        return ShownColumns().Select(c => all.Where(b => Mathf.Abs(b.transform.position.x - c.transform.position.x) < 10)
            .OrderBy(b => b.transform.position.y).ToList()).ToList();
    }

    static string Path(TileColumnObj column, PaletteTileObj tile)
    {
        // Builds the path the host's touch and move commands take for a palette tile.
        return "Palette/" + column.name + "/" + tile.name;
    }

    static TileInfo.Color[] Primaries(TileInfo.Color color)
    {
        // Each secondary maps to the two primaries that mix into it; any other colour maps to
        // itself.
        switch (color)
        {
            case TileInfo.Color.Orange: return new[] { TileInfo.Color.Red, TileInfo.Color.Yellow };
            case TileInfo.Color.Green: return new[] { TileInfo.Color.Yellow, TileInfo.Color.Blue };
            case TileInfo.Color.Purple: return new[] { TileInfo.Color.Blue, TileInfo.Color.Red };
            default: return new[] { color };
        }
    }

    static void Tap(Play play, string where)
    {
        play.Do("touch " + where + "\nrelease\nwait 0.3");
    }

    static void DoubleTap(Play play)
    {
        // Two touches at the circle with no wait between them make a double tap; the 1.2 s wait
        // lets the launch resolve.
        play.Do("touch " + Circle + "\nrelease\ntouch " + Circle + "\nrelease\nwait 1.2");
    }

    /// <summary>Drags over the tiles at the paths (a single press when one).</summary>
    static void Drag(Play play, IEnumerable<string> paths)
    {
        // The first path is pressed and held 0.2 s, then each later path is a move with a 0.06 s
        // wait. A single path is just a press.
        string commands = string.Join("\n", paths.Select((p, i) => (i == 0 ? "touch " + p + "\nwait 0.2" : "move " + p + "\nwait 0.06")));
        play.Do(commands + "\nrelease\nwait 0.1");
    }

    /// <summary>Paints each shown palette column to match its bottom blocks (at most rows of them),
    /// changing colour on the circle as needed and mixing secondaries, then double-taps to fire.
    /// Gives back the number of blocks aimed at.</summary>
    static int ClearRows(Play play, int rows = 3)
    {
        // Each target pairs a tile path with the primaries still to be painted on it.
        var targets = new List<KeyValuePair<string, List<TileInfo.Color>>>();
        List<TileColumnObj> columns = ShownColumns();
        List<List<BlockTileObj>> blocks = Blocks();
        for (int c = 0; c < columns.Count; c++)
        {
            List<PaletteTileObj> tiles = columns[c].tileList.Where(t => t.gameObject.activeSelf).ToList();
            // Tile i is matched to block i from the bottom. The loop stops at the smallest of
            // rows, the column's active tiles and its blocks.
            for (int i = 0; i < Math.Min(Math.Min(rows, tiles.Count), blocks[c].Count); i++)
            {
                targets.Add(new KeyValuePair<string, List<TileInfo.Color>>(Path(columns[c], tiles[i]), Primaries(blocks[c][i].color).ToList()));
            }
        }
        // The count is taken before painting, since targets shrink as colours are applied.
        int count = targets.Count;
        // Three steps cover the three primaries. Each step paints every target that still needs
        // the current colour, then taps to the next colour. With Yellow current and an Orange
        // target: step 0 paints Yellow, a tap gives Blue, step 1 paints nothing, a tap gives Red,
        // and step 2 paints Red.
        for (int step = 0; step < 3 && targets.Count > 0; step++)
        {
            TileInfo.Color color = GameView.currentColor;
            // Remove changes the list inside the query. ToList runs the query exactly once, so
            // each colour is removed once.
            var now = targets.Where(t => t.Value.Remove(color)).Select(t => t.Key).ToList();
            if (now.Count > 0) Drag(play, now);
            // Finished targets are dropped, and the circle is not tapped once none are left.
            targets.RemoveAll(t => t.Value.Count == 0);
            if (targets.Count > 0) Tap(play, Circle);
        }
        DoubleTap(play);
        return count;
    }

    /// <summary>Runs the game half a second at a time until the condition holds, at most seconds.</summary>
    static bool WaitFor(Play play, Func<bool> condition, float seconds, float step = 0.5f)
    {
        // The condition is checked before each wait and once more at the end. The result is true
        // if it holds at that last check, even when time has run out.
        for (float t = 0; t < seconds && !condition(); t += step) play.Do("wait " + step);
        return condition();
    }

    static int Score()
    {
        // Parses the in-game score label as an integer; the label must hold a number.
        return int.Parse(GameObject.Find("Canvas").transform.Find("InGame/Score").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void PlayShowsTheLevelBannerThenRowsFallInTheLevelsColumns()
    {
        using (var play = new Play("Main", NoTutorial))
        {
            // 0.8 s into the Play press, its background is still spreading and the Playing state
            // has not been logged.
            play.Do("wait 6\nclick Canvas/MainMenu/PlayButtons/PlayButton\nwait 0.8");
            Transform background = GameObject.Find("Canvas").transform.Find("MainMenu/PlayButtons/PlayButton/Container/Background");
            Assert.True(background.localScale.x > 2, "the play button's background spreads");
            Assert.DoesNotContain("@Playing", play.All);
            string banner = play.Do("wait 1.5\nscreen");
            Assert.Contains("@Playing", play.All);
            // Level id 0 shows banner number 1, and its row only starts after the banner.
            Assert.Contains("Canvas/InGame/NextLevel/Number: 1" + Environment.NewLine, banner);
            Assert.DoesNotContain("Start Level 0", play.All);
            Assert.True(WaitFor(play, () => Blocks().Count > 0 && Blocks().All(column => column.Count > 0), 10), "a row of blocks comes");
            Assert.Contains("Start Level 0", play.All);
            // Level 0 shows two columns.
            Assert.Equal(new[] { "Column0", "Column1" }, ShownColumns().Select(c => c.name));
            List<List<BlockTileObj>> blocks = Blocks();
            Assert.Equal(2, blocks.Count);
            float y = blocks[0][0].transform.position.y;
            play.Do("wait 1");
            // Within one second the lowest block falls more than 30 units.
            Assert.True(blocks[0][0].transform.position.y < y - 30, "the rows fall");
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    static PaletteTileObj Tile(int column, int row)
    {
        // The index is into all input columns, shown or not.
        return InGameController.instance.allInputIiles[column].tileList[row];
    }

    static TileInfo.Color Next(TileInfo.Color color)
    {
        // Cycles Red to Yellow to Blue to Red, the order the circle taps follow. Any other colour
        // gives Red.
        return color == TileInfo.Color.Red ? TileInfo.Color.Yellow : color == TileInfo.Color.Yellow ? TileInfo.Color.Blue : TileInfo.Color.Red;
    }

    static TileInfo.Color Mix(TileInfo.Color a, TileInfo.Color b)
    {
        // First throws when no secondary holds both colours, for example the same primary given
        // twice.
        return new[] { TileInfo.Color.Orange, TileInfo.Color.Green, TileInfo.Color.Purple }.First(c => Primaries(c).Contains(a) && Primaries(c).Contains(b));
    }

    static string Sprite(PaletteTileObj tile)
    {
        return tile.GetComponent<SpriteRenderer>().sprite.name;
    }

    [Fact]
    public void TouchingOrDraggingPaintsPaletteTilesTheCurrentColour()
    {
        using (Play play = StartRun(afterPlay: "wait 2.5"))
        {
            TileInfo.Color first = GameView.currentColor;
            // A single press paints the tile and its sprite with the current colour, leaving the
            // tile above it unpainted.
            Drag(play, new[] { "Palette/Column0/Tile0" });
            Assert.Equal(first, Tile(0, 0).color);
            Assert.Equal("Tile/Tile_" + first, Sprite(Tile(0, 0)));
            Assert.Equal(TileInfo.Color.None, Tile(0, 1).color);
            Tap(play, Circle);
            Drag(play, new[] { "Palette/Column0/Tile0", "Palette/Column1/Tile1", "Palette/Column1/Tile2" });
            // Level 1 allows no mixing: a painted tile keeps its colour.
            Assert.Equal(first, Tile(0, 0).color);
            Assert.Equal(Next(first), Tile(1, 1).color);
            Assert.Equal(Next(first), Tile(1, 2).color);
            Assert.Equal("Tile/Tile_" + Next(first), Sprite(Tile(1, 2)));
            // Tiles the drag did not cross stay None.
            Assert.Equal(TileInfo.Color.None, Tile(1, 0).color);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void OnceALevelAllowsMixingPaintingAPrimaryOverAnotherGivesTheSecondary()
    {
        // Level id 3 allows mixing, so painting a primary over another gives their secondary.
        using (Play play = ContinueRun(3, 0))
        {
            TileInfo.Color first = GameView.currentColor;
            // The first colour goes on (0,0) and (3,2), the second on (0,0) and (2,1), and the
            // third on (2,1) and (3,2).
            Drag(play, new[] { "Palette/Column0/Tile0", "Palette/Column3/Tile2" });
            Tap(play, Circle);
            Drag(play, new[] { "Palette/Column0/Tile0", "Palette/Column2/Tile1" });
            Tap(play, Circle);
            Drag(play, new[] { "Palette/Column2/Tile1", "Palette/Column3/Tile2" });
            Assert.Equal(Mix(first, Next(first)), Tile(0, 0).color);
            Assert.Equal(Mix(Next(first), Next(Next(first))), Tile(2, 1).color);
            Assert.Equal(Mix(first, Next(Next(first))), Tile(3, 2).color);
            Assert.Equal("Tile/Tile_" + Tile(3, 2).color, Sprite(Tile(3, 2)));
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void TappingTheColourCircleCyclesRedYellowBlueAndRecoloursTheBackground()
    {
        using (Play play = StartRun(afterPlay: "wait 2.5"))
        {
            GameView view = GameView.instance;
            TileInfo.Color color = GameView.currentColor;
            for (int i = 0; i < 3; i++)
            {
                color = Next(color);
                string log = play.Do("touch " + Circle + "\nrelease\nwait 0.5");
                Assert.Contains("UpdateBGColor " + color, log);
                Assert.Equal(color, GameView.currentColor);
                // The background circles are indexed by the colour's enum value; the new colour's
                // circle is drawn at sorting order 3.
                BGCircleObj circle = view.bgColorCircles[(int)color];
                Assert.Equal(3, circle.spriteRenderer.sortingOrder);
                Assert.True(circle.transform.localScale.x > 1, "the new colour's circle grows over the background");
            }
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void ADoubleTapFiresThePaletteMatchesBreakBlocksAndAMissAddsARottenBlock()
    {
        using (Play play = StartRun())
        {
            Assert.True(WaitFor(play, () => Blocks().Count > 0 && Blocks().All(column => column.Count > 0), 12), "a row of blocks comes");
            // One row over two columns gives two targets, and both blocks break.
            Assert.Equal(2, ClearRows(play, 1));
            Assert.Equal(2, GameData.numDestroyBlock);
            Assert.True(InGameController.instance.inGameView.feverBar_fill.fillAmount > 0, "the fever bar fills");
            play.Do("wait 0.5");
            Assert.True(Score() > 0, "the score rises");

            Assert.True(WaitFor(play, () => Blocks()[0].Count > 0, 4), "another row comes");
            // Moves off the bottom block's colour so the painted tile misses.
            if (GameView.currentColor == Blocks()[0][0].color) Tap(play, Circle);
            Drag(play, new[] { "Palette/Column0/Tile0" });
            int before = Blocks()[0].Count;
            DoubleTap(play);
            // A miss clears the tile and adds a rotten block at the bottom of the column.
            Assert.Equal(TileInfo.Color.None, Tile(0, 0).color);
            List<BlockTileObj> column0 = Blocks()[0];
            Assert.True(column0.Count > before, "a block is added to the column");
            Assert.Equal(1, GameData.numWrongBlock);
            Assert.True(column0[0].isRotten, "the added block is rotten and at the bottom");
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    /// <summary>Changes public fields of a level from Texts/Levels for one test (the game keeps the
    /// loaded levels for the life of the process) and puts them back when disposed.</summary>
    sealed class LevelChange : IDisposable
    {
        /// <summary>
        /// The listed instance the game keeps, and a copy of its fields taken before the change.
        /// </summary>
        readonly Level level;
        readonly Level saved;

        public LevelChange(int id, Action<Level> change)
        {
            level = Level.GetByID(id);
            // MemberwiseClone is protected, so it is called through reflection; it gives a shallow
            // copy of the fields.
            saved = (Level)typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(level, null);
            change(level);
        }

        public void Dispose()
        {
            // Copies every public field back from the copy. Because Dispose runs at the end of
            // using, this happens even when an assertion fails.
            foreach (var field in typeof(Level).GetFields()) field.SetValue(level, field.GetValue(saved));
        }
    }

    /// <summary>Clears every row of the running level, three at a time once they have come.</summary>
    static void ClearLevel(Play play, int rows, float seconds)
    {
        // Waits for min(3, rows) blocks in each column first: with 6 rows, three come before the
        // first clear.
        Assert.True(WaitFor(play, () => Blocks().Count > 0 && Blocks().All(column => column.Count >= Math.Min(3, rows)), seconds), "the rows come");
        ClearRows(play);
        if (rows <= 3) return;
        // Then waits for the rest: 4 rows leave 1 more. ClearRows takes at most three per column,
        // so this covers up to six rows.
        Assert.True(WaitFor(play, () => Blocks().All(column => column.Count >= rows - 3), seconds), "the other rows come");
        ClearRows(play);
    }

    static string Screen(Play play)
    {
        return play.Do("screen");
    }

    [Fact]
    public void AfterScoreToCompleteTimesColumnsBlocksTheNextLevelBannerAndLevelCome()
    {
        using (Play play = StartRun())
        {
            // Level 0 has three rows; clearing them all brings the level 2 banner before level id
            // 1 is logged as started.
            ClearLevel(play, 3, 14);
            Assert.Equal(0, Blocks().Sum(column => column.Count));
            Assert.True(WaitFor(play, () => Screen(play).Contains("Canvas/InGame/NextLevel/Number: 2" + Environment.NewLine), 5), "the level 2 banner");
            Assert.DoesNotContain("LEVEL {Level=1}", play.All);
            Assert.True(WaitFor(play, () => play.All.Contains("Start Level 1"), 9), "level 2 starts");
            Assert.Contains("LEVEL {Level=1}", play.All);
            // Level id 1 shows three columns and still allows no mixing.
            Assert.Equal(3, ShownColumns().Count);
            Assert.False(InGameController.canMixColor);
            Assert.DoesNotContain("MixTutorial", Screen(play));
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void TheFirstLevelThatAllowsMixingFirstPlaysTheMixTutorial()
    {
        using (Play play = ContinueRun(2, 10))
        {
            // Continuing at id 2 shows no tutorial. Clearing its four rows leads to id 3, the
            // first level that allows mixing.
            Assert.DoesNotContain("MixTutorial", Screen(play));
            ClearLevel(play, 4, 14);
            Assert.True(WaitFor(play, () => Screen(play).Contains("Canvas/InGame/NextLevel/Number: 4" + Environment.NewLine), 5), "the level 4 banner");
            Assert.True(WaitFor(play, () => Screen(play).Contains("Canvas/InGame/MixTutorial/Message: " + LocalizationController.Translate("Game_MixColor")), 8), "the mix tutorial");
            InGameView view = InGameController.instance.inGameView;
            Assert.DoesNotContain("LEVEL {Level=3}", play.All);
            play.Do("wait 3");
            // Three seconds into the tutorial, every tutorial graphic is nearly opaque and the
            // level has not started.
            Assert.All(view.mixTutorialGraphics, graphic => Assert.True(graphic.color.a > 0.9f));
            Assert.True(WaitFor(play, () => play.All.Contains("LEVEL {Level=3}"), 5), "level 4 starts after the tutorial");
            Assert.False(view.mixTutorialGroup.gameObject.activeSelf);
            Assert.True(InGameController.canMixColor);
            Assert.Equal(4, ShownColumns().Count);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    static Level Running()
    {
        // Reads the private currentLevel field by reflection.
        return (Level)typeof(InGameController).GetField("currentLevel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(InGameController.instance);
    }

    /// <summary>How many of the level's settings are above the listed level's.</summary>
    static int Harder(Level level, Level listed)
    {
        // Counts how many of the four settings are above the listed level's, from 0 to 4.
        return (level.scoreToComplete > listed.scoreToComplete ? 1 : 0) + (level.tileDropSpeed > listed.tileDropSpeed ? 1 : 0)
            + (level.primaryTileDifficulty > listed.primaryTileDifficulty ? 1 : 0) + (level.secondaryTileDifficulty > listed.secondaryTileDifficulty ? 1 : 0);
    }

    [Fact]
    public void PastTheLastLevelAHarderLevelComesAndALaterRunStillPlaysTheListedLevels()
    {
        // The empty change is there only so every public field of id 4 is put back when the test
        // ends.
        Level last = Level.GetByID(4);
        using (new LevelChange(4, level => { }))
        using (Play play = ContinueRun(4, 0))
        {
            // Nothing is listed after id 4.
            Assert.Null(Level.GetByID(5));
            ClearLevel(play, 6, 14);
            Assert.True(WaitFor(play, () => Screen(play).Contains("Canvas/InGame/NextLevel/Number: 6" + Environment.NewLine), 5), "the level 6 banner");
            Assert.True(WaitFor(play, () => play.All.Contains("Start Level 5"), 9), "a sixth level starts");
            Assert.Equal(5, Running().id);
            // Exactly one of the four settings is above id 4's.
            Assert.Equal(1, Harder(Running(), last));
            Assert.Equal(4, ShownColumns().Count);

            // The listed level is kept: a later run in the same program goes on from id 3 to the listed id 4.
            play.Do("click Canvas/InGame/PauseButton\nwait 3.5\nclick Canvas/Pause/QuitButton\nwait 3");
            Assert.Equal(4, last.id);
            // Sets the continue statics directly, without going through saved data, to start
            // another run in the same program.
            GameData.canContinue = true;
            GameData.continueLevel = 3;
            // A log offset, so that only a Start Level 4 logged after this point counts.
            int from = play.All.Length;
            play.Do("click Canvas/MainMenu/PlayButtons/PlayButton\n" + ThenContinue);
            ClearLevel(play, 5, 14);
            Assert.True(WaitFor(play, () => Screen(play).Contains("Canvas/InGame/NextLevel/Number: 5" + Environment.NewLine), 5), "the level 5 banner");
            Assert.True(WaitFor(play, () => play.All.IndexOf("Start Level 4", from) > 0, 9), "the fifth level starts");
            // The run uses the listed instance itself, not a new level.
            Assert.Same(last, Running());
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void ContinuingALevelPastTheListResumesThatLevelWithTheSavedScore()
    {
        Level last = Level.GetByID(4);
        using (new LevelChange(4, level => { }))
        using (Play play = ContinueRun(5, 40))
        {
            // Continuing at id 5 logs Continue 5 and shows banner 6.
            Assert.Contains("Continue 5", play.All);
            Assert.Contains("Canvas/InGame/NextLevel/Number: 6" + Environment.NewLine, Screen(play));
            Assert.True(WaitFor(play, () => play.All.Contains("Start Level 5"), 9), "the sixth level starts");
            // The saved score of 40 carries into the level.
            Assert.Equal(40, Score());
            Assert.Equal(1, Harder(Running(), last));
            Assert.Equal(4, last.id);
            Assert.Equal(4, ShownColumns().Count);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void ARowReachingThePaletteCostsALifeAndNoLifeLeftShowsTheEndScreen()
    {
        // A drop speed of 100 brings a row to the palette quickly. 100 broken blocks are saved so
        // that the block achievement unlocks at the end.
        using (new LevelChange(0, level => level.tileDropSpeed = 100))
        using (var play = new Play("Main", NoTutorial + ", \"NumDestroyBlock\": 100"))
        {
            // Signed in from the main menu's leaderboard button, the end screen shows the rank.
            play.Do("wait 6\nclick Canvas/MainMenu/Buttons/LeaderboardButton\nwait 0.5\nclick Canvas/MainMenu/PlayButtons/PlayButton\nwait 1");
            // Polls every 0.1 s, for up to 18 s, until a bottom palette tile starts to shrink.
            Assert.True(WaitFor(play, () => Tile(0, 0).transform.localScale.x < 1, 18, 0.1f), "a row reaches the palette");
            Assert.True(Tile(1, 0).transform.localScale.x < 1, "the lowest palette row shrinks away");
            // One row, one life: the next life goes only when the next row (85 higher) arrives.
            play.Do("wait 0.6");
            Assert.Equal(1, Tile(0, 1).transform.localScale.x);
            Assert.Equal(GameState.Playing, GameController.currentState);
            Assert.True(WaitFor(play, () => GameController.currentState == GameState.End, 4), "the round ends");
            string end = play.Do("wait 1.5\nscreen");
            // At the end every tile of the first two columns is inactive.
            Assert.All(InGameController.instance.allInputIiles.Take(2).SelectMany(c => c.tileList), tile => Assert.False(tile.gameObject.activeSelf));
            Assert.Contains("Canvas/GameEndBoard/Score: 0" + Environment.NewLine, end);
            Assert.Contains("Canvas/GameEndBoard/Best: 0" + Environment.NewLine, end);
            Assert.Contains("Canvas/GameEndBoard/Coin: 0" + Environment.NewLine, end);
            Assert.Contains("Canvas/GameEndBoard/Rank: " + LocalizationController.Translate("Game_Rank") + " #1" + Environment.NewLine, end);
            // The end board rests at y 56, compared to whole units.
            Assert.Equal(56, InGameController.instance.inGameView.gameEndBoard.anchoredPosition.y, 0);
            Assert.Contains("Heyzap: showing an interstitial", play.All);
            // Achievements are checked: 100 broken blocks unlocks one; the credits page was never opened.
            Assert.True(GameData.IsAchievementUnlocked("roloc.achv.block"));
            Assert.False(GameData.IsAchievementUnlocked("roloc.achv.creditpage"));
            Assert.False(GameData.IsAchievementUnlocked("roloc.achv.score"));
            Assert.Equal(1, GameData.completedGame);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void ARowThatFallsPastThePaletteAndOffTheScreenEndsTheRound()
    {
        // Needing only 1 point and falling at 300, the row passes the palette and leaves the
        // screen.
        using (new LevelChange(0, level => { level.scoreToComplete = 1; level.tileDropSpeed = 300; }))
        using (Play play = StartRun())
        {
            Assert.True(WaitFor(play, () => Tile(0, 0).transform.localScale.x < 1, 12, 0.1f), "the row reaches the palette");
            Assert.Equal(GameState.Playing, GameController.currentState);
            Assert.True(WaitFor(play, () => GameController.currentState == GameState.End, 4), "the round ends");
            // The tile above the bottom row keeps full scale, so the round did not end by losing
            // rows of the palette.
            Assert.Equal(1, Tile(0, 1).transform.localScale.x);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void AFullFeverBarStartsFeverWhereEveryTilePaintsAllAndEveryLaunchMatches()
    {
        using (new LevelChange(0, level => { level.scoreToComplete = 30; level.tileDropSpeed = 100; }))
        using (Play play = StartRun())
        {
            // Fever lasts 3 here.
            InGameController.instance.nativeFeverTime = 3;
            // Up to nine clears, stopping as soon as fever starts.
            for (int i = 0; i < 9 && !InGameController.isFever; i++)
            {
                Assert.True(WaitFor(play, () => Blocks().Count > 0 && Blocks().All(column => column.Count >= 3), 12), "the rows come");
                ClearRows(play);
            }
            Assert.True(WaitFor(play, () => InGameController.isFever, 3), "fever starts");
            Assert.True(InGameController.instance.inGameView.feverBar_fill.fillAmount > 0.8f, "the bar is full");
            Assert.True(WaitFor(play, () => Blocks().All(column => column.Count > 0), 3), "rows come");
            BlockTileObj bottom = Blocks()[0][0];
            if (GameView.currentColor == bottom.color) Tap(play, Circle);
            Drag(play, new[] { "Palette/Column0/Tile0" });
            // While in fever, a painted tile takes the colour All.
            Assert.Equal(TileInfo.Color.All, Tile(0, 0).color);
            int destroyed = GameData.numDestroyBlock, wrong = GameData.numWrongBlock;
            DoubleTap(play);
            // The launch breaks the block whatever its colour.
            Assert.Equal(destroyed + 1, GameData.numDestroyBlock);
            // The number of wrong blocks is unchanged, and no rotten block appears.
            Assert.Equal(wrong, GameData.numWrongBlock);
            Assert.DoesNotContain(Blocks()[0], block => block.isRotten);
            Assert.True(WaitFor(play, () => !InGameController.isFever, 4), "fever ends");
            Drag(play, new[] { "Palette/Column1/Tile2" });
            // Once fever ends, painting no longer gives All.
            Assert.NotEqual(TileInfo.Color.All, Tile(1, 2).color);
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
    }

    [Fact]
    public void BreakingABlockThatCarriesACoinAddsACoin()
    {
        // Declared outside the using so its prefs path can still be read after the run is
        // disposed.
        Play play;
        using (new LevelChange(0, level => { level.scoreToComplete = 12; level.tileDropSpeed = 100; }))
        using (play = StartRun())
        {
            // Up to five clears, stopping at the first coin.
            for (int i = 0; i < 5 && GameData.currentCoin == 0; i++)
            {
                Assert.True(WaitFor(play, () => Blocks().Count > 0 && Blocks().All(column => column.Count >= 3), 12), "the rows come");
                ClearRows(play);
            }
            Assert.Equal(1, GameData.currentCoin);
            Assert.Contains("Canvas/InGame/Coin/CoinText: 1" + Environment.NewLine, Screen(play));
            Assert.Equal(0, EngineLoop.exceptionCount);
        }
        // The prefs file saved by the finished run holds the coin.
        Assert.Contains("\"CurrentCoin\": 1", System.IO.File.ReadAllText(play.prefs));
    }
}
