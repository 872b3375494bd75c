/*
 * Shrinks a Text's font so its content fits the width the RectTransform had at first use, starting
 * each fit from the original font size.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILabel : MonoBehaviour {

    public RectTransform rectTransform;
    public Text label;
    
    float labelWidth;
    int fontSize;

    bool isInited;

    // Use this for initialization
    void Start () {

        // AutoFit can call Start before Unity does; the flag makes sure the original width and
        // font size are recorded only once.
        if (isInited)
        {
            return;
        }

        labelWidth = rectTransform.sizeDelta.x;
        fontSize = label.fontSize;

        isInited = true;
    }

    public string text
    {
        get
        {
            return label.text;
        }
        set
        {
            SetText(value);
        }
    }

    public bool active
    {
        set
        {
            label.enabled = value;
        }
    }

    public void SetText(string text)
    {
        label.text = text;
        AutoFit();
    }

    [ContextMenu("Auto Fit")]
    public void AutoFit()
    {
        if (!isInited)
        {
            Start();
        }

        // Going back to the original size first lets a shorter text grow back instead of staying
        // shrunk.
        label.fontSize = fontSize;

        if (label.preferredWidth <= labelWidth)
        {
            return;
        }

        // Scales the size by the width ratio and truncates; for example size 40, width 200 and
        // preferred width 250 give 32.
        int newFontSize = (int)(fontSize * labelWidth / label.preferredWidth);
        label.fontSize = newFontSize;
    }
}
