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
        /// <summary>The terms file's name inside the Resources folder.</summary>
        public const string GlobalSourceFile = "I2Languages.tsv";

        static readonly List<LanguageSourceData> sources = new List<LanguageSourceData>();
        static string currentLanguage;
        static bool initialized;

        public static event OnLocalizeCallback OnLocalizeEvent;

        static LocalizationManager() { Engine.OnReset += ResetState; }

        static void ResetState()
        {
            sources.Clear();
            currentLanguage = null;
            initialized = false;
            OnLocalizeEvent = null;
        }

        public static List<LanguageSourceData> Sources { get { InitializeIfNeeded(); return sources; } }

        public static void InitializeIfNeeded()
        {
            if (initialized) return;
            initialized = true;
            UpdateSources();
        }

        /// <summary>Registers the global source (re-reading the Resources terms file), as I2 does at start.</summary>
        public static bool UpdateSources()
        {
            initialized = true;
            string path = Path.Combine(Resources.Root, GlobalSourceFile);
            var global = sources.FirstOrDefault(s => s.IsGlobalSource);
            if (!File.Exists(path))
            {
                if (global == null) Debug.LogWarning("I2 Localization: no language source at " + path);
                return global != null;
            }
            if (global == null) { global = new LanguageSourceData { IsGlobalSource = true }; sources.Insert(0, global); }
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
                LocalizeAll(true);
            }
        }

        public static string GetSupportedLanguage(string language)
        {
            if (string.IsNullOrEmpty(language)) return null;
            var all = GetAllLanguages();
            return all.FirstOrDefault(l => l == language) ?? all.FirstOrDefault(l => string.Equals(l, language, StringComparison.OrdinalIgnoreCase));
        }

        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            InitializeIfNeeded();
            var list = new List<string>();
            foreach (var s in sources)
                foreach (var l in s.GetLanguages(SkipDisabled))
                    if (!list.Contains(l)) list.Add(l);
            return list;
        }

        public static bool TryGetTranslation(string Term, out string Translation, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            Translation = null;
            if (string.IsNullOrEmpty(Term)) return false;
            InitializeIfNeeded();
            string language = overrideLanguage ?? currentLanguage;
            foreach (var s in sources)
                if (s.TryGetTranslation(Term, out Translation, language)) return true;
            Translation = null;
            return false;
        }

        /// <summary>The term's text in the current language; null when no source has the term.</summary>
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null, bool allowLocalizedParameters = true)
            => TryGetTranslation(Term, out var t, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage, allowLocalizedParameters) ? t : null;

        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null, bool allowLocalizedParameters = true)
            => GetTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage, allowLocalizedParameters);

        /// <summary>Re-localizes every active Localize and LocalizeDropdown, then raises OnLocalizeEvent.</summary>
        public static void LocalizeAll(bool Force = false)
        {
            InitializeIfNeeded();
            foreach (var l in UnityEngine.Object.FindObjectsByType<Localize>(FindObjectsSortMode.None)) l.OnLocalize(Force);
            foreach (var d in UnityEngine.Object.FindObjectsByType<LocalizeDropdown>(FindObjectsSortMode.None)) d.OnLocalize();
            OnLocalizeEvent?.Invoke();
        }
    }

    [Serializable]
    public class LanguageData
    {
        public string Name;
        public string Code;
        public byte Flags;
        public bool IsEnabled() => (Flags & 1) == 0;
    }

    [Serializable]
    public class TermData
    {
        public string Term;
        public string[] Languages = new string[0];
    }

    public class LanguageSourceData
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();
        public List<TermData> mTerms = new List<TermData>();
        public bool IsGlobalSource;
        /// <summary>The file the source was read from.</summary>
        public string SourcePath { get; private set; }
        readonly Dictionary<string, TermData> dictionary = new Dictionary<string, TermData>(StringComparer.Ordinal);

        static readonly Dictionary<string, string> codes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["Spanish"] = "es", ["English"] = "en", ["French"] = "fr", ["German"] = "de", ["Italian"] = "it", ["Portuguese"] = "pt", ["Catalan"] = "ca", ["Basque"] = "eu", ["Galician"] = "gl",
        };

        internal void LoadFile(string path)
        {
            SourcePath = path;
            var lines = File.ReadAllLines(path);
            mLanguages.Clear(); mTerms.Clear(); dictionary.Clear();
            if (lines.Length == 0) return;
            foreach (var name in lines[0].TrimEnd('\r').Split('\t').Skip(1))
            {
                string n = name.Trim();
                mLanguages.Add(new LanguageData { Name = n, Code = codes.TryGetValue(n, out var c) ? c : "" });
            }
            foreach (var raw in lines.Skip(1))
            {
                string line = raw.TrimEnd('\r');
                if (line.Trim().Length == 0) continue;
                var cells = line.Split('\t');
                string term = cells[0].Trim();
                if (term.Length == 0) continue;
                var texts = new string[mLanguages.Count];
                for (int i = 0; i < texts.Length; i++) texts[i] = i + 1 < cells.Length ? cells[i + 1] : "";
                if (dictionary.TryGetValue(term, out var existing)) existing.Languages = texts;
                else { var data = new TermData { Term = term, Languages = texts }; mTerms.Add(data); dictionary[term] = data; }
            }
        }

        public List<string> GetLanguages(bool skipDisabled = true) => mLanguages.Where(l => !skipDisabled || l.IsEnabled()).Select(l => l.Name).ToList();
        public List<string> GetTermsList(string Category = null) => mTerms.Select(t => t.Term).Where(t => Category == null || t.StartsWith(Category + "/", StringComparison.Ordinal)).ToList();
        public int GetLanguageIndex(string language, bool AllowDiscartingRegion = true, bool SkipDisabled = true) =>
            mLanguages.FindIndex(l => (!SkipDisabled || l.IsEnabled()) && string.Equals(l.Name, language, StringComparison.OrdinalIgnoreCase));
        public bool ContainsTerm(string term) => term != null && dictionary.ContainsKey(term);
        public TermData GetTermData(string term, bool allowCategoryMistmatch = false) => term != null && dictionary.TryGetValue(term, out var d) ? d : null;

        /// <summary>The term's text in the language; an empty cell falls back to the first language that has one.</summary>
        public bool TryGetTranslation(string term, out string Translation, string overrideLanguage = null, string overrideSpecialization = null, bool skipDisabled = false, bool allowCategoryMistmatch = false)
        {
            Translation = null;
            var data = GetTermData(term);
            if (data == null) return false;
            int index = GetLanguageIndex(overrideLanguage ?? LocalizationManager.CurrentLanguage, true, false);
            if (index >= 0 && index < data.Languages.Length && !string.IsNullOrEmpty(data.Languages[index])) Translation = data.Languages[index];
            else Translation = data.Languages.FirstOrDefault(t => !string.IsNullOrEmpty(t)) ?? "";
            return true;
        }

        /// <summary>
        /// As I2's download of the linked spreadsheet: on a later frame the source is read again (here
        /// from its local file; nothing is fetched from the web) and everything is re-localized, which
        /// raises LocalizationManager.OnLocalizeEvent. With justCheck nothing is applied.
        /// </summary>
        public void Import_Google(bool ForceUpdate, bool justCheck = false)
        {
            if (justCheck) return;
            OnLaterFrame(() =>
            {
                if (SourcePath != null && File.Exists(SourcePath)) LoadFile(SourcePath);
                LocalizationManager.LocalizeAll(true);
            });
        }

        static void OnLaterFrame(Action action)
        {
            long frame = Engine.FrameCount;
            void Check() { if (Engine.FrameCount > frame) action(); else Engine.Schedule(0f, Check); }
            Engine.Schedule(0f, Check);
        }
    }

    [Serializable]
    public struct LocalizedString
    {
        public string mTerm;
        public bool mRTL_IgnoreArabicFix;
        public int mRTL_MaxLineLength;
        public bool mRTL_ConvertNumbers;
        public bool m_DontLocalizeParameters;

        public LocalizedString(LocalizedString str) { this = str; }

        public static implicit operator string(LocalizedString s) => s.ToString();
        public static implicit operator LocalizedString(string term) => new LocalizedString { mTerm = term };

        public override string ToString() => LocalizationManager.GetTranslation(mTerm, !mRTL_IgnoreArabicFix, mRTL_MaxLineLength, !mRTL_ConvertNumbers, true);
    }
}
