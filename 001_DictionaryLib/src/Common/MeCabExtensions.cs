/*
 * Extension helpers over parsed MeCab nodes restore the whitespace skipped before a token, read
 * fields from the feature string by position, and decide whether a node's part of speech can serve
 * as a reading word.
 */
using NMeCab;
using NMeCab.Extension;
using System.Linq;
using System.Text;

namespace DictionaryLib.Common {
    public static class MeCabExtensions {
        public static int LLength(this MeCabNode self) {
            // RLength covers the token plus its preceding whitespace, so the difference is the
            // count of skipped leading characters.
            return self.RLength - self.Length;
        }
        public static string GetFullSurface(this MeCabNode self) {
            var sb = new StringBuilder();
            int leadingSpaces = self.RLength - self.Length;
            // Example: RLength 5 and Length 3 put two spaces before the surface.
            for(int i = 0; i < leadingSpaces; i++) {
                sb.Append(" ");
            }
            sb.Append(self.Surface);
            return sb.ToString();
        }
        // 読みだけ
        public static string GetYomi(this MeCabNode self) {
            return self.GetFeatureItem(7);
        }
        // 読みとして使える単語かどうか
        public static bool IsYomiWord(this MeCabNode self) {
            var hinsi = self.GetFeatureItem(0);
            // Any part of speech outside these five names counts as usable.
            if(hinsi == "判定詞" || hinsi == "助動詞" || hinsi == "助詞" || hinsi == "記号" || hinsi == "特殊") {
                return false;
            }
            return true;
        }
        // 読み
        public static string GetReadingText(this MeCabNode self) {
            return self.GetFeatureItem(9);
        }
    }
}
