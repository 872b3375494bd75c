/*
 * Shows the translation of key in a label and refreshes it whenever the localization changes,
 * subscribing in Awake and unsubscribing when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILocalizedLabel : MonoBehaviour
{
    public UILabel uiLabel;
    public Text label;
    public string key;

    void Awake()
    {
        AddListener();
        // Translates once right away, so the label is correct before any change event arrives.
        OnLocalizationUpdated();
    }

	// Use this for initialization
	void Start () {
		
	}

    private void OnDestroy()
    {
        RemoveListener();
    }

    void AddListener()
    {
        LocalizationController.onLocalizationUpdated += OnLocalizationUpdated;
    }

    void RemoveListener()
    {
        LocalizationController.onLocalizationUpdated -= OnLocalizationUpdated;
    }

    void OnLocalizationUpdated()
    {
        string translation = LocalizationController.Translate(key);
        // A UILabel takes priority so its auto-fit runs; the plain Text is used only when no
        // UILabel is assigned.
        if (uiLabel)
        {
            uiLabel.text = translation;
        }

        else if (label)
        {
            label.text = translation;
        }

    }
}
