/*
 * Decides whether text is Japanese and, from that and the reading preferences, fills a SpeakInfo
 * with a voice, volume, rate and an ordered list of speak helpers. Setup picks either the English
 * or the Japanese-side preference set, and the matching GetHelpers overload yields the helpers
 * that set enables, mostly from shared static instances.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Word = Microsoft.Office.Interop.Word;
using Range = Microsoft.Office.Interop.Word.Range;
using East.WordTalker.WordHelper;

namespace East.WordTalker.Core
{
    static class Extentions
    {
        public static bool ContainsJapanese(this string text)
        {
            // Curly quotes are double-byte in code page 932, so they are mapped to ASCII first;
            // otherwise English text containing “quotes” would count as Japanese.
            text = text.Replace("”", "\"")
                .Replace("’", "'")
                .Replace("“", "\"")
                .Replace("‘", "'");

            // Each character that encodes to more than one byte raises the byte count above the
            // character count, so any such character returns true; "abc" gives 3 bytes for 3
            // characters and returns false.
            return (Encoding.GetEncoding(932).GetBytes(text).Length != text.Length);
        }

        /// <summary>
        /// These static helpers are shared by every Setup call, so the same instance can end up in
        /// many SpeakInfo objects.
        /// </summary>
        static UseMorphAnalSpeakHelper UseMorphAnalSpeakHelper = new UseMorphAnalSpeakHelper();
        static ReadSymbolHelper ReadSymbolHelper = new ReadSymbolHelper();
        static ReadBlankHelper ReadBlankHelper = new ReadBlankHelper();
        static ReadLeftBracketHelper ReadLeftBracketHelper = new ReadLeftBracketHelper(false);
        static ReadRightBracketHelper ReadRightBracketHelper = new ReadRightBracketHelper(false);
        static ReadAlphabeticalHelper ReadAlphabeticalHelper = new ReadAlphabeticalHelper();
        static ReadLeftBracketHelper English_ReadLeftBracketHelper = new ReadLeftBracketHelper(true);
        static ReadRightBracketHelper English_ReadRightBracketHelper = new ReadRightBracketHelper(true);

        public static void Setup(SpeakInfo info, Preferences.IReadingPreference preference)
        {
            // The English voice and helpers are used only for text with no Japanese while the
            // English TTS option is on; otherwise the Japanese-side preference supplies helpers
            // and voice, even for English text.
            if (!info.ContentsJapanese && preference.UseEnglishTts)
            {
                info.FallbackVoice = TtsVoice.DefaultEnglishTts;
                info.Helpers.AddRange(GetHelpers(preference.English));
                info.VoiceName = preference.English.ActiveSpeaker.TtsName;
                info.Volume = preference.English.ActiveSpeaker.Volume;
                info.Rate = preference.English.ActiveSpeaker.Rate;
            }
            else
            {
                info.Helpers.AddRange(GetHelpers(preference));
                info.VoiceName = preference.ActiveSpeaker.TtsName;
                info.Volume = preference.ActiveSpeaker.Volume;
                info.Rate = preference.ActiveSpeaker.Rate;
            }
        }

        static IEnumerable<SpeakHelper> GetHelpers(this Preferences.IReadingPreference preference)
        {
            yield return ReadSymbolHelper;

            if (preference.ReadSpace)
            {
                yield return ReadBlankHelper;
            }
            if (preference.ReadBrackets)
            {
                yield return ReadLeftBracketHelper;
                yield return ReadRightBracketHelper;
            }
            if (preference.ReadAlphabetical)
            {
                yield return ReadAlphabeticalHelper;
            }
            if (preference.UseMorphAnal)
            {
                yield return UseMorphAnalSpeakHelper;
            }
        }

        static IEnumerable<SpeakHelper> GetHelpers(this Preferences.IEnglishReadingPreference preference)
        {
            if (preference.WordReadingPause > 0)
            {
                // Unlike the other helpers, this one is created per call because it carries the
                // configured pause value.
                yield return new EnglishWordBreakHelper(preference.WordReadingPause);
            }
            if (preference.ReadBrackets)
            {
                yield return English_ReadLeftBracketHelper;
                yield return English_ReadRightBracketHelper;
            }
        }
    }
}
