/*
 * Gives a button press feedback and an optional breathing pulse. A press snaps the container down
 * to onDownScale, and a release springs it back and only then re-enables the pulse. While the
 * pulse is on, a coroutine moves the scale between 0.8 and 1 every 0.8 s.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UGUIActionButton : MonoBehaviour
{
    public Transform container;
    public bool isScaleAnimating = false;
    public Vector3 onDownScale = new Vector3(0.8f, 0.8f, 1.0f);

    // Use this for initialization
    void Start()
    {

    }

    public void OnUp()
    {
        // isScaleAnimating is set only when the spring-back finishes, so the pulse stays paused
        // until the button is back at full size.
        container.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            isScaleAnimating = true;
        });
    }

    public void OnDown()
    {
        // Kills the container's running scale tweens, including a pending spring-back, so that
        // spring-back's completion never turns the pulse back on.
        container.DOKill();
        isScaleAnimating = false;
        container.DOScale(onDownScale, 0.0f).SetEase(Ease.OutBack);
    }

    public void OnClick()
    {
        AudioController.PlaySFX(AudioController.SFXType.Action);
    }

    public void SetScaleAnimation(bool isAnimate)
    {
        isScaleAnimating = isAnimate;
        if (isScaleAnimating)
        {
            // Stopping by name first keeps a single pulse loop; stopping by string works because
            // the coroutine was started by string.
            StopCoroutine("ScaleAnimationRoutine");
            StartCoroutine("ScaleAnimationRoutine");
        }
        else
        {
            StopCoroutine("ScaleAnimationRoutine");
            // Puts the scale back to one when the pulse is turned off.
            container.localScale = Vector3.one;
        }
    }

    IEnumerator ScaleAnimationRoutine()
    {
        // Waits while the pulse is paused, for example from OnDown until OnUp's spring-back
        // completes.
        while (!isScaleAnimating)
        {
            yield return null;
        }

        while (true)
        {
            container.DOScale(new Vector3(0.8f, 0.8f, 1.0f), 0.8f).SetEase(Ease.Linear);
            yield return new WaitForSeconds(0.8f);
            // The flag is checked again after each half-cycle, so a pause takes effect at the next
            // half-cycle boundary and not in the middle of a tween.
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
}
