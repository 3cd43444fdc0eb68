/*
 * Checks the reading core with preferences kept in memory: a SpeakInfo is made from text, set up
 * with a ReadingPreference, which chooses the voice, and only then built into SSML. Spoken returns
 * just the part inside the voice element, so expectations show what the engine reads; other tests
 * check the word positions Speaker reports, the language choice and escaping.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using East.WordTalker.Core;
using East.WordTalker.Preferences;
using Xunit;

namespace East.WordTalker.Tests
{
	/// <summary>
	/// Reading text: what the preferences make spoken, the SSML, word positions, language and phonetic guides.
	/// </summary>
	public class CoreTests
	{
		/// <summary>Preference values kept in memory instead of the registry.</summary>
		class Values : IPreferenceValueProvider
		{
			readonly Dictionary<string, object> values = new Dictionary<string, object>();
			readonly Dictionary<string, Values> children = new Dictionary<string, Values>();
			/// <summary>
			/// A missing name returns the default; a stored value is cast back, so it must be read
			/// with the type it was set with.
			/// </summary>
			public T GetValue<T>(string name, T defaultValue) => values.TryGetValue(name, out var v) ? (T)v : defaultValue;
			public void SetValue<T>(string name, T value) => values[name] = value;
			/// <summary>
			/// Child providers are made on first request and reused, so nested preferences such as
			/// English keep their values.
			/// </summary>
			public IPreferenceValueProvider GetProvider(string name) => children.TryGetValue(name, out var c) ? c : children[name] = new Values();
		}

		static ReadingPreference Pref() => new ReadingPreference(new Values());

		/// <summary>The SSML inside the voice element, as the engine gets it.</summary>
		static string Inner(SpeakInfo info) => info.TtsText.Substring(info.SsmlStartOffset, info.TtsText.Length - info.SsmlStartOffset - "</voice></speak>".Length);

		/// <summary>
		/// Setup has to come before BuildSsml, which uses the settings and voice it chose.
		/// </summary>
		static string Spoken(ReadingPreference p, string text)
		{
			var info = new SpeakInfo(text);
			info.Setup(p);
			info.BuildSsml();
			return Inner(info);
		}

		[Theory]
		[InlineData("", "春 (A)", "春 (A)")]
		[InlineData("English.ReadBrackets", "（注）", "（注）")]
		[InlineData("English.WordReadingPause", "Hi you", "Hi<break time=\"300ms\"/> you<break time=\"300ms\"/>")]
		public void Toggles_ChangeWhatIsSpoken(string setting, string text, string expected)
		{
			var p = Pref();
			object target = p;
			// A name prefixed "English." turns on the English voice and sets the property on
			// p.English; an empty or unknown name leaves defaults, as GetProperty returns null.
			if (setting.StartsWith("English."))
			{
				p.UseEnglishTts = true;
				target = p.English;
				setting = setting.Substring(8);
			}
			var property = target.GetType().GetProperty(setting);
			// Booleans are set true and other properties 300, so WordReadingPause 300 puts a 300ms
			// break after each word.
			property?.SetValue(target, property.PropertyType == typeof(bool) ? (object)true : 300);
			Assert.Equal(expected, Spoken(p, text));
		}

		[Theory]
		[InlineData("Hello, world.", null, "en-US")]
		[InlineData("ひらがな", null, "ja-JP")]
		[InlineData("カタカナ", null, "ja-JP")]
		[InlineData("漢字", null, "ja-JP")]
		[InlineData("ＡＢＣ", null, "ja-JP")]
		[InlineData("Tokyo「Tower」", null, "ja-JP")]
		[InlineData("See  here", "図", "ja-JP")]
		public void LanguageDetection_ChoosesTheVoice(string text, string alias, string culture)
		{
			var p = Pref();
			p.UseEnglishTts = true;
			var info = new SpeakInfo(text);
			if (alias != null)
			{
				// A substitute at index 4 gives the space there the alias 図, whose Japanese makes
				// the whole text go to the Japanese voice.
				info.Markups.Add(new SpeakSubstitute { MarkupType = SpeakMarkupType.Shape, Index = 4, Text = " ", Alias = alias });
			}
			info.Setup(p);
			Assert.Equal(culture, info.Voice.Culture.Name);
		}

		[Fact]
		public void Speaker_MapsEachWordBackToTheText()
		{
			var p = Pref();
			p.ReadBrackets = true;
			var info = new SpeakInfo("春の（花）が咲く & more");
			info.Setup(p);
			var words = new List<string>();
			using (var speaker = new Speaker())
			{
				// Start and End are both inclusive, hence the +1.
				speaker.SpeakWord += (s, e) => words.Add(info.Text.Substring(e.Start, e.End - e.Start + 1));
				speaker.Speak(info);
			}
			// With ReadBrackets on, the brackets are reported as words of their own.
			Assert.Equal(new[] { "春", "の", "（", "花", "）", "が", "咲", "く", "&", "more" }, words);
		}

		[Fact]
		public void BuildSsml_KeepsMarkupCharactersOutOfTheXml()
		{
			var info = new SpeakInfo("a<b> & \"c\"");
			info.Markups.Add(new SpeakSubstitute { MarkupType = SpeakMarkupType.Shape, Index = 0, Text = "a", Alias = "x<\"&" });
			info.Setup(Pref());
			info.BuildSsml();
			// Parsing the whole TtsText shows it is well-formed XML: the alias keeps its
			// characters as an attribute value, while <, > and & in the text become full-width
			// forms and quotes stay.
			var voice = XDocument.Parse(info.TtsText, LoadOptions.PreserveWhitespace).Root.Elements().Single();
			Assert.Equal("x<\"&", voice.Elements().First().Attribute("alias").Value);
			Assert.Equal("a＜b＞ ＆ \"c\"", voice.Value);
		}
	}
}
