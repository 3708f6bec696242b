// Replacement for the maker's shared language-code table (SharedDotNet.LanguageCodes): culture names to the
// string database's language codes (LANGUAGE_REGION, e.g. ENG_US).
using System;
using System.Globalization;

namespace SharedDotNet
{
    public static class LanguageCodes
    {
        private static readonly string[] kCultures =
        {
            "en-US", "fr-FR", "de-DE", "it-IT", "es-ES", "nl-NL", "pt-BR", "pl-PL", "ru-RU", "sv-SE",
            "da-DK", "fi-FI", "nb-NO", "cs-CZ", "hu-HU", "el-GR", "ja-JP", "ko-KR", "zh-CN", "zh-TW"
        };

        /// <summary>The language codes, English first.</summary>
        public static string[] HALCodes
        {
            get { return Array.ConvertAll(kCultures, ToCode); }
        }

        /// <summary>The code of a specific culture; throws for a culture without one.</summary>
        public static string ToHALCode(string cultureName)
        {
            string code = ToCode(cultureName);
            if (Array.IndexOf(HALCodes, code) < 0)
            {
                throw new ArgumentException("No language code for " + cultureName);
            }
            return code;
        }

        private static string ToCode(string cultureName)
        {
            CultureInfo culture = new CultureInfo(cultureName);
            return culture.ThreeLetterISOLanguageName.ToUpperInvariant() + "_" + new RegionInfo(culture.Name).TwoLetterISORegionName;
        }
    }
}
