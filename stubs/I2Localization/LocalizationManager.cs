// Stand-in for I2 Localization's LocalizationManager, LanguageSourceData and LocalizedString (I2.Loc);
// not the real package. The one language source is the Resources terms file I2Languages.tsv
// (header "Key<TAB>Language1<TAB>Language2...", then one "Table/Key<TAB>text<TAB>text..." a line).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
    public delegate void OnLocalizeCallback();

    public static class LocalizationManager
    {
        static readonly List<LanguageSourceData> sources = new List<LanguageSourceData>();
        static string currentLanguage;
        static bool initialized;

        public static event OnLocalizeCallback OnLocalizeEvent;

        static LocalizationManager()
        {
            Engine.OnReset += () => { sources.Clear(); currentLanguage = null; initialized = false; OnLocalizeEvent = null; };
        }

        public static List<LanguageSourceData> Sources { get { InitializeIfNeeded(); return sources; } }

        public static void InitializeIfNeeded()
        {
            if (!initialized) UpdateSources();
        }

        // Registers the global source (re-reading the Resources terms file), as I2 does at start.
        public static bool UpdateSources()
        {
            initialized = true;
            string path = Path.Combine(Resources.Root, "I2Languages.tsv");
            var global = sources.FirstOrDefault();
            if (!File.Exists(path))
            {
                if (global == null) Debug.LogWarning("I2 Localization: no language source at " + path);
                return global != null;
            }
            if (global == null) sources.Add(global = new LanguageSourceData());
            global.LoadFile(path);
            // No saved choice and no device language here: the start language is the source's first.
            if (GetSupportedLanguage(currentLanguage) == null) currentLanguage = GetAllLanguages().FirstOrDefault();
            return true;
        }

        public static string CurrentLanguage
        {
            get { InitializeIfNeeded(); return currentLanguage; }
            set
            {
                InitializeIfNeeded();
                string supported = GetSupportedLanguage(value);
                if (string.IsNullOrEmpty(supported) || supported == currentLanguage) return;
                currentLanguage = supported;
                LocalizeAll();
            }
        }

        static string GetSupportedLanguage(string language)
        {
            if (string.IsNullOrEmpty(language)) return null;
            var all = GetAllLanguages();
            return all.FirstOrDefault(l => l == language) ?? all.FirstOrDefault(l => string.Equals(l, language, StringComparison.OrdinalIgnoreCase));
        }

        public static List<string> GetAllLanguages()
        {
            InitializeIfNeeded();
            return sources.SelectMany(s => s.languages).Distinct().ToList();
        }

        // The term's text in the current language; null when no source has the term.
        public static string GetTranslation(string Term)
        {
            if (string.IsNullOrEmpty(Term)) return null;
            InitializeIfNeeded();
            foreach (var s in sources)
                if (s.TryGetTranslation(Term, out string translation)) return translation;
            return null;
        }

        // Re-localizes every active Localize and LocalizeDropdown, then raises OnLocalizeEvent.
        public static void LocalizeAll()
        {
            InitializeIfNeeded();
            foreach (var l in UnityEngine.Object.FindObjectsByType<Localize>(FindObjectsSortMode.None)) l.OnLocalize(true);
            foreach (var d in UnityEngine.Object.FindObjectsByType<LocalizeDropdown>(FindObjectsSortMode.None)) d.OnLocalize();
            OnLocalizeEvent?.Invoke();
        }
    }

    public class LanguageSourceData
    {
        internal readonly List<string> languages = new List<string>();
        readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>(StringComparer.Ordinal);
        string sourcePath;

        internal void LoadFile(string path)
        {
            sourcePath = path;
            var lines = File.ReadAllLines(path);
            languages.Clear(); terms.Clear();
            if (lines.Length == 0) return;
            languages.AddRange(lines[0].TrimEnd('\r').Split('\t').Skip(1).Select(n => n.Trim()));
            foreach (var raw in lines.Skip(1))
            {
                var cells = raw.TrimEnd('\r').Split('\t');
                string term = cells[0].Trim();
                if (term.Length == 0) continue;
                var texts = new string[languages.Count];
                for (int i = 0; i < texts.Length; i++) texts[i] = i + 1 < cells.Length ? cells[i + 1] : "";
                terms[term] = texts;
            }
        }

        // The term's text in the current language; an empty cell falls back to the first language that has one.
        internal bool TryGetTranslation(string term, out string Translation)
        {
            Translation = null;
            if (!terms.TryGetValue(term, out var texts)) return false;
            string language = LocalizationManager.CurrentLanguage;
            int index = languages.FindIndex(l => string.Equals(l, language, StringComparison.OrdinalIgnoreCase));
            Translation = index >= 0 && !string.IsNullOrEmpty(texts[index]) ? texts[index] : texts.FirstOrDefault(t => !string.IsNullOrEmpty(t)) ?? "";
            return true;
        }

        // As I2's download of the linked spreadsheet: on a later frame the source is read again (here
        // from its local file; nothing is fetched from the web) and everything is re-localized, which
        // raises LocalizationManager.OnLocalizeEvent.
        public void Import_Google(bool ForceUpdate)
        {
            long frame = Engine.FrameCount;
            void Check()
            {
                if (Engine.FrameCount <= frame) { Engine.Schedule(0f, Check); return; }
                if (sourcePath != null && File.Exists(sourcePath)) LoadFile(sourcePath);
                LocalizationManager.LocalizeAll();
            }
            Engine.Schedule(0f, Check);
        }
    }

    [Serializable]
    public struct LocalizedString
    {
        public string mTerm;

        public static implicit operator string(LocalizedString s) => s.ToString();
        public static implicit operator LocalizedString(string term) => new LocalizedString { mTerm = term };

        public override string ToString() => LocalizationManager.GetTranslation(mTerm);
    }
}
