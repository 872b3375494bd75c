/*
 * Tracks which achievements are still locked and unlocks them when the player's saved statistics
 * reach their thresholds. Init loads the achievement definitions and drops those already unlocked,
 * so the list holds only pending ones. UpdateAchievementStatus then tests each pending entry,
 * records the unlock in GameData, reports it to the platform at 100 percent and removes it, so it
 * is not reported again in this session. Init runs in Start, so UpdateAchievementStatus relies on
 * Start having run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementController : MonoBehaviour
{
    public static AchievementController instance;

    List<AchievementInfo> availableAchievementList;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Init();
    }

    public void UpdateAchievementStatus()
    {
        for (int i = 0; i < availableAchievementList.Count; i++)
        {
            bool isAchieved = CheckAchievementStatus(availableAchievementList[i]);
            if(isAchieved)
            {
                Debug.Log("Complete Acheievement "+availableAchievementList[i].code);
                GameData.UnlockAchievement(availableAchievementList[i].code);
                PlatformSocialController.ReportAchievement(availableAchievementList[i].code_google, 100);
                availableAchievementList.RemoveAt(i);
                // Stepping i back after RemoveAt keeps the element that shifted into slot i from
                // being skipped.
                i--;
            }
        }
    }

    void Init()
    {
        availableAchievementList = Helper.ReadAchievementData();

        for (int i = 0; i < availableAchievementList.Count; i++)
        {
            if(GameData.IsAchievementUnlocked(availableAchievementList[i].code))
            {
                availableAchievementList.RemoveAt(i);
                // The same step-back as in UpdateAchievementStatus, so that runs of consecutive
                // unlocked entries are all removed.
                i--;
            }
        }
    }

    /// <summary>
    /// Each counted type compares one GameData value against extraCondition with &gt;=; for
    /// example, a Score entry with extraCondition 5000 passes once lastScore is 5000 or more.
    /// CreditPage ignores extraCondition, and any type not listed returns false.
    /// </summary>
    bool CheckAchievementStatus(AchievementInfo info)
    {
        switch (info.type)
        {
            case AchievementInfo.Type.Score:
                {
                    if (GameData.lastScore >= info.extraCondition)
                        return true;
                    break;
                }
            case AchievementInfo.Type.Block:
                {
                    if (GameData.numDestroyBlock >= info.extraCondition)
                        return true;
                    break;
                }
            case AchievementInfo.Type.WrongFire:
                {
                    if (GameData.numWrongBlock >= info.extraCondition)
                        return true;
                    break;
                }
            case AchievementInfo.Type.FeverTime:
                {
                    if (GameData.numFeverTime >= info.extraCondition)
                        return true;
                    break;
                }
            case AchievementInfo.Type.MaxLevel:
                {
                    if (GameData.playerMaxLevel >= info.extraCondition)
                        return true;
                    break;
                }
            case AchievementInfo.Type.MixBlock:
                {
                    if (GameData.numMixBlock >= info.extraCondition)
                        return true;
                    break;
                }
            case AchievementInfo.Type.CreditPage:
                {
                    if (GameData.didEnterCreditPage)
                        return true;
                    break;
                }
            case AchievementInfo.Type.GetAllSkill:
                {
                    bool ownsAllSkills = true;
                    // Checks the four skill enum values 2 through 5; values below 2 are not
                    // required for this achievement.
                    for (int i = 2; i <= 5; i++)
                    {
                        if(GameData.isOwnedSkill((Skill.Type)i) == false)
                        {
                            ownsAllSkills = false;
                            break;
                        }
                    }
                    return ownsAllSkills;
                }
        }
        return false;
    }
}
