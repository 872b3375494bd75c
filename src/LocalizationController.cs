/*
 * Loads UI text for one of GameConfig's languages from a JSON resource under Localization/ into a
 * static key-to-text dictionary. On first launch, Init picks the device language and saves it; on
 * later launches it uses the saved language, falling back to the first listed language when not
 * found. NextLanguage cycles through the list, saves and reloads the text, then raises
 * onLocalizationUpdated. Translate runs Init itself if it is called before Awake, and it returns
 * an empty string for unknown keys.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class LocalizationController : MonoBehaviour {
    public static Action onLocalizationUpdated;

    static Dictionary<string, string> localizedTextDict;

    static int currentLanguageIndex = 0;
    public static SystemLanguage currentLanguage {
        get { return GameConfig.instance.gameLanguages[currentLanguageIndex]; }
    }

    private void Awake() {
        DontDestroyOnLoad(gameObject);
        Init();
    }

    private static void Init() {
        if (GameData.isFirstLaunch) {
            currentLanguageIndex = GameConfig.instance.gameLanguages.FindIndex(x => x == Application.systemLanguage);
        }else {
            currentLanguageIndex = GameConfig.instance.gameLanguages.FindIndex(x => x == GameData.currentLanguage);
        }
        // FindIndex gives -1 for a language not in the list, and that falls back to index 0.
        currentLanguageIndex = currentLanguageIndex < 0 ? 0 : currentLanguageIndex;

        if (GameData.isFirstLaunch) {
            GameData.currentLanguage = GameConfig.instance.gameLanguages[currentLanguageIndex];
        }

        LoadText();
    }

    public static void NextLanguage() {
        currentLanguageIndex++;
        // Wraps past the last language, so with three languages index 2 goes to 0.
        currentLanguageIndex = currentLanguageIndex >= GameConfig.instance.gameLanguages.Count ? 0 : currentLanguageIndex;

        GameData.currentLanguage = GameConfig.instance.gameLanguages[currentLanguageIndex];
        LoadText();

        if(onLocalizationUpdated != null) {
            onLocalizationUpdated();
        }
    }

    public static string Translate(string key) {
        if(localizedTextDict == null) {
            Init();
        }
        if(!localizedTextDict.ContainsKey(key)) {
            Debug.LogWarning("Cannot find key: [" + key + "]");
            return string.Empty;
        }else {
            return localizedTextDict[key];
        }
    }

    private static void LoadText() {
        localizedTextDict = new Dictionary<string, string>();

        // The resource name is the SystemLanguage enum name, such as Localization/English.
        TextAsset textAsset = Resources.Load<TextAsset>("Localization/" + currentLanguage.ToString());
        JSONObject json = new JSONObject(textAsset.text);
        var values = json.list;
        var keys = json.keys;

        // Pairs keys[i] with list[i] by position; Dictionary.Add throws if a key repeats.
        for(int i = 0; i < keys.Count; i++) {
            localizedTextDict.Add(keys[i], values[i].str);
        }
    }
}
