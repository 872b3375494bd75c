using UnityEngine;
using DG.Tweening;

public class UICanvasGroup : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public UGUIMenuButton[] menuButtons;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Shows every listed button again. It uses the default clickable setting, so their input is
    /// re-enabled too.
    /// </summary>
    public void ResetButton()
    {
        foreach (UGUIMenuButton menuButton in menuButtons)
        {
            menuButton.SetActive(true);
        }
    }

    /// <summary>
    /// Fades the group in or out over time. Input comes on when the fade-in ends, but goes off at
    /// once when hiding, so a group on its way out takes no more touches.
    /// </summary>
    public void SetActive(bool isSet, float time = 0.5f, Ease ease = Ease.OutQuad)
    {
        canvasGroup.DOKill();
        if (isSet)
        {
            ResetButton();
            canvasGroup.DOFade(1.0f, time).SetEase(ease).OnComplete(OnActive);
        }
        else
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
            canvasGroup.DOFade(0.0f, time).SetEase(ease).OnComplete(OnInActive);
        }
    }

    void OnActive()
    {
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    void OnInActive()
    {

    }
}
