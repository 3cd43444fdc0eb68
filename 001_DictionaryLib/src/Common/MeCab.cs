/*
 * Wraps an NMeCab tagger loaded with the IPA dictionary plus any given user dictionaries, and
 * lazily yields the nodes parsed from a text, skipping those whose CharType is zero.
 */
using NMeCab;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DictionaryLib.Common {
    public class MeCab {
        private MeCabTagger mecab;
        public MeCab(params string[] userDicPaths) {
            this.mecab = MeCabTagger.Create(new MeCabParam() {
                DicDir = MeCabConfig.IpaDic,
                UserDic = userDicPaths.Select(path => Path.ChangeExtension(path, ".dic")).ToArray(),
            });
        }
        public IEnumerable<MeCabNode> Parse(string text) {
            // Parsing runs only when the result is first enumerated, because the method is an
            // iterator.
            var node = mecab.ParseToNode(text);
            while (node != null) {
                if (node.CharType > 0) {
                    yield return node;
                }
                node = node.Next;
            }
        }
    }
}
