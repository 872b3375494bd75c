using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loaded by name from Resources, so the asset must be called "GameConfig" and sit in a Resources
/// folder. Otherwise the instance stays null and every access tries the load again.
/// </summary>
[CreateAssetMenu(fileName = "GameConfig", menuName = "Config")]
public class GameConfig : ScriptableObject
{
    private static GameConfig _instance;

    public static GameConfig instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load("GameConfig") as GameConfig;
            }
            return _instance;
        }
    }

    public BuildInfo iOSBuildInfo;
    public BuildInfo androidBuildInfo;
    public string suppoerMail;
    public Skill.Type[] skills;
    public int[] skillPrices;
    public List<SystemLanguage> gameLanguages;

    //Game Spec
    public int removeAdBonus;


    #region Build Info Helper
    public BuildInfo currentBuildInfo
    {
        get
        {
#if UNITY_IOS
            return iOSBuildInfo;
#else
            return androidBuildInfo;
#endif
        }
    }
    #endregion

    #region Skill Helper
    /// <summary>
    /// This cache is static and filled on first access, so later edits to skills or skillPrices are
    /// not picked up until the domain reloads.
    /// </summary>
    private static Dictionary<Skill.Type, int> _skillPriceDict;

    public Dictionary<Skill.Type, int> skillPriceDict
    {
        get
        {
            if (_skillPriceDict == null)
            {
                _skillPriceDict = new Dictionary<Skill.Type, int>();
                // Skills and prices are paired by index, so skillPrices needs at least as many
                // entries as skills. A repeated skill type makes Add throw.
                for (int i = 0; i < skills.Length; i++)
                {
                    _skillPriceDict.Add(skills[i], skillPrices[i]);
                }
            }
            return _skillPriceDict;
        }
    }
    #endregion

    // Nothing in this project holds a BPM to force, so there is nothing to update.
    public void UpdateForcedBPM()
    {
    }
}
