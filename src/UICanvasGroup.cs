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

    void OnActive()
    {
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    void OnInActive()
    {

    }
}
