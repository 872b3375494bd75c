/*
 * Keyboard test of DOTween fades on the assigned canvas group: A fades out and S fades in, each
 * over two seconds.
 */
using UnityEngine;

using DG.Tweening;

public class TestDoTween:MonoBehaviour {
    public CanvasGroup canvasGroup;

    void Start()
    {
    }

    void Update()
    {
        // A wins if both keys go down in the same frame.
        if (Input.GetKeyDown(KeyCode.A))
        {
            Debug.Log("Fade out");
            canvasGroup.DOFade(0, 2);
        }
        else if (Input.GetKeyDown(KeyCode.S))
        {
            Debug.Log("Fade in");
            canvasGroup.DOFade(1, 2);
        }
    }
}
