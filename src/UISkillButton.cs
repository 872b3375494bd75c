/*
 * A skill button that sends presses with its skill type to the in-game controller; Init sets it up
 * with an icon and a background colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISkillButton : MonoBehaviour
{
    public Image background;
    public Image icon;

    public Skill.Type skillType;

	// Use this for initialization
	void Start ()
    {
		
	}

    public void OnPressed()
    {
        InGameController.instance.OnSkillButtonPressed(skillType);
    }

    public void Init(Skill.Type skillType, Color color)
    {
        this.skillType = skillType;
        icon.sprite = Skill.GetButtonIconSprite(skillType);
        // Resizes the icon to the sprite's own pixel size.
        icon.SetNativeSize();
        background.color = color;
    }
}
