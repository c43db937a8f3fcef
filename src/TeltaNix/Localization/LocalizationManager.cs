/*
 * Loads one JSON string table on Awake and answers lookups from it. The table is the Resources
 * text asset Localization/zh for any Chinese system language, and Localization/en otherwise.
 * JsonUtility fills a LocalizationTable whose items become dictionary entries, and a later
 * duplicate key overwrites an earlier one. A missing asset leaves the dictionary empty, and any
 * key that is not found, null included, is returned as it is.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TeltaNix.Localization
{
    [Serializable]
    public class LocalizationItem
    {
        public string key;
        public string value;
    }

    [Serializable]
    public class LocalizationTable
    {
        public LocalizationItem[] items;
    }

    public class LocalizationManager : MonoBehaviour
    {
        public Font font;

        public bool isChinese { get; private set; }

        private Dictionary<string, string> localizedText = new Dictionary<string, string>();

        void Awake()
        {
            SystemLanguage language = Application.systemLanguage;
            isChinese = language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional;

            TextAsset table = Resources.Load<TextAsset>("Localization/" + (isChinese ? "zh" : "en"));
            if (table != null)
            {
                foreach (LocalizationItem item in JsonUtility.FromJson<LocalizationTable>(table.text).items)
                {
                    localizedText[item.key] = item.value;
                }
            }
        }

        public string GetLocalizedValue(string key)
        {
            string value;
            if (key != null && localizedText.TryGetValue(key, out value))
            {
                return value;
            }
            return key;
        }
    }
}
