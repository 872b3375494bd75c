/*
 * Runs one play session of a colour-matching tile game. It takes touch input through
 * IInputCallback, paints the palette columns in the current colour and sends a match to the puzzle
 * generator. It keeps the score, lives, fever bar, skills and level progress, and drives the pause
 * and game-end UI. A change to the Playing state calls StartGame, which calls Reset and then
 * InitLevel, and InitLevel starts the generator after a delay. Each frame, Update moves the fever
 * bar and starts NextLevelRoutine once the level's block target is met. Losing the last life
 * switches to the End state. The static flags are shared with other classes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers itself with InputHandler in AddListener, so the input system calls the On... input
/// methods below.
/// </summary>
public class InGameController : MonoBehaviour, IInputCallback
{
    /// <summary>
    /// Set in Awake, so it points at the most recently awoken controller.
    /// </summary>
    public static InGameController instance;
    /// <summary>
    /// Static so other classes can read it. The skill coroutines here stop counting down while it
    /// is set. Reset and OnResume clear it.
    /// </summary>
    public static bool isPause = false;
    /// <summary>
    /// True only while FreezeRoutine runs. Nothing in this class reads it.
    /// </summary>
    public static bool isFreeze = false;
    /// <summary>
    /// While set, painted tiles become Color.All and matches add nothing to the fever bar.
    /// </summary>
    public static bool isFever = false;
    /// <summary>
    /// Set only for a run started from level 0. NextLevelRoutine saves continue data only while it
    /// is true, so a continued run never saves again.
    /// </summary>
    public static bool canCountContinue = false;
    /// <summary>
    /// Set once the run reaches a level with canMix, and cleared by Reset. At game end it can also
    /// trigger the rate-us dialog.
    /// </summary>
    public static bool canMixColor = false;


    [Header("Prefabs")]

    public InGameView inGameView;

    public PuzzleTileGenerator puzzleGenerator;

    public TutorialController tutorialController;

    /// <summary>
    /// Every palette column in the scene. InitLevel keeps the first numColumn in list order and
    /// hides the rest.
    /// </summary>
    public List<TileColumnObj> allInputIiles;

    public SkillRingObj skillRing;

    /// <summary>
    /// Starting life count. It also sets how many rows per column UpdatePalette can hide and how
    /// tall the life trigger box can be.
    /// </summary>
    public int maxLife = 3;
    
    public GameObject ingameBannerObj;

    [Header("InGame Label")]

    public PaletteLifeTrigger paletteLifeTrigger;

    public UGUIMenuButton resumeButton;
    public UGUIMenuButton restartButton;
    public UGUIMenuButton quitButton;

    public UGUIMenuButton gameend_restartButton;
    public UGUIMenuButton gameend_quitButton;
    public UGUIMenuButton gameend_skillButton;
    public GameObject gameend_adButton;
    public GameObject gameend_adX2;
    public GameObject gameend_adX3;

    public Text pausedLabel;

    public Text rankLabel;

    public GameMenuController gameMenuController = null;

    /// <summary>
    /// Cycles through TileInfo.Color values, with Color.Length as the wrap point back to Red.
    /// </summary>
    private TileInfo.Color currentColor;

    private Level currentLevel;

    /// <summary>
    /// Columns in play for the current level, sorted by GameObject name. It is null until the first
    /// InitLevel runs.
    /// </summary>
    private List<TileColumnObj> currentInputTiles;

    private int score = 0;

    /// <summary>
    /// Length in seconds of a fever started by filling the bar. FeverDrop drains the bar at
    /// 1/nativeFeverTime per second, so with 5 a full bar empties in 5 seconds.
    /// </summary>
    public float nativeFeverTime = 5;

    private int _life = 0;
    /// <summary>
    /// The setter reshapes the palette trigger to match the lives left. With maxLife 3 and life 2
    /// the box is 2 high with its centre at 0.5. With life 1 it is 1 high with its centre at 1.
    /// </summary>
    private int life
    {
        get
        {
            return _life;
        }
        set
        {
            _life = value;
            // At zero the collider is turned off and its size is left alone. The setter never
            // turns it back on, so Reset enables it explicitly.
            if (_life == 0)
            {
                paletteLifeTrigger.boxCollider.enabled = false;
            }
            else
            {
                paletteLifeTrigger.boxCollider.size = new Vector3(1, _life, 1);
                // The top stays at the palette's top row, so the row that took the life is not met again.
                paletteLifeTrigger.boxCollider.center = new Vector3(0, (maxLife - _life) / 2f, 0);
            }
        }
    }

    //Tutorial
    private bool isFastRelease = false;

    /// <summary>
    /// True from the start of NextLevelRoutine until the next level is set up. It keeps Update from
    /// starting the routine twice, and it makes a rising fever bar stop at its target.
    /// </summary>
    private bool isFinishingLevel = false;

    /// <summary>
    /// Counts blocks destroyed by matches in the current level, tutorial matches included.
    /// NextLevelRoutine and OnTutorialFinished zero it.
    /// </summary>
    private int destroyedBlocks = 0;
    /// <summary>
    /// Level goal computed in InitLevel as scoreToComplete × numColumn, for example 10 × 3 = 30
    /// blocks.
    /// </summary>
    private int targetDestroyBlock = 0;

    //Fever
    public enum FeverBarState
    {
        /// <summary>
        /// Idle decay at 0.02 per second, so a full bar takes 50 seconds to empty.
        /// </summary>
        Drop,
        /// <summary>
        /// Climbs at 0.3 per second toward nextFeverPercentage.
        /// </summary>
        Rise,
        /// <summary>
        /// Holds the bar for feverBufferTime (0.5 s) after a rise before decay resumes.
        /// </summary>
        RiseBuffer,
        /// <summary>
        /// Drains the bar while a fever runs. FeverRoutine only counts its time down in this state.
        /// </summary>
        FeverDrop,
        /// <summary>
        /// Freezes the bar during a level change until NextLevelRoutine picks the next state.
        /// </summary>
        Stop,
    }
    private FeverBarState feverBarState = FeverBarState.Drop;

    /// <summary>
    /// Target value the bar climbs toward in Rise. Each match adds to it, and the draining states
    /// keep it equal to the current value.
    /// </summary>
    private float nextFeverPercentage = 0;

    private float _currentFeverPercentage = 0;

    /// <summary>
    /// The setter pushes each change to the view. Writing _currentFeverPercentage directly skips
    /// that update, which is why Reset calls UpdateFeverBar(0) itself.
    /// </summary>
    private float currentFeverPercentage
    {
        get
        {
            return _currentFeverPercentage;
        }
        set
        {
            _currentFeverPercentage = value;
            inGameView.UpdateFeverBar(_currentFeverPercentage);
        }
    }

    private float feverBufferTime = 0;

    //Coin
    private int roundCoin = 0;
    /// <summary>
    /// Chosen at game end. It decides whether a watched video doubles or triples the round's coins,
    /// and which analytics event names are used.
    /// </summary>
    private bool isGameEndX2 = false;

    /// <summary>
    /// Input counts only in the Playing state and while not paused.
    /// </summary>
    private bool canInput
    {
        get
        {
            return (GameController.currentState == GameState.Playing && !isPause);
        }
    }

    /// <summary>
    /// Blocks the Escape key while a pause, resume or quit transition is animating. OnPaused,
    /// OnQuit and the delayed ResetBacking clear it.
    /// </summary>
    private bool isBacking = false;

    void Awake()
    {
        // Assigned in Awake so other components can reach the instance from their Start.
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Listeners go first so the state-change and trigger events are caught from the start.
        AddListener();
        Init();

        score = 0;

        currentColor = TileInfo.Color.Red;

        // Goes through the setter so the trigger box is sized before the first level.
        life = maxLife;
    }

    void OnDestroy()
    {
        RemoveListener();
    }

    // Update is called once per frame
    void Update()
    {
        // Escape toggles pause during play and acts as Quit on the game-end screen. It is ignored
        // while isBacking is set.
        if (Input.GetKeyDown(KeyCode.Escape) && !isBacking)
        {
            if(GameController.currentState == GameState.Playing)
            {
                if (isPause)
                {
                    OnResumeButtonPressed();
                }
                else
                {
                    OnPauseButtonPressed();
                }
            }else if (GameController.currentState == GameState.End)
            {
                OnQuitButtonPressed();
            }
        }

        // Runs every frame, whatever the game state.
        UpdateFever();

        // NextLevelRoutine sets isFinishingLevel before its first yield, so this starts it only
        // once per level. Tutorial levels never advance here, and a null currentLevel after the
        // tutorial also stops it.
        if (currentLevel != null && !isFinishingLevel && destroyedBlocks == targetDestroyBlock && !tutorialController.isTutorial)
        {
            StartCoroutine("NextLevelRoutine");
        }
    }

    //Input Control

    public void OnTileObjTouched(PaletteTileObj tileObj)
    {
        // Besides canInput, a tutorial blocks painting until it is ready and its current step
        // allows palette input.
        if (!canInput || (tutorialController.isTutorial && (!tutorialController.isReady || tutorialController.currentTutorial == null || !tutorialController.currentTutorial.canInputPalette))) { return;  }

        TileInfo.Color lastColor = tileObj.color;

        // During a fever every painted tile takes the wildcard colour instead of the current one.
        tileObj.SetColor(isFever ? TileInfo.Color.All : currentColor);

        // Plays the sound only when the colour actually changes, so dragging over tiles that are
        // already painted stays silent.
        if (lastColor != tileObj.color)
        {
            AudioController.PlaySFX(AudioController.SFXType.DrawTile);
        }

        // Each accepted input advances the tutorial by one step.
        if (tutorialController.isTutorial)
        {
            tutorialController.NextTutorial();
        }

    }

    public void OnTileDragFinished()
    {
        if (!canInput || (tutorialController.isTutorial && (!tutorialController.isReady || tutorialController.currentTutorial == null || !tutorialController.currentTutorial.canInputPalette))) {return; }

        // While the FastRelease skill is active, ending a drag fires the match after 0.2 s without
        // a double tap. Invoke looks MatchTile up by name, so renaming it breaks this call.
        if (isFastRelease)
        {
            Debug.Log("OnTileDragFinished");
            Invoke("MatchTile", 0.2f);
        }
    }

    public void OnColorCircleTouched(Vector2 position)
    {
        if (!canInput || (tutorialController.isTutorial && (!tutorialController.isReady || tutorialController.currentTutorial == null || !tutorialController.currentTutorial.canChangeColor))) { return; }

        // Steps to the next enum value. Reaching Color.Length wraps back to Red, so Length itself
        // is never used as a colour.
        currentColor++;
        if (currentColor == TileInfo.Color.Length)
        {
            currentColor = TileInfo.Color.Red;
        }

        GameView.UpdateBGColor(position, currentColor);

        AudioController.PlaySFX(AudioController.SFXType.ChangeColor);

        if (tutorialController.isTutorial)
        {
            tutorialController.NextTutorial();
        }
    }

    public void OnDoubleTapped()
    {
        if (!canInput || (tutorialController.isTutorial && (!tutorialController.isReady || tutorialController.currentTutorial == null || !tutorialController.currentTutorial.canLaunch))) { return; }

        // A double tap is the normal way to fire the painted columns at the puzzle.
        MatchTile();

        if (tutorialController.isTutorial)
        {
            tutorialController.NextTutorial();
        }
    }

    public void OnPressHeld(Vector2 position)
    {
        if (!canInput || (tutorialController.isTutorial && (!tutorialController.isReady || tutorialController.currentTutorial == null || !tutorialController.currentTutorial.canSkill))) { return;  }

        AudioController.PlaySFX(AudioController.SFXType.MenuTransition);
        skillRing.Show(position);
    }

    public void OnPressHolding(Vector2 position)
    {
        // No tutorial check here, because the ring can only be open after OnPressHeld has passed
        // its own checks.
        if (!canInput) { return; }

        skillRing.Holding(position);
    }

    public void OnPressHoldFinished(Vector2 position)
    {
        if (!canInput || (tutorialController.isTutorial && (!tutorialController.isReady || tutorialController.currentTutorial == null || !tutorialController.currentTutorial.canSkill))) { return;  }

        // DismissWithCast returns null when no skill is picked. CastSkill then only plays a sound,
        // and the tutorial does not advance.
        Skill skill = skillRing.DismissWithCast(position);
        CastSkill(skill);

        if (tutorialController.isTutorial && skill != null)
        {
            tutorialController.NextTutorial();
        }
    }


    /// <summary>
    /// Handles the state being left first, then the state being entered.
    /// </summary>
    public void OnGameStateChanged(GameState lastState, GameState nextState)
    {
        if (lastState == GameState.Playing)
        {
            AudioController.SetBackgroundAudio(true);

        }
        else if (lastState == GameState.End)
        {
            // Unsubscribes the rank callback that was added on entering End, so a late rank result
            // cannot update the label after the screen closes.
            PlatformSocialController.onLeaderboardRankReceived -= OnLeaderboardRankReceived;

            //Close End Game UI
            gameend_skillButton.SetScaleAnimation(false);
            // Set to -1 when the game-end screen is left.
            GameData.lastScore = -1;
        }

        if (nextState == GameState.Playing)
        {
            AudioController.SetBackgroundAudio(false);

            StartGame();
        }
        else if (nextState == GameState.End)
        {
            bool isShowRateUs = false;
            // Records the best score before the last score is overwritten.
            if (score > GameData.topScore)
            {
                GameData.topScore = score;
            }
            
            GameData.lastScore = score;

            // Requires currentLevel to be set when the game ends.
            GameData.playerMaxLevel = currentLevel.id + 1;

            //clean Continue Data

            GameData.continueLevel = 0;

            // The rate-us dialog shows on the second completed game. Otherwise it shows on the
            // first game end after colour mixing was reached, if that dialog has not been shown
            // before.
            GameData.completedGame++;
            if (GameData.completedGame == 2)
            {
                isShowRateUs = true;
            }else if (canMixColor && !GameData.didShowMixRateUs)
            {
                GameData.didShowMixRateUs = true;
                isShowRateUs = true;
            }

            Dictionary < string, object > eventData = new Dictionary<string, object>();
            eventData.Add("Level", currentLevel.id);
            eventData.Add("Score", score);
            eventData.Add("RoundCoin", roundCoin);
            eventData.Add("TotalCoin", GameData.currentCoin);
            AnalyticController.ReportEvent("GAME_END", eventData);

            //Set End Game UI
            gameend_restartButton.color = TileInfo.GetNextPrimaryColor(currentColor);
            // End-screen buttons take successive primary colours: restart takes the colour after
            // currentColor, and quit and skill take the one after that.
            TileInfo.Color nextColor = TileInfo.GetNextPrimaryColor(gameend_restartButton.color);
            gameend_quitButton.color = nextColor;
            gameend_skillButton.color = nextColor;

            inGameView.UpdateGameEndAdButton(false);

            //Show AD
            gameend_adButton.SetActive(ADController.isHasVideo);

            // Random.Range with int bounds excludes the upper bound, so random runs from 0 to 299.
            // Only 251 to 299 give the double reward, a chance of about 16%. The other 84% give
            // the triple reward.
            if (ADController.isHasVideo)
            {
                int random = Random.Range(0, 300);
                isGameEndX2 = random > 250 ? true : false;
                Debug.Log(random);

                gameend_adX2.SetActive(isGameEndX2);
                gameend_adX3.SetActive(!isGameEndX2);

                gameend_adButton.GetComponent<UGUIActionButton>().SetScaleAnimation(true);
            }

            AudioController.PlaySFX(AudioController.SFXType.GameOver);

            inGameView.UpdateGameEnd(true, 1);
            inGameView.UpdateGameEndButton(true);
            inGameView.SetGameEndCoin(roundCoin);


            // Subscribes before ReportScore so the rank reply is not missed.
            PlatformSocialController.onLeaderboardRankReceived += OnLeaderboardRankReceived;

            PlatformSocialController.ReportScore(score);
            AchievementController.instance.UpdateAchievementStatus();

            //Show Inter
            if (!isShowRateUs)
            {
                // The interstitial and the rate-us dialog never both show. Whichever applies
                // appears after 1 second.
                Invoke("ShowInterstitial", 1);
            }
            else
            {
                gameMenuController.Invoke("ShowORateUsDialog", 1);
            }
            

            // The skill button starts pulsing after 1 second if Helper.IsAffordSkill returns true.
            if (Helper.IsAffordSkill())
            {
                Invoke("StartScaleSkillButton", 1);
            }
        }
    }

    /// <summary>
    /// Clears the tutorial level and generator. A forced tutorial then returns to the menu, and an
    /// optional one continues into level 0.
    /// </summary>
    public void OnTutorialFinished()
    {
        // A null level stops Update's completion check until InitLevel runs again.
        currentLevel = null;
        puzzleGenerator.FinishedLevel();
        puzzleGenerator.Reset();
        destroyedBlocks = 0;

        if (tutorialController.isForceTutorial)
        {
            tutorialController.isForceTutorial = false;
            OnQuit();
        }
        else
        {
            inGameView.UpdateInGameCanvas(true, false, 0.33f);
            Debug.Log("OnTutorialFinished");
            InitLevel(Level.GetByID(0), false, true);
        }
    }
    

    public void OnPauseButtonPressed()
    {
        // Ignored outside play, while the pause button is not interactable, or when already
        // paused.
        if(GameController.currentState != GameState.Playing || !inGameView.pauseButton.interactable) { return; }
        if (isPause) { return; }

        AudioController.PlaySFX(AudioController.SFXType.Action);

        isPause = true;
        // Pause buttons take successive primary colours starting from the current colour: resume,
        // then quit, then restart.
        resumeButton.color = currentColor;
        quitButton.color = TileInfo.GetNextPrimaryColor(currentColor);
        restartButton.color = TileInfo.GetNextPrimaryColor(quitButton.color);

        // OnPaused runs once the button animation completes. Until then isBacking stays true so
        // Escape cannot fire again.
        resumeButton.OnReversePressed(OnPaused);
        pausedLabel.enabled = true;
        isBacking = true;
    }

    public void OnResumeButtonPressed()
    {
        // isPause stays true until the press animation finishes and OnResume runs. Escape stays
        // blocked for 2 seconds through ResetBacking.
        ADController.HideBannerAd();

        inGameView.UpdatePause(false, 1);
        resumeButton.OnPressed(OnResume);
        isBacking = true;
        Invoke("ResetBacking", 2);
    }

    /// <summary>
    /// Uses the end-screen button or the pause-menu button depending on the state. Both paths end
    /// in OnRestart.
    /// </summary>
    public void OnRestartButtonPressed()
    {
        ADController.HideBannerAd();

        if (GameController.currentState == GameState.End)
        {
            //End game UI
            inGameView.UpdateGameEnd(false, 1);

            gameend_restartButton.ToHigherLayer();
            gameend_restartButton.OnPressed(OnRestart);
        }
        else
        {
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            eventData.Add("Level", currentLevel.id);
            AnalyticController.ReportEvent("GAME_RESTART", eventData);

            //Pause UI
            restartButton.ToHigherLayer();
            restartButton.OnPressed(OnRestart);
        }

       
    }

    /// <summary>
    /// Both paths end in OnQuit. The pause path also reports the level being quit.
    /// </summary>
    public void OnQuitButtonPressed()
    {
        ADController.HideBannerAd();

        if (GameController.currentState == GameState.End)
        {
            //End game UI
            inGameView.UpdateGameEnd(false, 1);

            gameend_quitButton.ToHigherLayer();
            gameend_quitButton.OnPressed(OnQuit);
            // Only the end-screen path blocks Escape here. OnQuit clears the flag.
            isBacking = true;
        }
        else
        {
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            eventData.Add("Level", currentLevel.id);
            AnalyticController.ReportEvent("GAME_QUIT", eventData);

            //Pause UI
            quitButton.ToHigherLayer();
            quitButton.OnPressed(OnQuit);
        }
        
    }

    /// <summary>
    /// Has an effect only on the game-end screen and leads to OnSkill.
    /// </summary>
    public void OnSkillButtonPressed()
    {
        if (GameController.currentState == GameState.End)
        {
            AnalyticController.ReportEvent("GAME_END_SKILL");

            //End game UI
            inGameView.UpdateGameEnd(false, 1);

            gameend_skillButton.ToHigherLayer();
            gameend_skillButton.OnPressed(OnSkill);
        }
    }

    /// <summary>
    /// Called by the palette trigger. A life is lost and the palette shrinks only while lives
    /// remain. Reaching zero requests the End state.
    /// </summary>
    public void OnPaletteLifeTriggered()
    {
        if (life > 0)
        {
            AudioController.PlaySFX(AudioController.SFXType.Explode);
        
            life--;

            UpdatePalette();
        }
        
        if(life == 0)
        {
            GameController.ChangeState(GameState.End);
        }
    }


    /// <summary>
    /// Subscribes before showing the video. OnVideoADCompleted removes itself when the result
    /// arrives.
    /// </summary>
    public void OnGameEndADButtonPressed()
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        
        eventData.Add("RoundCoin", roundCoin);
        AnalyticController.ReportEvent( isGameEndX2 ? "VIDEO_DOUBLE" : "VIDEO_TRIPLE", eventData);
        ADController.onVideoADCompleted += OnVideoADCompleted;
        ADController.ShowVideo();
    }

    public void OnGameCenterButtonPressed()
    {
        PlatformSocialController.ShowLeaderboard();
    }

    /// <summary>
    /// Unlike the ring path, this overload runs no canInput or tutorial check before casting.
    /// </summary>
    public void OnSkillButtonPressed(Skill.Type skillType)
    {
        Skill skill = skillRing.SkillButtonCast(skillType);
        CastSkill(skill);
    }
    #region Init

    /// <summary>
    /// Returns the session to a fresh state. StopRunRoutines runs first so no running coroutine
    /// changes state after it is reset.
    /// </summary>
    public void Reset()
    {
        StopRunRoutines();

        inGameView.Reset();

        puzzleGenerator.Reset();

        // Through the setter this resizes the trigger box. The collider is re-enabled separately
        // because the setter only ever turns it off.
        life = maxLife;
        score = 0;

        destroyedBlocks = 0;

        paletteLifeTrigger.boxCollider.enabled = true;

        // Shows again any palette rows hidden in the previous run on the current columns.
        UpdatePalette();

        isPause = false;

        inGameView.UpdateScore(0);
        inGameView.UpdateFeverBar(0);
        // Writes the backing field so the setter does not call the view a second time.
        _currentFeverPercentage = nextFeverPercentage = 0;

        skillRing.Dismiss();

        feverBarState = FeverBarState.Drop;

        canMixColor = false;

        roundCoin = 0;

        // Resets the tiles of every column, including inactive ones, so a later level starts with
        // blank tiles.
        for (var i=0; i<allInputIiles.Count; i++)
        {
            foreach(PaletteTileObj tile in allInputIiles[i].tileList)
            {
                tile.Reset(TileInfo.Color.None);
            }

        }
    }

    /// <summary>
    /// A null level clears currentLevel and returns without touching anything else. isNeedLevelUI
    /// makes the generator wait for the level banner, and isContinue is passed through to the
    /// generator.
    /// </summary>
    public void InitLevel(Level level, bool isContinue = false, bool isNeedLevelUI = false)
    {
        currentLevel = level;

        if(currentLevel == null) { return; }

        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Level", level.id);
        AnalyticController.ReportEvent("LEVEL", eventData);

        // For example, scoreToComplete 10 with 4 columns means 40 destroyed blocks finish the
        // level.
        targetDestroyBlock = currentLevel.scoreToComplete * currentLevel.numColumn;

        // The coroutine always yields before calling StartLevel, so currentInputTiles below is
        // rebuilt before the generator starts.
        StartCoroutine(DelayStartPuzzleGenerateRoutine(isContinue, isNeedLevelUI));

        currentInputTiles = new List<TileColumnObj>();

        for (var i = 0; i < allInputIiles.Count; i++)
        {
            if (i < currentLevel.numColumn)
            {
                currentInputTiles.Add(allInputIiles[i]);
            }
            else
            {
                allInputIiles[i].SetActive(false, 0);
            }
        }

        // Sorting by GameObject name fixes the left-to-right order regardless of the order in
        // allInputIiles.
        currentInputTiles.Sort(delegate (TileColumnObj obj1, TileColumnObj obj2) { return obj1.name.CompareTo(obj2.name); });

        // Column i sits at startPos.x + i × TileInfo.WIDTH. Column 2 is two tile widths right of
        // the start.
        Vector3 startPos = new Vector3(Helper.GetColumnStartPos(currentLevel.numColumn), 0);

        for (var i = 0; i < currentInputTiles.Count; i++)
        {
            if (!currentInputTiles[i].isActive)
            {
                // Newly shown columns snap into place and receive maxLife - life, the number of
                // lives already lost.
                currentInputTiles[i].SetActive(true, maxLife - life);

                currentInputTiles[i].transform.localPosition = startPos + new Vector3(i * TileInfo.WIDTH, 0);
            }
            else
            {
                // Columns already on screen slide to their new x over 0.5 s when the column count
                // changes.
                currentInputTiles[i].transform.DOLocalMoveX(startPos.x + i * TileInfo.WIDTH, 0.5F);
            }
        }
    }

    #endregion

    public void SetTileTutorialColor()
    {
        for (var i = 0; i < currentInputTiles.Count; i++)
        {
            foreach (PaletteTileObj tile in currentInputTiles[i].tileList)
            {
                tile.SetColor(TileInfo.GetRandomColor());
            }
        }
    }

    /// <summary>
    /// Adds to both the saved coin total and this round's count. Only the round count is shown.
    /// </summary>
    public void AddCoin()
    {
        AudioController.PlaySFX(AudioController.SFXType.Coin);
        GameData.currentCoin++;
        roundCoin++;

        inGameView.ShowCoin(roundCoin);
    }

    private void Init()
    {
        
    }

    private void AddListener()
    {
        GameController.onGameStateChanged += OnGameStateChanged;

        InputHandler.SetCallback(this);


        paletteLifeTrigger.onPaletteLifeTriggered += OnPaletteLifeTriggered;

        tutorialController.onTutorialFinished += OnTutorialFinished;
    }

    

    /// <summary>
    /// Undoes the event subscriptions made in AddListener.
    /// </summary>
    private void RemoveListener()
    {
        GameController.onGameStateChanged -= OnGameStateChanged;

        paletteLifeTrigger.onPaletteLifeTriggered -= OnPaletteLifeTriggered;

        tutorialController.onTutorialFinished -= OnTutorialFinished;
    }

    /// <summary>
    /// Used by the Cancel skill to erase everything painted on the current columns.
    /// </summary>
    private void ClearInputTiles()
    {
        for (var i = 0; i < currentInputTiles.Count; i++)
        {
            foreach(PaletteTileObj tile in currentInputTiles[i].tileList)
            {
                tile.SetColor(TileInfo.Color.None);
            }
        }
    }

    /// <summary>
    /// Fever bar state machine, ticked once per frame. A match sets Rise. Reaching the target then
    /// leads to Stop during a level change, to a fever when the bar is full, or to a short buffer
    /// before Drop. For example, rising from 0.2 to 0.4 at 0.3 per second takes about 0.67 s.
    /// </summary>
    private void UpdateFever()
    {
        switch (feverBarState)
        {
            case FeverBarState.Drop:
                if(_currentFeverPercentage > 0)
                {
                    currentFeverPercentage -= 0.02F * Time.deltaTime;
                    // Keeps the target equal to the decayed value, so the next match adds to what
                    // is actually shown.
                    nextFeverPercentage = currentFeverPercentage;
                    if (_currentFeverPercentage <= 0)
                    {
                        currentFeverPercentage = 0;
                    }
                }

                break;
            case FeverBarState.Rise:
                {
                    if (_currentFeverPercentage < nextFeverPercentage)
                    {
                        currentFeverPercentage += 0.3f * Time.deltaTime;

                        if (_currentFeverPercentage >= nextFeverPercentage)
                        {
                            currentFeverPercentage = nextFeverPercentage;
                            
                            // During a level change the bar holds at its target. NextLevelRoutine
                            // later decides whether a fever starts.
                            if (isFinishingLevel)
                            {
                                feverBarState = FeverBarState.Stop;
                           }else if(_currentFeverPercentage >= 1)
                            {
                                StartCoroutine(FeverRoutine(nativeFeverTime));
                                feverBarState = FeverBarState.FeverDrop;
                            }
                            else
                            {
                                feverBufferTime = 0.5f;
                                feverBarState = FeverBarState.RiseBuffer;
                            }

                        }

                    }

                    break;
                }


            case FeverBarState.RiseBuffer:
                feverBufferTime -= Time.deltaTime;
                if(feverBufferTime <= 0)
                {
                    feverBarState = FeverBarState.Drop;
                }
                break;
            case FeverBarState.FeverDrop:
                // After the bar hits zero the state stays FeverDrop at zero. Because matches add
                // nothing while isFever is set, the first match after the fever ends is what sets
                // Rise again.
                currentFeverPercentage -= Time.deltaTime / nativeFeverTime;
                nextFeverPercentage = currentFeverPercentage;
                if(_currentFeverPercentage <= 0)
                {
                    currentFeverPercentage = 0;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sends the painted columns to the generator. It returns how many blocks were destroyed, how
    /// many were rotten, how many missed, and a per-colour dictionary.
    /// </summary>
    private void MatchTile()
    {
        int destroyCount , rottenCount , noMatchCount;

        Dictionary< TileInfo.Color, int> colorDic;

        puzzleGenerator.MatchTiles(currentInputTiles, out destroyCount, out rottenCount, out noMatchCount, out colorDic);

        if (!tutorialController.isTutorial)
        {
            // Score counts only outside the tutorial. A shot with no rotten blocks and no misses
            // earns a per-colour bonus.
            if (rottenCount == 0 && noMatchCount == 0 )
            {
                // baseScore is destroyCount divided by the number of colour entries. For example,
                // 6 destroyed with entries of 2 and 3 gives a base of 3, so the score rises by
                // ceil(3×2) + ceil(3×3) = 15 instead of 6. An empty dictionary adds nothing.
                float baseScore = (float)destroyCount / colorDic.Count;

                foreach (var pair in colorDic)
                {
                    score += Mathf.CeilToInt(baseScore * pair.Value);
                }
            }
            else
            {
                // Any rotten block or miss drops the shot to one point per destroyed block.
                score += destroyCount;
            }
        }
            

        destroyedBlocks += destroyCount;

        inGameView.UpdateScore(score);

        if(destroyCount > 0 && !isFever)
        {
            // The bar gains destroyCount / (columns × 15). With 3 columns, 9 destroyed blocks add
            // 9/45 = 0.2, and 45 blocks fill an empty bar.
            nextFeverPercentage += ((float)destroyCount / (currentInputTiles.Count * 15));
            feverBarState = FeverBarState.Rise;
        }

        if (destroyCount > 0 || rottenCount > 0 || noMatchCount > 0)
        {
            AudioController.PlaySFX(AudioController.SFXType.Fire);
        }

        // Lifetime statistics, updated in tutorial matches too.
        GameData.numWrongBlock += noMatchCount;
        GameData.numDestroyBlock += destroyCount;
    }

    /// <summary>
    /// Hides the first maxLife - life tiles of each column and shows the rest. For example, maxLife
    /// 3 and life 1 hides indices 0 and 1. Each change animates over 0.5 s.
    /// </summary>
    private void UpdatePalette()
    {
        if(currentInputTiles == null) { Debug.LogError("currentInputTiles == null"); return; }

        int offset = maxLife - life;

        foreach (TileColumnObj column in currentInputTiles)
        {
            for (int i = 0; i < column.tileList.Count; i++)
            {
                if (i < offset)
                {
                    if (column.tileList[i].gameObject.activeSelf)
                    {
                        // The tile is captured in a local so the completion callback deactivates
                        // the right one. Its scale returns to one so it can be shown again later.
                        int index = i;
                        Debug.Log("before: " + index);

                        PaletteTileObj paletteTileObj = column.tileList[index];

                        column.tileList[i].transform.DOScale(Vector3.zero, 0.5F).OnComplete(delegate {
                            Debug.Log("after: " + index);
                            paletteTileObj.gameObject.SetActive(false);
                            paletteTileObj.transform.localScale = Vector3.one;
                        });
                            
                    }
                    
                }
                else
                {
                    if (!column.tileList[i].gameObject.activeSelf)
                    {
                        // Reappearing tiles start at zero scale so the tween grows them in.
                        column.tileList[i].transform.localScale = Vector3.zero;
                        column.tileList[i].gameObject.SetActive(true);
                        column.tileList[i].transform.DOScale(Vector3.one, 0.5F);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A null skill means the ring was dismissed without a choice, so only a sound plays.
    /// </summary>
    private void CastSkill(Skill skill)
    {
        if(skill == null)
        {
            AudioController.PlaySFX(AudioController.SFXType.MenuTransition);
            return;
        }

        AudioController.PlaySFX(AudioController.SFXType.Skill);

        Debug.Log("CastSkill " + skill.type);
        switch (skill.type)
        {
            case Skill.Type.Cancel:
                {
                    Dictionary<string, object> eventData = new Dictionary<string, object>();
                    eventData.Add("Level", currentLevel.id);
                    AnalyticController.ReportEvent("USE_CANCEL", eventData);

                    ClearInputTiles();
                    break;
                }

            case Skill.Type.Freeze:
                {
                    Dictionary<string, object> eventData = new Dictionary<string, object>();
                    eventData.Add("Level", currentLevel.id);
                    AnalyticController.ReportEvent("USE_FREEZE", eventData);

                    // Freeze only raises isFreeze for the skill's duration, counting unpaused
                    // frames.
                    StartCoroutine(FreezeRoutine(skill.skillInfo.duration));
                    break;
                }

            case Skill.Type.Fever:
                {
                    Dictionary<string, object> eventData = new Dictionary<string, object>();
                    eventData.Add("Level", currentLevel.id);
                    AnalyticController.ReportEvent("USE_FEVER", eventData);

                    // Fills the bar at once and starts a fever lasting the skill's duration. The
                    // bar itself still drains at the nativeFeverTime rate.
                    currentFeverPercentage = 1;
                    feverBarState = FeverBarState.FeverDrop;
                    StartCoroutine(FeverRoutine(skill.skillInfo.duration));
                    break;
                }
            case Skill.Type.FastRelease:
                {
                    Dictionary<string, object> eventData = new Dictionary<string, object>();
                    eventData.Add("Level", currentLevel.id);
                    AnalyticController.ReportEvent("USE_RAPID", eventData);

                    StartCoroutine(FastReleaseRoutine(skill.skillInfo.duration));
                    break;
                }

            case Skill.Type.Heal:
                {
                    Dictionary<string, object> eventData = new Dictionary<string, object>();
                    eventData.Add("Level", currentLevel.id);
                    AnalyticController.ReportEvent("USE_HEAL", eventData);

                    // Heal never takes life above maxLife. UpdatePalette then shows a hidden row
                    // again.
                    life = Mathf.Min(life + 1, maxLife);

                    UpdatePalette();
                    break;
                }
 
        }
    }
    

    /// <summary>
    /// Reset runs before a level loads. The colour carries over from the menu's GameView.
    /// </summary>
    private void StartGame()
    {
        Reset();
        currentColor = GameView.currentColor;

        if (tutorialController.isTutorial)
        {
            if (GameData.isNeedTutorial)
            {
                AnalyticController.ReportEvent("TUTORIAL_START");
            }
            else
            {
                AnalyticController.ReportEvent("TUTORIAL_SETTING_START");
            }
            
            // The tutorial supplies its own level. DelayStartPuzzleGenerateRoutine then starts
            // both the generator and the tutorial.
            InitLevel(tutorialController.GetTutorialLevel(), false, true);
        }
        else
        {
            inGameView.UpdateInGameCanvas(true, false, 0.33f);

            // Resumes the saved level and score. Both continue flags are cleared so one save can
            // be continued only once.
            if (GameData.canContinue && GameData.continueLevel > 0)
            {
                Debug.Log("Continue " + GameData.continueLevel);
                InitLevel(Level.GetByID(GameData.continueLevel, null), true, true);

                if (currentLevel.canMix)
                {
                    canMixColor = true;
                }

                score = GameData.continueScore;
                inGameView.UpdateScore(score, true);

                GameData.canContinue = false;
                canCountContinue = false;
            }
            else
            {
                // A fresh run from level 0 turns on continue saving, with the save point reset.
                InitLevel(Level.GetByID(0), false, true);

                GameData.canContinue = true;
                GameData.continueLevel = 0;
                canCountContinue = true;
            }
        }
    }

    /// <summary>
    /// Hides the columns, stops and resets the generator, and ends the run's coroutines before
    /// leaving for another state.
    /// </summary>
    private void CleanGameScene()
    {
        foreach(TileColumnObj column in currentInputTiles)
        {
            column.SetActive(false, 0);
        }

        puzzleGenerator.StopGenerate();
        puzzleGenerator.Reset();
        StopRunRoutines();
    }

    /// <summary>
    /// The run's fever, freeze, fast release and level change end with it.
    /// </summary>
    private void StopRunRoutines()
    {
        // StopAllCoroutines stops only coroutines started on this component. Routines started
        // through inGameView.StartCoroutine keep running, but the coroutines here that wait on
        // them stop.
        StopAllCoroutines();
        // The stopped coroutines never reach their own cleanup, so their flags, the fever effect
        // and the music pitch are reset here instead.
        isFever = isFreeze = isFastRelease = isFinishingLevel = false;
        EffectController.instance.StopFeverEffect();
        AudioController.SetBackgroundAudioPitch(1);
    }

    #region Coroutine
    IEnumerator DelayStartPuzzleGenerateRoutine(bool isContinue, bool isNeedLevelUI)
    {
        if (isNeedLevelUI)
        {
            // Waits for the view's level banner. The displayed number is id + 1.
            yield return inGameView.StartCoroutine("NextLevelRoutine", currentLevel.id + 1);
        }

        if (tutorialController.isTutorial)
        {
            // Only the tutorial's own level starts the generator and the tutorial; a step's level
            // comes from the step loop and keeps the row a step dropped.
            if (isNeedLevelUI)
            {
                puzzleGenerator.StartLevel(currentLevel, false, isContinue);
                tutorialController.StartTutorial();
            }
        }
        else
        {
            // Outside the tutorial the generator starts one second after the banner.
            yield return new WaitForSeconds(1);
            puzzleGenerator.StartLevel(currentLevel, true, isContinue);
        }
        yield return null;
    }

    /// <summary>
    /// Counts down only unpaused frames. Because the loop continues while duration is at or above
    /// zero, it runs until the time goes below zero.
    /// </summary>
    IEnumerator FreezeRoutine(float duration)
    {
        isFreeze = true;

        while (duration >= 0)
        {
            yield return 0;
            if (isPause) { continue; }
            duration -= Time.deltaTime;

        }

        isFreeze = false;

        yield return 0;
    }

    /// <summary>
    /// The timer pauses while the game is paused or while the bar is not in FeverDrop, for example
    /// during the Stop state of a level change, so transitions do not use up fever time.
    /// </summary>
    IEnumerator FeverRoutine(float duration)
    {
        AudioController.PlaySFX(AudioController.SFXType.Fever);
        AudioController.SetBackgroundAudioPitch(1.5F);
        
        isFever = true;

        GameData.numFeverTime++;
        EffectController.instance.PlayFeverEffect();
        while (duration >= 0)
        {
            yield return 0;
            if (isPause || feverBarState != FeverBarState.FeverDrop) { continue; }
            duration -= Time.deltaTime;
        }

        isFever = false;
        EffectController.instance.StopFeverEffect();
        AudioController.SetBackgroundAudioPitch(1);
        yield return 0;
    }

    /// <summary>
    /// Enables the automatic match on drag release for unpaused time equal to duration.
    /// </summary>
    IEnumerator FastReleaseRoutine(float duration)
    {
        isFastRelease = true;
        while (duration >= 0)
        {
            yield return 0;
            if (isPause) { continue; }
            duration -= Time.deltaTime;
        }

        isFastRelease = false;

        yield return 0;
    }

    /// <summary>
    /// Level transition: freeze the bar, let the generator finish and clear its blocks, show the
    /// next banner, run the mix tutorial once if needed, set up the next level, save continue data,
    /// then restore the fever bar after 2 seconds.
    /// </summary>
    IEnumerator NextLevelRoutine()
    {
        Debug.Log("NextLevelRoutine");

        // Remembers whether a fever was draining so it can resume after the transition.
        bool isFevering = feverBarState == FeverBarState.FeverDrop;

        if (isFevering)
        {
            feverBarState = FeverBarState.Stop;
        }
        // Set before the first yield so Update's completion check fails on the next frame.
        isFinishingLevel = true;
        yield return 0;
        puzzleGenerator.FinishedLevel();
        // Waits frame by frame until the generator reports no block tiles left.
        while (puzzleGenerator.GetNumBlockTile() > 0)
        {
            yield return 0;
        }
        yield return new WaitForSeconds(1.5F);

        int nextLevelID = currentLevel.id + 1;

        // Shown as nextLevelID + 1, following the same id + 1 numbering as level setup.
        yield return inGameView.StartCoroutine("NextLevelRoutine", nextLevelID + 1);

        Level nextLevel = Level.GetByID(nextLevelID, currentLevel);

        // The mix tutorial plays only on the first mixing level reached in a run, because Reset
        // clears canMixColor.
        if(!canMixColor && nextLevel.canMix)
        {
            yield return inGameView.StartCoroutine("MixTutorialRoutine");
            canMixColor = true;
        }

        // No banner is requested, since it has already been shown above.
        InitLevel(nextLevel, false);

        //save progress
        if (canCountContinue)
        {
            // By now currentLevel is the new level, so the save point is the level just reached,
            // together with the score at that moment.
            GameData.continueLevel = currentLevel.id;
            GameData.continueScore = score;
        }

        isFinishingLevel = false;
        destroyedBlocks = 0;

        yield return new WaitForSeconds(2);

        if (isFevering)
        {
            feverBarState = FeverBarState.FeverDrop;
        }
        else
        {
            // A bar that reached full during the transition, and so went to Stop, starts its fever
            // now.
            if (_currentFeverPercentage >= 1)
            {
                StartCoroutine(FeverRoutine(nativeFeverTime));
                feverBarState = FeverBarState.FeverDrop;
            }
            else
            {
                feverBarState = FeverBarState.Drop;
            }
        }
        
    }
    #endregion

    #region Callback

    private void OnResume()
    {
        isPause = false;
    }

    /// <summary>
    /// Runs after the pause animation. It shows the banner ad and re-enables Escape.
    /// </summary>
    private void OnPaused()
    {
        ADController.ShowBannerAd("bottom");

        inGameView.UpdatePause(true, 1);
        isBacking = false;
    }

    /// <summary>
    /// Restarting disables continuing. From End, the state change to Playing calls StartGame
    /// through OnGameStateChanged. From pause, the state is already Playing, so StartGame is called
    /// directly.
    /// </summary>
    private void OnRestart()
    {
        GameData.canContinue = false;

        inGameView.UpdatePause(false, 0.75F);
        inGameView.UpdateInGameCanvas(false, true, 0.33f);
        puzzleGenerator.StopGenerate();

        skillRing.Init();

        if (GameController.currentState == GameState.End)
        {
            //End game UI
            gameend_skillButton.SetActive(false, false, true);
            gameend_quitButton.SetActive(false, false, true);
            GameView.UpdateBGColor(Vector2.zero,gameend_restartButton.color, true);

            inGameView.UpdateGameEndButton(false);

            GameController.ChangeState(GameState.Playing);
        }
        else
        {
            //Pause UI
            pausedLabel.enabled = false;
            resumeButton.SetActive(false, false, true);
            quitButton.SetActive(false, false, true);
            GameView.UpdateBGColor(Vector2.zero, restartButton.color, true);

            StartGame();
        }

        Debug.Log("OnRestart");
    }

    /// <summary>
    /// Hides the buttons that were not pressed, closes the in-game UI and cleans the scene before
    /// switching to the main menu.
    /// </summary>
    private void OnQuit()
    {
        if (GameController.currentState == GameState.End)
        {
            gameend_skillButton.SetActive(false, false, true);
            gameend_restartButton.SetActive(false, false, true);
            GameView.UpdateBGColor(Vector2.zero, gameend_quitButton.color, true);
        }
        else
        {
            pausedLabel.enabled = false;
            resumeButton.SetActive(false, false, true);
            restartButton.SetActive(false, false, true);

            GameView.UpdateBGColor(Vector2.zero, quitButton.color, true);
        }

        inGameView.UpdatePause(false, 0.75F);
        inGameView.UpdateInGameCanvas(false, true, 0.33f);

        inGameView.UpdateGameEndButton(false);

        CleanGameScene();

        GameController.ChangeState(GameState.MainMenu);
        isBacking = false;
        Debug.Log("OnQuit");
    }

    /// <summary>
    /// Clears the game scene the same way as quitting, then opens the Skill state.
    /// </summary>
    private void OnSkill()
    {
        gameend_quitButton.SetActive(false, false, true);
        gameend_restartButton.SetActive(false, false, true);
        GameView.UpdateBGColor(Vector2.zero, gameend_skillButton.color, true);

        inGameView.UpdatePause(false, 0.75F);
        inGameView.UpdateInGameCanvas(false, true, 0.33f);

        inGameView.UpdateGameEndButton(false);

        CleanGameScene();

        GameController.ChangeState(GameState.Skill);
    }
    #endregion

    /// <summary>
    /// Unsubscribes first so this handler runs once per video. On success, the double reward adds
    /// roundCoin and the triple adds 2 × roundCoin. From 10 coins, that gives totals of 20 or 30.
    /// </summary>
    private void OnVideoADCompleted(bool isSuccess)
    {
        ADController.onVideoADCompleted -= OnVideoADCompleted;

        if (isSuccess)
        {
            AnalyticController.ReportEvent(isGameEndX2 ? "VIDEO_DOUBLE_SUCCESS" : "VIDEO_TRIPLE_SUCCESS");
            int bonusCoin = isGameEndX2 ? roundCoin : roundCoin * 2;
            GameData.currentCoin += bonusCoin;
            roundCoin += bonusCoin;
            inGameView.SetGameEndCoin(roundCoin);
            inGameView.UpdateGameEndAdButton(true);
            gameend_adButton.GetComponent<UGUIActionButton>().SetScaleAnimation(false);
        }
        else
        {
            // After a failed video the button stays only if another video is available.
            gameend_adButton.SetActive(ADController.isHasVideo);
            gameend_adButton.GetComponent<UGUIActionButton>().SetScaleAnimation(ADController.isHasVideo);
        }
    }

    private void OnLeaderboardRankReceived(int rank)
    {
        rankLabel.text = LocalizationController.Translate("Game_Rank") + " #" + rank ;
    }

    /// <summary>
    /// Invoke calls this method and the two below by name, so renaming any of them breaks those
    /// delayed calls.
    /// </summary>
    private void StartScaleSkillButton()
    {
        gameend_skillButton.SetScaleAnimation(true);
    }

    private void ShowInterstitial()
    {
        ADController.ShowInterstitial();
    }

    private void ResetBacking()
    {
        isBacking = false;
    }
}
