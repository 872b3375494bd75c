/*
 * Presents the in-game HUD and end-of-game board: a score counter, a fever bar, coin popups, pause
 * and end-game groups, and two timed banner coroutines. Callers pass targets and show/hide flags,
 * and the view either tweens with DOTween or sets values at once when told to snap. The displayed
 * score climbs toward its target each frame. UpdateGameEnd reads the target, so it reports the
 * last value passed to UpdateScore even while the counter is still rising. The coroutines disable
 * the pause button for their whole run and have to be started with StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class InGameView : MonoBehaviour {
	public Animation inGameCanvasGroupAnimation;
	public Animation inGameBGCanvasGroupAnimation;

	public CanvasGroup inGameCanvasGroup;
	public CanvasGroup inGameBGCanvasGroup;

	public CanvasGroup coinCanvasGroup;

	public Text scoreText;
	public Text coinText;

	public Image feverBar_fill;
	public RectTransform feverBar_circle;

	public Button pauseButton;
	public UICanvasGroup pauseGroup;

	public UICanvasGroup gameEndButtonGroup;
	public RectTransform gameEndBoard;

	public GameObject facebookButton;
	public GameObject twitterButton;

	public GameObject gameEndDoubleCoinTick;

	public GameObject gameEndDoubleCoinCover;

	public Text gameEndScoreText;
	public Text gameEndCoinText;
	public Text gameEndTopScoreText;
	public Image gameEndDoubleCoin;
	public Button gameEdnDoubleCoinButton;

    public CanvasGroup mixTutorialGroup;
    public Graphic[] mixTutorialGraphics;
    public CanvasGroup nextLevelGroup;
    public Graphic[] nextLevelGraphics;
    public Text nextLevelLabel;

    public TutorialController tutorialController;

	private float _currentShowingScore = 0;
	/// <summary>
	/// Every assignment rewrites the score label, rounded to a whole number by the "0" format; for
	/// example, 12.6 shows as 13.
	/// </summary>
	private float currentShowingScore {
		get {
			return _currentShowingScore;
		}
		set {
			_currentShowingScore = value;
			scoreText.text = _currentShowingScore.ToString("0");
		}
	}
	/// <summary>
	/// Target that the displayed score counts up toward in Update.
	/// </summary>
	private float nextShowingScore = 0;

	private Vector2 feverCircleStartPos;
	private float feverBarLength;

	void Start() {
		// The circle starts half its width in and can travel the screen width less its own width.
		// With a 100-wide circle on a 1080 screen, its x runs from 50 at 0% to 1030 at 100%.
		feverBarLength = Helper.screenWidth - feverBar_circle.sizeDelta.x;
		feverCircleStartPos = new Vector2(feverBar_circle.sizeDelta.x / 2f, 0);
		UpdateFeverBar(0);
	}

	void Update() {
		// Counts up at 10 points per second and clamps at the target. It only ever rises, so a
		// lower target leaves the shown score where it is until Reset or a snapped UpdateScore.
		if(_currentShowingScore < nextShowingScore) {
			currentShowingScore += 10 * Time.deltaTime;
			if(_currentShowingScore >= nextShowingScore) {
				currentShowingScore = nextShowingScore;
			}
		}
	}

	public void Reset() {
		currentShowingScore = 0;
		nextShowingScore = 0;
	}

	public void UpdateScore(int score, bool isSnap = false) {
		if(isSnap) {
			// Snapping sets both values, so Update has nothing left to count.
			currentShowingScore = nextShowingScore = score;
		}else {
			nextShowingScore = score;
		}
	}

	/// <summary>
	/// Fade-ins always take 1 second and fade-outs take fadeOutTime, while snapped calls set alpha
	/// directly. Interactable and raycast blocking follow isShow at once, so a hidden HUD stops
	/// taking input before its fade ends.
	/// </summary>
	public void UpdateInGameCanvas(bool isShow, bool isSnapped = false, float fadeOutTime = 0.33f) {
		if(isShow) {
			if(!isSnapped) {
				inGameCanvasGroup.DOFade(1, 1).SetEase(Ease.Linear);
				inGameBGCanvasGroup.DOFade(1, 1).SetEase(Ease.Linear);
			}else {
				inGameCanvasGroup.alpha = inGameBGCanvasGroup.alpha = 1;
			}
		}else {
            Debug.Log("Fade");
			if(!isSnapped) {
				inGameCanvasGroup.DOFade(0, fadeOutTime).SetEase(Ease.Linear);
				inGameBGCanvasGroup.DOFade(0, fadeOutTime).SetEase(Ease.Linear);
			}else {
				inGameCanvasGroup.alpha = inGameBGCanvasGroup.alpha = 0;
			}
		}
		inGameCanvasGroup.interactable = isShow;
		inGameCanvasGroup.blocksRaycasts = isShow;
		inGameBGCanvasGroup.interactable = isShow;
		inGameBGCanvasGroup.blocksRaycasts = isShow;
	}

	public void UpdateFeverBar(float percentage) {
		// Only the upper end is clamped; a negative value passes through and places the circle
		// left of its start.
		percentage = percentage > 1 ? 1 : percentage;
		feverBar_fill.fillAmount = percentage;
		feverBar_circle.anchoredPosition = new Vector2(feverCircleStartPos.x + (feverBarLength * percentage), 0);
	}

	public void UpdatePause(bool isShow, float time = 1) {
		pauseGroup.SetActive(isShow, time, Ease.OutExpo);
	}

	public void UpdateGameEndButton(bool isShow) {
		facebookButton.SetActive(isShow);
		twitterButton.SetActive(isShow);
        gameEndButtonGroup.SetActive(isShow, 1f, Ease.OutExpo);
	}

	public void UpdateGameEnd(bool isShow, float time = 1) {
		if(isShow) {
			// Uses the target score, not the animated one, so the board shows the final value even
			// mid-count.
			gameEndScoreText.text = nextShowingScore.ToString();
			gameEndTopScoreText.text = GameData.topScore.ToString();

			// Showing the end board also fades the HUD out with the default 0.33-second fade;
			// hiding the board leaves the HUD as it is.
			UpdateInGameCanvas(false);
			gameEndDoubleCoin.color = Helper.GetColorValue(TileInfo.GetRandomSecondaryColor());
		}
		#pragma warning disable
		// Slides to (0, 56) when shown and to (0, 900) when hidden, over the given time.
		gameEndBoard.DOAnchorPos(isShow ? new Vector2(0, 56) : new Vector2(0, 900), time);
	}

	Sequence coinCanvasSequence;
	public void ShowCoin(int numCoin) {
		coinText.text = numCoin.ToString();
		// Fade in for 0.5 s, hold for 1 s, fade out for 0.5 s, so each popup lasts 2 seconds. Each
		// call builds a new sequence into the field.
		coinCanvasSequence = DOTween.Sequence();
		coinCanvasSequence
            .Append(coinCanvasGroup.DOFade(1, 0.5f).SetEase(Ease.Linear))
			.AppendInterval(1)
            .Append(coinCanvasGroup.DOFade(0, 0.5f).SetEase(Ease.Linear));
	}

	public void SetGameEndCoin(int numCoin) {
		gameEndCoinText.text = numCoin.ToString();
	}

	public void UpdateGameEndAdButton(bool isUsed) {
		gameEndDoubleCoinTick.SetActive(isUsed);
		gameEndDoubleCoinCover.SetActive(isUsed);
		// Once the double-coin offer is used, the tick and cover appear and the button stops
		// responding.
		gameEdnDoubleCoinButton.interactable = !isUsed;
	}

    /// <summary>
    /// Timeline: the group shows at once, waits 1 s, then each graphic starts a 1 s fade-in one
    /// second apart. After a 1.5 s hold and a 1 s group fade-out, the graphics are reset and the
    /// group is deactivated a frame later. With three graphics that is about 1 + 3 + 1.5 + 1 = 6.5
    /// s.
    /// </summary>
    public IEnumerator MixTutorialRoutine() {
        pauseButton.interactable = false;

        // The group's alpha is restored to 1 here because the previous run left it faded to 0.
        mixTutorialGroup.alpha = 1;
        mixTutorialGroup.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);

        foreach(Graphic graphic in mixTutorialGraphics) {
            graphic.DOFade(1, 1).SetEase(Ease.Linear);
            yield return new WaitForSeconds(1);
        }

        yield return new WaitForSeconds(1.5f);

        mixTutorialGroup.DOFade(0, 1);
        yield return new WaitForSeconds(1);

        // Each graphic is reset to transparent instantly so the next run fades it in from zero
        // again.
        foreach(Graphic graphic in mixTutorialGraphics) {
            graphic.DOFade(0, 0).SetEase(Ease.Linear);
        }

        yield return 0;

        mixTutorialGroup.gameObject.SetActive(false);
        pauseButton.interactable = true;
    }

    /// <summary>
    /// Same timeline as MixTutorialRoutine, with the level number in the label. Outside the
    /// tutorial it also fades the background out at the start and back in at the end.
    /// </summary>
    public IEnumerator NextLevelRoutine(int levelID) {
        pauseButton.interactable = false;
        
        if(!tutorialController.isTutorial) {
            inGameBGCanvasGroup.DOFade(0, 1).SetEase(Ease.Linear);
        }
        nextLevelGroup.alpha = 1;
        nextLevelLabel.text = levelID.ToString();
        nextLevelGroup.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);

        foreach(Graphic graphic in nextLevelGraphics) {
            graphic.DOFade(1, 1).SetEase(Ease.Linear);
            yield return new WaitForSeconds(1);
        }

        yield return new WaitForSeconds(1.5f);

        nextLevelGroup.DOFade(0, 1);
        yield return new WaitForSeconds(1);

        foreach(Graphic graphic in nextLevelGraphics) {
            graphic.DOFade(0, 0).SetEase(Ease.Linear);
        }

        yield return 0;

        nextLevelGroup.gameObject.SetActive(false);
        if(!tutorialController.isTutorial) {
            inGameBGCanvasGroup.DOFade(1, 1).SetEase(Ease.Linear);
        }
        pauseButton.interactable = true;
    }
}
