/*
 * A menu button that pulses, gives press feedback and plays a full-screen colour wipe as a
 * transition. OnPressed waits for the press-down tween, springs the container back, then grows the
 * background to backgroundWipeScale while fading the icon, runs the stored callback and hides the
 * button. OnReversePressed plays the wipe backwards: the background starts full-screen and shrinks
 * back, the icon fades in, and the callback and input come back at the end. Each callback sits in
 * a field from the call until its tween chain completes, and input stays off for the whole
 * transition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// None comes first, so it is 0 and is the default for a button whose type is never set.
/// </summary>
public enum MenuButtonType
{
    None,
    Play
}

public partial class UGUIMenuButton : MonoBehaviour
{
    public enum Size
    {
        Play, Pause,
        S, M, L,
    }

    public CanvasGroup canvasGroup;

    public MenuButtonType type;
    public Transform container;
    public Image background;
    public Image icon;
    public Image outBackground;
    public EventTrigger eventTrigger;

    public Size size;
    public float backgroundTweenTime = 1.5f;

    /// <summary>
    /// Gates the pulse loop, which waits whenever this is false; OnUp sets it to true only after
    /// its spring-back ends.
    /// </summary>
    public bool isScaleAnimating = false;
    /// <summary>
    /// True from OnDown until that method's zero-length tween completes; WaitDownFinishRoutine
    /// waits on it before the wipe begins.
    /// </summary>
    bool isDowning = false;

    public TileInfo.Color _color;
    /// <summary>
    /// Setting the colour also repaints the background through Helper.GetColorValue; writing _color
    /// directly skips that repaint.
    /// </summary>
    public TileInfo.Color color
    {
        get
        {
            return _color;
        }
        set
        {
            _color = value;
            background.color = Helper.GetColorValue(_color);
        }
    }

    public Vector3 onDownScale = new Vector3(0.8f, 0.8f, 1.0f);

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetScaleAnimation(bool isAnimate)
    {
        isScaleAnimating = isAnimate;
        if (isScaleAnimating)
        {
            StopCoroutine("ScaleAnimationRoutine");
            StartCoroutine("ScaleAnimationRoutine");
        }
        else
        {
            // Turning the pulse off here leaves the container at whatever scale it had reached.
            StopCoroutine("ScaleAnimationRoutine");
        }
    }

    IEnumerator ScaleAnimationRoutine()
    {
        while (!isScaleAnimating)
        {
            yield return null;
        }

        // Each half-cycle lasts 0.8 s, and the pause flag is checked only between half-cycles.
        while (true)
        {
            container.DOScale(new Vector3(0.8f, 0.8f, 1.0f), 0.8f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(0.8f);
            while (!isScaleAnimating)
            {
                yield return null;
            }
            container.DOScale(Vector3.one, 0.8f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(0.8f);
            while (!isScaleAnimating)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Undoes what the wipe leaves behind, a spread background and a faded icon, so the button can
    /// be shown again.
    /// </summary>
    public void Reset()
    {
        background.transform.localScale = Vector3.one;
        // A zero-duration fade sets the icon's alpha to 1 without animating it.
        icon.DOFade(1.0f, 0.0f);
    }

    /// <summary>
    /// Showing makes the group opaque at once. Hiding either plays the attached Animation and calls
    /// Reset 0.333 s later, or hides and resets at once. With isSetClickable false the input state
    /// is left alone, which OnReversePressed relies on.
    /// </summary>
    public void SetActive(bool isSet, bool needDelay = true, bool isSetClickable = true)
    {
        if (isSet)
        {
            canvasGroup.alpha = 1.0f;
        }
        else
        {
            if (needDelay)
            {
                GetComponent<Animation>().Play();
                // Invoke by name reaches Reset; OnReversePressed cancels this pending call so it
                // cannot reset the icon in the middle of a reverse.
                Invoke("Reset", 0.333f);
            } else
            {
                canvasGroup.alpha = 0.0f;
                Reset();
            }

            
        }

        if (isSetClickable)
        {
            // Input follows visibility: a shown button takes touches and a hidden one does not.
            eventTrigger.enabled = isSet;
            canvasGroup.interactable = isSet;
            canvasGroup.blocksRaycasts = isSet;
        }
    }

    public void ToHigherLayer()
    {
        // Becoming the last sibling draws the button above its siblings, so the wipe covers them.
        transform.SetAsLastSibling();
    }

    public void OnUp()
    {
        // The pulse is re-enabled only once the spring-back completes; OnDown's DOKill removes
        // this tween and its completion.
        container.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            isScaleAnimating = true;
        });
    }

    public void OnDown()
    {
        container.DOKill();
        isScaleAnimating = false;

        isDowning = true;
        // OnFinishedDown clears isDowning once this zero-length tween completes.
        container.DOScale(onDownScale, 0.0f).SetEase(Ease.OutBack).OnComplete(OnFinishedDown);
    }

    public void OnClick()
    {
        AudioController.PlaySFX(AudioController.SFXType.MenuTransition);
    }

    public void ToScale(Vector3 scale, bool isSnap = false)
    {
        // Scales the whole button rather than the container, so it does not compete with the press
        // or pulse tweens on the container.
        transform.DOScale(scale, isSnap ? 0.0f : 0.5f);
    }

    void OnFinishedDown()
    {
        isDowning = false;
    }

    public void OnPressed(Action onPressedFinished)
    {
        // Stops the pulse loop before the press sequence starts.
        SetScaleAnimation(false);

        this.onPressedFinished = onPressedFinished;
        // Touches stop at once; blocksRaycasts stays on until OnTweenFinished hides the button.
        canvasGroup.interactable = false;
        eventTrigger.enabled = false;
        StartCoroutine("WaitDownFinishRoutine");

    }

    /// <summary>
    /// The opposite of the press: the button shows again with its background spread over the
    /// screen, the background shrinks back, then OnReverseBGFinished fades the icon in. Input stays
    /// off until OnReverseTweenFinished, which invokes the stored callback.
    /// </summary>
    public void OnReversePressed(Action onReversePressedFinished)
    {
        SetScaleAnimation(false);

        this.onReversePressedFinished = onReversePressedFinished;
        // Cancels a pending delayed Reset from an earlier hide so it cannot restore the icon
        // during this reverse.
        CancelInvoke("Reset");
        // Shows the button without changing input, which the next lines turn off until
        // OnReverseTweenFinished.
        SetActive(true, false, false);
        eventTrigger.enabled = false;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;

        // Kills any fade or scale still running from an earlier transition, so the reverse starts
        // from a known state.
        icon.DOKill();
        icon.DOFade(0.0f, 0.0f);
        background.transform.DOKill();
        // Starting at full-screen scale makes the shrink look like the press wipe played
        // backwards.
        background.transform.localScale = backgroundWipeScale;
        background.transform.DOScale(Vector3.one, backgroundTweenTime).OnComplete(OnReverseBGFinished);
    }

    /// <summary>
    /// Each callback is held from its call until the end of its tween chain; a new call overwrites
    /// one that is still pending.
    /// </summary>
    Action onPressedFinished;
    Action onReversePressedFinished;

    // Scale at which the background covers the whole screen as a wipe of the button colour.
    Vector3 backgroundWipeScale = new Vector3(20.0f, 20.0f, 1.0f);

    /// <summary>
    /// Polls every frame until OnDown's tween has finished, then springs the container back over
    /// 0.1 s before the wipe.
    /// </summary>
    IEnumerator WaitDownFinishRoutine()
    {
        while (isDowning) yield return null;

        container.DOScale(Vector3.one, 0.1f).SetEase(Ease.OutBack).OnComplete(TweenSecondStage);
    }

    /// <summary>
    /// The background spreads over the screen while the icon fades out; then TweenThirdStage runs
    /// the callback (the next screen takes the button colour) and OnTweenFinished hides the button.
    /// </summary>
    void TweenSecondStage()
    {
        // The icon fades over half the wipe time, so with the default 1.5 s it is gone after 0.75
        // s, before the background has fully spread.
        icon.DOFade(0.0f, backgroundTweenTime / 2.0f);
        background.transform.DOScale(backgroundWipeScale, backgroundTweenTime).OnComplete(() =>
        {
            // The callback runs before the button hides, while the background still covers the
            // screen.
            TweenThirdStage();
            OnTweenFinished();
        });
    }

    void TweenThirdStage()
    {
        if (onPressedFinished != null)
        {
            onPressedFinished();
        }
    }

    void OnTweenFinished()
    {
        // Hiding with a delay plays the hide animation and resets the background scale and icon
        // alpha 0.333 s later, ready for reuse.
        SetActive(false, true);
    }

    void OnReverseBGFinished()
    {
        // The icon and background fade in together over half the tween time; only the icon's
        // completion restores input.
        icon.DOFade(1.0f, backgroundTweenTime / 2.0f).OnComplete(OnReverseTweenFinished);
        background.DOFade(1.0f, backgroundTweenTime / 2.0f);
        Debug.Log("OnReverseBGFinished");
    }

    void OnReverseTweenFinished()
    {
        if (onReversePressedFinished != null)
        {
            onReversePressedFinished();
        }

        // Input comes back after the callback, so the callback runs while the button still ignores
        // touches.
        eventTrigger.enabled = true;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    /// <summary>
    /// Fades the icon's alpha toward 1 over fadeTime seconds; alpha is set before i advances, so
    /// the first frame draws 0. With fadeTime 0 the step is infinite, so one frame at alpha 0 is
    /// drawn and the loop ends.
    /// </summary>
    IEnumerator FadeIn(float fadeTime)
    {
        Color color = icon.color;
        for (float i = 0.0f; i < 1.0f;)
        {
            color.a = Mathf.Lerp(0.0f, 1.0f, i);
            icon.color = color;
            i += Time.deltaTime / fadeTime;
            Debug.Log(i);

            yield return null;
        }

        yield return null;

    }
}
