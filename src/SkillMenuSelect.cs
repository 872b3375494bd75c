/*
 * A skill entry in the menu that shows a price when the skill is not owned, fades a highlight in
 * or out when it is selected, and swaps between its buy group and its equip group by ownership.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SkillMenuSelect : MonoBehaviour
{
    public Skill.Type skillType;
    public int skillIndex;

    public Image selectedBG;

    public GameObject buyGroup;
    public GameObject equipGroup;
    public Text priceLabel;

    void Start()
    {
        if (!GameData.isOwnedSkill(skillType))
        {
            // Only unowned skills get price text; for an owned skill the label keeps the text it
            // already has.
            priceLabel.text = GameConfig.instance.skillPriceDict[skillType].ToString();
        }
    }

    void Update()
    {
        
    }

    public void Select(bool isSelect)
    {
        if (isSelect)
        {
            // Fades to full or zero alpha over 0.4 s with a linear ease, starting from the alpha
            // the image has now.
            selectedBG.DOFade(1.0f, 0.4f).SetEase(Ease.Linear);
        }
        else
        {
            selectedBG.DOFade(0.0f, 0.4f).SetEase(Ease.Linear);
        }
    }

    public void SetStatus(bool isBought)
    {
        // After this call exactly one of the two groups is active.
        buyGroup.SetActive(!isBought);
        equipGroup.SetActive(isBought);
    }
}
