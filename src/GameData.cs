using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Settings and progress stored in PlayerPrefs. Most getters write their default when the key is
/// missing, so reading a value also creates its key. Keys must stay exactly as spelled, or saved
/// progress is no longer found.
/// </summary>
public static class GameData
{
    #region Score
    public static int currentCoin
    {
        get
        {
            if (!PlayerPrefs.HasKey("CurrentCoin"))
            {
                PlayerPrefs.SetInt("CurrentCoin", 0);
            }
            return PlayerPrefs.GetInt("CurrentCoin");
        }
        set
        {
            // The value is stored before listeners run, so a listener that reads currentCoin sees
            // the new amount. No range check is made, so negative amounts are stored as given.
            PlayerPrefs.SetInt("CurrentCoin", value);

            // Having no subscribers is allowed.
            if (onCurrentCoinUpdated != null)
            {
                onCurrentCoinUpdated(value);
            }
        }
    }

    public static Action<int> onCurrentCoinUpdated;
    #endregion

    #region Skill
    public static bool isOwnedSkill(Skill.Type skillType)
    {
        // The key uses the enum member name, so renaming a Skill.Type member loses its ownership
        // flag.
        string currentSkillKey = "OwnesSkill_" + skillType.ToString();

        if (!PlayerPrefs.HasKey(currentSkillKey))
        {
            PlayerPrefs.SetString(currentSkillKey, "false");
        }
        // bool.Parse throws if the stored text is anything but true or false, in any case.
        return bool.Parse(PlayerPrefs.GetString(currentSkillKey));
    }

    public static void OwnSkill(Skill.Type skillType)
    {
        string currentSkillKey = "OwnesSkill_" + skillType.ToString();
        PlayerPrefs.SetString(currentSkillKey, "true");
    }

    public static List<Skill.Type> selectedSkills
    {
        get
        {
            List<Skill.Type> selectedSkills = new List<Skill.Type>();
            // Returns the skill list that is being selected
            if (!PlayerPrefs.HasKey("SelectedSkills"))
            {
                // The first read seeds three slots, the first being Cancel.
                PlayerPrefs.SetString("SelectedSkills", "Cancel," +
                                                        " None," +
                                                        " None");
            }
            string text = PlayerPrefs.GetString("SelectedSkills");
            string[] skills = Helper.DeserializeText(text, ',');

            foreach (string skill in skills)
            {
                // Empty entries are skipped, so the list can hold fewer items than there are
                // separators.
                if (!string.IsNullOrEmpty(skill))
                {
                    // Throws ArgumentException if a stored name is not a Skill.Type member.
                    selectedSkills.Add((Skill.Type)Enum.Parse(typeof(Skill.Type), skill));
                }
            }
            return selectedSkills;
        }
        set
        {
            //Set the selected Skills
            string text = string.Empty;
            // A null list throws here. Order is kept, so slot positions survive a round trip.
            foreach (Skill.Type skillType in value)
            {
                text += skillType.ToString() + ",";
            }
            // Drops the trailing comma. An empty list is stored as an empty string.
            if (value.Count > 0)
            {
                text = text.Remove(text.Length - 1);
            }
            PlayerPrefs.SetString("SelectedSkills", text);
        }
    }

    /// <summary>
    /// Same parsing as the selectedSkills getter, so both must change together.
    /// </summary>
    public static List<Skill.Type> GetSelectedSkills()
    {
        List<Skill.Type> selectedSkills = new List<Skill.Type>();
        // Returns the skill list that is being selected
        if (!PlayerPrefs.HasKey("SelectedSkills"))
        {
            PlayerPrefs.SetString("SelectedSkills", "Cancel," +
                                                    " None," +
                                                    " None");
        }
        string text = PlayerPrefs.GetString("SelectedSkills");
        string[] skills = Helper.DeserializeText(text, ',');

        foreach (string skill in skills)
        {
            if (!string.IsNullOrEmpty(skill))
            {
                selectedSkills.Add((Skill.Type)Enum.Parse(typeof(Skill.Type), skill));
            }
        }
        return selectedSkills;
    }

    public static void SetSelectedSkills(int i, Skill.Type skillType)
    {
        //Set the selected Skills
        List<Skill.Type> selectedSkills = GetSelectedSkills();
        // i must be below the current count, or this throws ArgumentOutOfRangeException. Only slot
        // i changes. For example, "Cancel,None,None" with i = 1 and skill X becomes
        // "Cancel,X,None".
        selectedSkills[i] = skillType;
        string text = string.Empty;
        foreach (Skill.Type type in selectedSkills)
        {
            text += type.ToString() + ",";
        }
        if (selectedSkills.Count > 0)
        {
            text = text.Remove(text.Length - 1);
        }
        PlayerPrefs.SetString("SelectedSkills", text);
    }
    #endregion

    #region Tutorial
    /// <summary>
    /// Stored as bool.ToString text ("True"/"False"). Defaults to true until set.
    /// </summary>
    public static bool isNeedTutorial
    {
        get
        {
            if (!PlayerPrefs.HasKey("IsNeedTutorial"))
            {
                PlayerPrefs.SetString("IsNeedTutorial", true.ToString());
            }
            return bool.Parse(PlayerPrefs.GetString("IsNeedTutorial"));
        }
        set
        {
            PlayerPrefs.SetString("IsNeedTutorial", value.ToString());
        }
    }
    #endregion

    #region Music
    public static bool isMusic
    {
        get
        {
            if (!PlayerPrefs.HasKey("IsMusic"))
            {
                PlayerPrefs.SetString("IsMusic", true.ToString());
            }
            return bool.Parse(PlayerPrefs.GetString("IsMusic"));
        }
        set
        {
            PlayerPrefs.SetString("IsMusic", value.ToString());
        }
    }

    public static bool isSound
    {
        get
        {
            if (!PlayerPrefs.HasKey("IsSound"))
            {
                PlayerPrefs.SetString("IsSound", true.ToString());
            }
            return bool.Parse(PlayerPrefs.GetString("IsSound"));
        }
        set
        {
            PlayerPrefs.SetString("IsSound", value.ToString());
        }
    }
    #endregion

    #region Continue
    /// <summary>
    /// Defaults to true until set.
    /// </summary>
    public static bool canContinue
    {
        get
        {
            if (!PlayerPrefs.HasKey("CanContinue"))
            {
                PlayerPrefs.SetString("CanContinue", true.ToString());
            }
            return bool.Parse(PlayerPrefs.GetString("CanContinue"));
        }
        set
        {
            PlayerPrefs.SetString("CanContinue", value.ToString());
        }
    }

    /// <summary>
    /// Reads -1 until a level is stored.
    /// </summary>
    public static int continueLevel
    {
        get
        {
            if (!PlayerPrefs.HasKey("ContinueLevel"))
            {
                PlayerPrefs.SetInt("ContinueLevel", -1);
            }
            return PlayerPrefs.GetInt("ContinueLevel");
        }
        set
        {
            PlayerPrefs.SetInt("ContinueLevel", value);
        }
    }

    public static int continueScore
    {
        get
        {
            if (!PlayerPrefs.HasKey("ContinueScore"))
            {
                PlayerPrefs.SetInt("ContinueScore", 0);
            }
            return PlayerPrefs.GetInt("ContinueScore");
        }
        set
        {
            PlayerPrefs.SetInt("ContinueScore", value);
        }
    }

    #endregion

    #region UserInfo

    /// <summary>
    /// Defaults to false until set.
    /// </summary>
    public static bool isLoginedPlatformSocial
    {
        get
        {
            if (!PlayerPrefs.HasKey("IsLoginedPlatformSocial"))
            {
                PlayerPrefs.SetString("IsLoginedPlatformSocial", false.ToString());
            }
            return bool.Parse(PlayerPrefs.GetString("IsLoginedPlatformSocial"));
        }
        set
        {
            PlayerPrefs.SetString("IsLoginedPlatformSocial", value.ToString());
        }
    }

    public static bool isPremium
    {
        get
        {
            if (!PlayerPrefs.HasKey("IsPremium"))
            {
                PlayerPrefs.SetString("IsPremium", false.ToString());
            }
            return bool.Parse(PlayerPrefs.GetString("IsPremium"));
        }
        set
        {
            PlayerPrefs.SetString("IsPremium", value.ToString());
        }
    }

    #endregion

    #region Game Language

    public static SystemLanguage currentLanguage
    {
        get
        {
            if (!PlayerPrefs.HasKey("CurrentLanguage"))
            {
                PlayerPrefs.SetString("CurrentLanguage", SystemLanguage.English.ToString());
            }
            // Throws if the stored text is not a SystemLanguage name. The value is not checked
            // against GameConfig.gameLanguages.
            return (SystemLanguage)Enum.Parse(typeof(SystemLanguage), PlayerPrefs.GetString("CurrentLanguage"));
        }
        set
        {
            PlayerPrefs.SetString("CurrentLanguage", value.ToString());
        }
    }

    #endregion

    #region Ratting System

    /// <summary>
    /// Defaults to true until set to false.
    /// </summary>
    public static bool isFirstLaunch
    {
        set
        {
            PlayerPrefs.SetString("IsFirstLaunch", value.ToString());
        }
        get
        {
            if (!PlayerPrefs.HasKey("IsFirstLaunch"))
            {
                PlayerPrefs.SetString("IsFirstLaunch", true.ToString());
            }
            return bool.Parse(PlayerPrefs.GetString("IsFirstLaunch"));
        }
    }

    public static bool didShowMixRateUs
    {
        set
        {
            PlayerPrefs.SetString("DidShowMixRateUs", value.ToString());
        }
        get
        {
            if (!PlayerPrefs.HasKey("DidShowMixRateUs"))
            {
                PlayerPrefs.SetString("DidShowMixRateUs", false.ToString());
            }
            return bool.Parse(PlayerPrefs.GetString("DidShowMixRateUs"));
        }
    }
    #endregion

    #region Game Analytics

    /// <summary>
    /// The key text must stay as it is, or existing counts are lost.
    /// </summary>
    public static int completedGame
    {
        get
        {
            if (!PlayerPrefs.HasKey("CcompletedGame"))
            {
                PlayerPrefs.SetInt("CcompletedGame", 0);
            }
            return PlayerPrefs.GetInt("CcompletedGame");
        }
        set
        {
            PlayerPrefs.SetInt("CcompletedGame", value);
        }
    }

    public static int topScore
    {
        get
        {
            if (!PlayerPrefs.HasKey("TopScore"))
            {
                PlayerPrefs.SetInt("TopScore", 0);
            }
            return PlayerPrefs.GetInt("TopScore");
        }
        set
        {
            PlayerPrefs.SetInt("TopScore", value);
        }
    }

    /// <summary>
    /// Reads -1 until a score is stored.
    /// </summary>
    public static int lastScore
    {
        get
        {
            if (!PlayerPrefs.HasKey("LastScore"))
            {
                PlayerPrefs.SetInt("LastScore", -1);
            }
            return PlayerPrefs.GetInt("LastScore");
        }
        set
        {
            PlayerPrefs.SetInt("LastScore", value);
        }
    }

    public static int numDestroyBlock
    {
        get
        {
            if (!PlayerPrefs.HasKey("NumDestroyBlock"))
            {
                PlayerPrefs.SetInt("NumDestroyBlock", 0);
            }
            return PlayerPrefs.GetInt("NumDestroyBlock");
        }
        set
        {
            PlayerPrefs.SetInt("NumDestroyBlock", value);
        }
    }

    public static int numWrongBlock
    {
        get
        {
            if (!PlayerPrefs.HasKey("NumWrongBlock"))
            {
                PlayerPrefs.SetInt("NumWrongBlock", 0);
            }
            return PlayerPrefs.GetInt("NumWrongBlock");
        }
        set
        {
            PlayerPrefs.SetInt("NumWrongBlock", value);
        }
    }

    public static int numFeverTime
    {
        get
        {
            if (!PlayerPrefs.HasKey("NumFeverTime"))
            {
                PlayerPrefs.SetInt("NumFeverTime", 0);
            }
            return PlayerPrefs.GetInt("NumFeverTime");
        }
        set
        {
            PlayerPrefs.SetInt("NumFeverTime", value);
        }
    }

    public static int playerMaxLevel
    {
        get
        {
            if (!PlayerPrefs.HasKey("PlayerMaxLevel"))
            {
                PlayerPrefs.SetInt("PlayerMaxLevel", 0);
            }
            return PlayerPrefs.GetInt("PlayerMaxLevel");
        }
        set
        {
            // Only raises the stored value. For example, with 5 stored, setting 3 keeps 5 and
            // setting 8 stores 8. The comparison goes through the getter, which seeds 0 if the key
            // is missing.
            if (playerMaxLevel < value)
            {
                PlayerPrefs.SetInt("PlayerMaxLevel", value);
            }
        }
    }

    public static int numMixBlock
    {
        get
        {
            if (!PlayerPrefs.HasKey("NumMixBlock"))
            {
                PlayerPrefs.SetInt("NumMixBlock", 0);
            }
            return PlayerPrefs.GetInt("NumMixBlock");
        }
        set
        {
            PlayerPrefs.SetInt("NumMixBlock", value);
        }
    }

    #endregion

    #region Credit Page
    public static bool didEnterCreditPage
    {
        set
        {
            PlayerPrefs.SetString("DidEnterCreditPage", value.ToString());
        }
        get
        {
            if (!PlayerPrefs.HasKey("DidEnterCreditPage"))
            {
                PlayerPrefs.SetString("DidEnterCreditPage", false.ToString());
            }
            return bool.Parse(PlayerPrefs.GetString("DidEnterCreditPage"));
        }
    }
    #endregion

    #region Achievement

    /// <summary>
    /// A missing key is seeded with 0 and reports locked. Any nonzero value counts as unlocked.
    /// </summary>
    public static bool IsAchievementUnlocked(string code)
    {
        string key = "Achievement_" + code;

        if (!PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.SetInt(key, 0);
            return false;
        }

        return PlayerPrefs.GetInt(key) != 0;
    }

    public static void UnlockAchievement(string code)
    {
        string key = "Achievement_" + code;
        // Calling this again leaves the achievement unlocked. There is no way here to lock it
        // again.
        PlayerPrefs.SetInt(key, 1);

    }
    #endregion
}
