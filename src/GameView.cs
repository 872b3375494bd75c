/*
 * Holds the coloured background circles, indexed by TileInfo.Color, and records which colour is
 * current, previous and pending. UpdateBGColor puts the new colour's circle on top, starts its
 * tween from the given position and then moves current into previous.
 */
using UnityEngine;
using DG.Tweening;

public class GameView : MonoBehaviour {

    public static GameView instance;
    public BGCircleObj[] bgColorCircles;

    public static TileInfo.Color currentColor { get { return (TileInfo.Color)instance.currentColorCircleIndex; } }
    public static TileInfo.Color prevColor { get { return (TileInfo.Color)instance.prevColorCircleIndex; } }
    public static TileInfo.Color pendingColor { get { return (TileInfo.Color)instance.pendingColorCircleIndex; } set { instance.pendingColorCircleIndex = (int)value; } }

    int prevColorCircleIndex;
    int pendingColorCircleIndex;
    /// <summary>
    /// Starts at index 2, so the circle at that index counts as the initial background.
    /// </summary>
    int currentColorCircleIndex = 2;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
    }

    public static void UpdateBGColor(Vector2 position, TileInfo.Color color, bool isSnapped = false)
    {
        instance._UpdateBGColor(position, color, isSnapped);
    }

    void _UpdateBGColor(Vector2 position, TileInfo.Color color, bool isSnapped = false)
    {
        Debug.Log("UpdateBGColor " + color);

        int colorIndex = (int)color;

        // Example: with current 2 and new colour 0, circle 0 gets order 3, circle 2 gets order 2
        // and the rest get 1, so the new circle draws over the old one; afterwards previous is 2
        // and current and pending are 0.
        for(int i=0; i<bgColorCircles.Length; i++)
        {
            if(i == colorIndex)
            {
                bgColorCircles[i].spriteRenderer.sortingOrder = 3;
            }
            else if(i == currentColorCircleIndex)
            {
                bgColorCircles[i].spriteRenderer.sortingOrder = 2;
            }
            else
            {
                bgColorCircles[i].spriteRenderer.sortingOrder = 1;
            }
        }

        bgColorCircles[colorIndex].StartColorTween(position, isSnapped);

        prevColorCircleIndex = currentColorCircleIndex;
        currentColorCircleIndex = pendingColorCircleIndex = colorIndex;
    }
}
