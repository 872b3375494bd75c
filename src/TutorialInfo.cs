using UnityEngine;

/// <summary>
/// Settings for one tutorial step: which controls are allowed and what message and animation go
/// with it.
/// </summary>
public class TutorialInfo
{
    public bool canChangeColor; //player can change color
    public bool canInputPalette;
    public bool canLaunch;
    public bool canSkill;
    public TileInfo.Color customTileColor; //random if None
    public string message;
    public string animationName; //play anim after done tutorial step
    public int requiredFingers; //fingers touching before the step goes on
    public string[] colorSequence = new string[0]; //hex colours, e.g. "FF0000"

    public TutorialInfo() {

    }

    public TutorialInfo(bool canChangeColor, bool canInputPalette, bool canLaunch, bool canSkill, TileInfo.Color customTileColor, string message, string animationName) {
        this.canChangeColor = canChangeColor;
        this.canInputPalette = canInputPalette;
        this.canLaunch = canLaunch;
        this.customTileColor = customTileColor;
        this.canSkill = canSkill;
        this.message = message;
        this.animationName = animationName;
    }

    /// <summary>
    /// A step drops a row only when it gives a fixed tile colour.
    /// </summary>
    public bool isDropTile {
        get { return customTileColor != TileInfo.Color.None; }
    }
}
