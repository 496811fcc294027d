// Stand-in for the I2 Localization plug-in: reads the app's terms from I2Languages.tsv
// (Key, then one column a language); an empty cell falls back to the first language.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static string[] languages;
        static Dictionary<string, string[]> terms;

        static void load()
        {
            if (terms != null) return;
            terms = new Dictionary<string, string[]>();
            var lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "I2Languages.tsv"));
            languages = lines[0].Split('\t');
            for (int i = 1; i < lines.Length; i++)
            {
                var cells = lines[i].Split('\t');
                terms[cells[0]] = cells;
            }
        }

        public static string CurrentLanguage
        {
            get
            {
                load();
                string lg = PlayerPrefs.GetString("I2 Language");
                return Array.IndexOf(languages, lg) > 0 ? lg : languages[1];
            }
            // Only stores the name, whereas I2 Localization's setter also switches the loaded
            // language and relocalizes the components on screen.
            set { PlayerPrefs.SetString("I2 Language", value); }
        }

        public static string GetTermTranslation(string term) { return GetTranslation(term); }

        public static string GetTranslation(string term)
        {
            load();
            if (!terms.TryGetValue(term, out var cells)) return null;
            int col = Array.IndexOf(languages, CurrentLanguage);
            string text = col < cells.Length ? cells[col] : string.Empty;
            return text == string.Empty && cells.Length > 1 ? cells[1] : text;
        }
    }

    public struct LocalizedString
    {
        public string mTerm;
        public LocalizedString(string term) { mTerm = term; }
        public static implicit operator LocalizedString(string term) { return new LocalizedString(term); }
        public static implicit operator string(LocalizedString s) { return s.ToString(); }
        public override string ToString() { return LocalizationManager.GetTranslation(mTerm); }
    }
}
