// Stand-in for I2 Localization (I2.Loc): the terms are read from Resources/I2Languages.csv (key, then one column a language).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static string[] languages;
        static Dictionary<string, string[]> terms;
        static int current;

        static void Load()
        {
            if (terms != null)
                return;
            var rows = Resources.Load<TextAsset>("I2Languages").text.Split('\n').Select(r => r.TrimEnd('\r').Split(',')).Where(r => r.Length > 1).ToArray();
            languages = rows[0].Skip(1).ToArray();
            terms = rows.Skip(1).ToDictionary(r => r[0], r => r.Skip(1).ToArray());
        }

        // Only a language the terms define is taken; any other name leaves the current one.
        public static string CurrentLanguage
        {
            get { Load(); return languages[current]; }
            set
            {
                Load();
                int index = System.Array.IndexOf(languages, value);
                if (index >= 0)
                    current = index;
            }
        }

        public static string GetTranslation(string term)
        {
            Load();
            string[] texts;
            return terms.TryGetValue(term, out texts) ? texts[current] : null;
        }
    }

    public static class ScriptLocalization
    {
        public static string notification_title { get { return LocalizationManager.GetTranslation("notification_title"); } }
        public static string notification_content { get { return LocalizationManager.GetTranslation("notification_content"); } }
    }
}
