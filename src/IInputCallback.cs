/*
 * Declares the input events a receiver must handle: tile touches, the end of a drag, double taps,
 * circle touches and a press hold in three stages, each with its position.
 */
using UnityEngine;

public interface IInputCallback
{
    void OnTileObjTouched(PaletteTileObj tileObj);
    void OnTileDragFinished();
    void OnDoubleTapped();
    void OnColorCircleTouched(Vector2 position);

    void OnPressHeld(Vector2 position);

    void OnPressHolding(Vector2 position);

    void OnPressHoldFinished(Vector2 position);
}
