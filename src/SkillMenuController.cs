/*
 * Skill screen where skills are bought with coins and equipped into a row of preview slots.
 * Choosing an entry in skillSelects highlights it and refreshes the purchase, equip and unequip
 * buttons and the description. Equipping fills the first empty slot and writes the same index into
 * GameData's selected skills; unequipping clears the slot that holds the skill. UpdatePreview then
 * redraws every slot with the angle set for the current number of equipped skills. Going back
 * plays the same shrinking background as settings before returning to MainMenu.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry per equipped count, with entry n-1 used for n skills. Each array is indexed by slot:
/// angles for filled slots, revertAngles for empty ones, and anchorAngles for both.
/// </summary>
[System.Serializable]
public class SkillMenuPreviewInfo
{
    public float[] angles;
    public float[] revertAngles;
    public float[] anchorAngles;
}

public class SkillMenuController : MenuController
{
    public UICanvasGroup skillMenuGroup;
    public Image backBackground;
    public GameObject purchaseButton;
    public GameObject equipButton;
    public GameObject unequipButton;

    public Transform disabledIconParent;
    public RectTransform[] previewIcons;
    public SkillMenuSelect[] skillSelects;
    public Text descriptionLabel;

    public Image purchaseButtonGraphic;

    public SkillMenuPreviewInfo[] skillPreViewInfos = new SkillMenuPreviewInfo[Helper.NUM_SKILL];
    public List<SkillMenuPreview> skillPreviews = new List<SkillMenuPreview>();

    /// <summary>
    /// Null until the first selection; UpdateEquipButton does nothing until one is made.
    /// </summary>
    SkillMenuSelect previousSkillSelect;
    SkillMenuSelect currentSkillSelect;
    int previousNumSkillSelected;

    void Start()
    {
        base.Start();
        InitPreview();
        UpdatePreview();
        UpdateSkillStatus();

        IAPController.onIAPPurchased += OnIAPPurchased;
    }

    void OnDestroy()
    {
        base.OnDestroy();
        IAPController.onIAPPurchased -= OnIAPPurchased;
    }

    protected override void OnGameStateChanged(GameState lastState, GameState nextState)
    {
        if (nextState == GameState.Skill)
        {
            Debug.Log("Skill");
            skillMenuGroup.SetActive(true);
            // Each visit starts with the first skill selected.
            OnSkillSelected(skillSelects[0]);

            if (lastState == GameState.End)
            {
                // The state is overwritten directly rather than through ChangeState, so no change
                // event is raised for EndSkill; the back handler accepts both Skill and EndSkill.
                GameController.currentState = GameState.EndSkill;
            }
        }
    }

    public override void OnBackButtonPressed()
    {
        if ((GameController.currentState != GameState.Skill && GameController.currentState != GameState.EndSkill) || isBacking) return;
        OnBack();
    }

    void OnIAPPurchased()
    {
        UpdateEquipButton();
    }

    public void OnBack()
    {
        isBacking = true;
        backBackground.rectTransform.localScale = new Vector3(10, 10, 1);
        backBackground.color = Helper.GetColorValue(GameView.prevColor);
        backBackground.enabled = true;
        backBackground.transform.DOScale(Vector3.one, 1.5f).OnComplete(OnBackBackgroundFinished);
    }

    public void OnStoreButtonPressed()
    {
        AnalyticController.ReportEvent("SKILL_STORE");
        GameController.ChangeState(GameState.IAP);
    }

    public void OnSkillSelected(SkillMenuSelect skillSelect)
    {
        if (currentSkillSelect)
        {
            currentSkillSelect.Select(false);
        }

        currentSkillSelect = skillSelect;
        currentSkillSelect.Select(true);
        UpdateEquipButton();
        UpdateDescription();
    }

    public void OnPurchaseButtonPressed()
    {
        AnalyticController.ReportEvent("BUY_" + currentSkillSelect.skillType);
        // Not enough coins sends the player to the IAP store. A purchase subtracts the price,
        // records ownership, marks the entry owned, refreshes the buttons and checks achievements.
        if (GameData.currentCoin >= GameConfig.instance.skillPriceDict[currentSkillSelect.skillType])
        {
            AnalyticController.ReportEvent("BUY_" + currentSkillSelect.skillType + "_SUCCESS");
            GameData.currentCoin -= GameConfig.instance.skillPriceDict[currentSkillSelect.skillType];
            GameData.OwnSkill(currentSkillSelect.skillType);
            currentSkillSelect.SetStatus(true);
            UpdateEquipButton();
            AchievementController.instance.UpdateAchievementStatus();
        }
        else
        {
            GameController.ChangeState(GameState.IAP);
        }
    }

    public void OnEquipButtonPressed()
    {
        // Slots are scanned in order, and the counter keeps GameData's selection at the same
        // position as the slot. The test reads skillType while the write goes to pendingSkillType.
        // If no slot is empty, nothing is written.
        int pendingSkillIndex = 0;
        foreach (SkillMenuPreview skillPreview in skillPreviews)
        {
            if (skillPreview.skillType == Skill.Type.None)
            {
                skillPreview.pendingSkillType = currentSkillSelect.skillType;
                GameData.SetSelectedSkills(pendingSkillIndex, currentSkillSelect.skillType);
                break;
            }
            pendingSkillIndex++;
        }
        UpdatePreview();
        UpdateEquipButton();
    }

    public void OnUnequipButtonPressed()
    {
        int pendingSkillIndex = 0;
        foreach (SkillMenuPreview skillPreview in skillPreviews)
        {
            if (skillPreview.skillType == currentSkillSelect.skillType)
            {
                skillPreview.pendingSkillType = Skill.Type.None;
                GameData.SetSelectedSkills(pendingSkillIndex, Skill.Type.None);
                break;
            }
            pendingSkillIndex++;
        }
        UpdatePreview();
        UpdateEquipButton();
    }

    public RectTransform GetSkillIcon(Skill.Type skillType)
    {
        // Indexed by the enum's integer value, so previewIcons must follow the order of
        // Skill.Type.
        return previewIcons[(int)skillType];
    }

    public void CollectSkillIcon(Transform icon)
    {
        icon.parent = disabledIconParent;
    }

    void OnBackBackgroundFinished()
    {
        GameView.pendingColor = GameView.prevColor;
        GameController.ChangeState(GameState.MainMenu);
        Invoke("OnBackToMainMenu", 1f);
        isBacking = false;
    }

    void OnBackToMainMenu()
    {
        skillMenuGroup.SetActive(false);
        GameView.UpdateBGColor(Vector2.zero, GameView.prevColor, true);
        backBackground.enabled = false;
    }

    void UpdateEquipButton()
    {
        if (currentSkillSelect == null) return;

        // An unowned skill shows only the purchase button, white when the coins cover the price
        // and gray otherwise. An owned skill shows unequip if it is equipped, equip if some slot
        // holds None, and neither when every slot is full.
        if (!GameData.isOwnedSkill(currentSkillSelect.skillType))
        {
            if (GameData.currentCoin >= GameConfig.instance.skillPriceDict[currentSkillSelect.skillType])
            {
                purchaseButtonGraphic.color = Color.white;
            }
            else
            {
                purchaseButtonGraphic.color = Color.gray;
            } 

            purchaseButton.SetActive(true);
            unequipButton.SetActive(false);
            equipButton.SetActive(false);
        }
        else
        {
            purchaseButton.SetActive(false);

            List<Skill.Type> equippedSkills = GameData.GetSelectedSkills();

            if (equippedSkills.Contains(currentSkillSelect.skillType))
            {
                unequipButton.SetActive(true);
                equipButton.SetActive(false);
            }
            else if (equippedSkills.Contains(Skill.Type.None))
            {
                unequipButton.SetActive(false);
                equipButton.SetActive(true);
            }
            else
            {
                unequipButton.SetActive(false);
                equipButton.SetActive(false);
            }
        }
    }
    void UpdateDescription()
    {
        // The key is built from skillIndex, so index 2 reads "Skill2_Desc".
        descriptionLabel.text = LocalizationController.Translate("Skill" + currentSkillSelect.skillIndex + "_Desc");
    }

    void UpdatePreview()
    {
        // Counts by pendingSkillType, the values the equip handlers write.
        int numSkillSelected = skillPreviews.FindAll(x => x.pendingSkillType != Skill.Type.None).Count;
        // Example: two equipped skills give each 0.5 of the preview. With none equipped every
        // slice closes, at the one-skill info's angles.
        float previewWidthPercentage = 1f / numSkillSelected;
        // Turns the count into an info index: 3 equipped gives width 1/3 and info entry 2. The Max
        // below clamps the -1 from zero skills to 0.
        numSkillSelected--;

        int previewIndex = 0;
        foreach (SkillMenuPreview skillPreview in skillPreviews)
        {
            SkillMenuPreviewInfo previewInfo = skillPreViewInfos[Mathf.Max(numSkillSelected, 0)];
            if (skillPreview.pendingSkillType == Skill.Type.None)
            {
                skillPreview.SetPreview(0, previewInfo.revertAngles[previewIndex], previewInfo.anchorAngles[previewIndex]);
            }
            else
            {
                skillPreview.SetPreview(previewWidthPercentage, previewInfo.angles[previewIndex], previewInfo.anchorAngles[previewIndex]);
            }

            previewIndex++;
        }

        previousNumSkillSelected = numSkillSelected;
    }

    void InitPreview()
    {
        // Copies the saved selection into the slots by index, so both lists need at least
        // Helper.NUM_SKILL entries.
        List<Skill.Type> selectedSkills = GameData.selectedSkills;
        for (int i = 0; i < Helper.NUM_SKILL; i++)
        {
            skillPreviews[i].pendingSkillType = selectedSkills[i];
        }
    }

    void UpdateSkillStatus()
    {
        foreach (SkillMenuSelect skillSelect in skillSelects)
        {
            skillSelect.SetStatus(GameData.isOwnedSkill(skillSelect.skillType));
        }
    }
}
