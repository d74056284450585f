/*
 * Holds the current UI language and serves localized strings and filtered config lists drawn from
 * DataManager tables. Init copies the saved language from PlayerManager. ChangeLanguage updates
 * both the field and the saved setting, then tells every active UILanguage object in the scene to
 * refresh.
 */
using System.Collections.Generic;

public class ConfigManager : SingletonTemplate<ConfigManager> {
    
    [System.Serializable]
    public enum LanguageType {
        English,
        Chinese,
        ChineseTraditional,
        French,
        German,
        Spanish,
        Japanese,
        Russian,
    }

    public LanguageType CurLanguageType = LanguageType.Chinese;

    private List<t_achievement> _achievementList = new List<t_achievement>();

    public void Init() {
        CurLanguageType = PlayerManager.Inst.GetLanguageType();
    }

    public string GetLanguage(int id) {
        var t = DataManager.Inst.GetLanguage(id);
        // A missing id, or a language with no branch below, returns null.
        if (t == null) return null;

        if (CurLanguageType == LanguageType.Chinese) {
            return t.chinese;
        }
        else if (CurLanguageType == LanguageType.English) {
            return t.english;
        }
        else if (CurLanguageType == LanguageType.French) {
            return t.French;
        }
        else if (CurLanguageType == LanguageType.German) {
            return t.German;
        }
        else if (CurLanguageType == LanguageType.Spanish) {
            return t.Spanish;
        }
        else if (CurLanguageType == LanguageType.Japanese) {
            return t.Japanese;
        }
        else if (CurLanguageType == LanguageType.Russian) {
            return t.Russian;
        }
        else if (CurLanguageType == LanguageType.ChineseTraditional) {
            return t.traditional;
        }

        return null;
    }

    public List<t_shop> GetShopByType(int type) {
        var list = new List<t_shop>();
        foreach (var kv in DataManager.Inst.shopContainer.Dict) {
            t_shop shop = kv.Value;
            // type is a bit mask, and a shop entry matches if it shares any bit; e.g. an entry of
            // type 3 appears for requests of 1, 2 and 3.
            if ((shop.type & type) != 0) {
                list.Add(shop);    
            }
        }

        return list;
    }

    public List<t_achievement> GetAchievements() {
        // The list is filled once from the achievement table and then cached; if that table is
        // empty, each call tries again.
        if (_achievementList.Count == 0) {
            foreach (var kv in DataManager.Inst.achievementContainer.Dict) {
                _achievementList.Add(kv.Value);
            }
        }

        return _achievementList;
    }

    public void ChangeLanguage(LanguageType type) {
        CurLanguageType = type;
        PlayerManager.Inst.SetLanguage(type);
        var lans = UnityEngine.Object.FindObjectsOfType<UILanguage>();
        for (int i = 0; i < lans.Length; i++) {
            lans[i].ChangeLangugae();
        }
    }
}
