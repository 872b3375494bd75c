/*
 * Keeps a text label showing the current coin count: it subscribes to GameData's coin-change event
 * in Awake, writes the current value in Start, and unsubscribes when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICoinLabel : MonoBehaviour
{
    public Text coinLabel;

    void Awake()
    {
        AddListener();
    }

    // Use this for initialization
    void Start ()
    {
        UpdateLabel(GameData.currentCoin);
	}

    private void OnDestroy()
    {
        RemoveListener();
    }

    void AddListener()
    {
        GameData.onCurrentCoinUpdated += UpdateLabel;
    }

    void RemoveListener()
    {
        GameData.onCurrentCoinUpdated -= UpdateLabel;
    }

    void UpdateLabel(int value)
    {
        coinLabel.text = value.ToString();
    }
}
