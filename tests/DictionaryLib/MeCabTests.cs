/*
 * Checks MeCab parsing and its helpers. Parse splits Japanese text into nodes whose surfaces,
 * readings and leading blanks are checked. LibMeCabResults reads raw tab-separated analyser output
 * that ends in EOS, and two string extensions are tried on small inputs.
 */
using System.Linq;
using DictionaryLib.Common;
using Xunit;

namespace East.WordTalker.Tests {
	public class MeCabTests {
		[Fact]
		public void ParseGivesWordsWithReadings() {
			var nodes = new MeCab().Parse("本日は晴天なり。").ToList();

			Assert.Equal(new[] { "本日", "は", "晴天", "なり", "。" }, nodes.Select(n => n.Surface));
			// Readings are compared after ToHiragana. With no user dictionary loaded,
			// GetReadingText is null even for a word that has a reading.
			Assert.Equal("ほんじつ", nodes[0].GetYomi().ToHiragana());
			Assert.Equal("せいてん", nodes[2].GetYomi().ToHiragana());
			// Only the two kanji words count as yomi words, not は, なり or the full stop.
			Assert.Equal(new[] { true, false, true, false, false }, nodes.Select(n => n.IsYomiWord()));
			Assert.Null(nodes[0].GetReadingText());
		}

		[Fact]
		public void LeadingBlanksAreCountedBeforeTheWord() {
			var nodes = new MeCab().Parse("本日は  晴天").ToList();

			// LLength counts the blanks before a node. 晴天 follows two spaces, so it gives 2, and
			// GetFullSurface puts them back in front, so the joined full surfaces rebuild the
			// input exactly.
			Assert.Equal(0, nodes[0].LLength());
			Assert.Equal(2, nodes[2].LLength());
			Assert.Equal("  晴天", nodes[2].GetFullSurface());
			Assert.Equal("本日は  晴天", string.Concat(nodes.Select(n => n.GetFullSurface())));
		}

		[Fact]
		public void LibMeCabOutputIsSplitIntoNodes() {
			// Each line is a surface, a tab and comma-separated features, and the reading is the
			// eighth feature. The EOS line is not a node, so Count is 2. The one-feature UNK line
			// is unknown and has no Reading.
			var results = new LibMeCabResults("本日\t名詞,副詞可能,*,*,*,*,本日,ホンジツ,ホンジツ\nｘ\tUNK\nEOS");

			Assert.Equal(2, results.Count);
			Assert.Equal("本日", results[0].Surface);
			Assert.Equal("名詞", results[0].Class);
			Assert.Equal("ホンジツ", results[0].Reading);
			Assert.False(results[0].IsUnknown);
			Assert.True(results[1].IsUnknown);
			Assert.Null(results[1].Reading);
		}

		[Fact]
		public void LibMeCabRejectsEmptyLines() {
			// An empty input and a blank line before EOS both throw ArgumentException.
			Assert.Throws<System.ArgumentException>(() => new LibMeCabResults(""));
			Assert.Throws<System.ArgumentException>(() => new LibMeCabResults("本日\t名詞\n\nEOS"));
		}

		[Fact]
		public void StringHelpers() {
			// The tab, the space and the newline each become a full-width space.
			Assert.Equal("a　b　c　", "a\tb c\n".ReplaceWhiteSpace());
			// The result is the length of the shared ending: 食べる and 見る share only る, so 1, and an
			// empty string gives 0.
			Assert.Equal(1, "食べる".CountEnds("見る"));
			Assert.Equal(0, "".CountEnds("見る"));
		}
	}
}
