/*
 * Holds an editable copy of a dictionary entry for the edit dialog. It is built empty or from an
 * IWordInfo, and ToWordInfo turns it back into a new WordInfo. While editing, the four feature
 * strings travel together as one MeCabFeature.
 */
using System;
using System.Linq;
using DictionaryLib.Dictionary;

namespace DictionaryLib.Controls {
    public class UserDicEntryContext {
        public UserDicEntryContext() {
            this.Id = Guid.NewGuid();
            this.Feature = MeCabFeature.All.First();
        }

        /// <summary>
        /// Chaining to the parameterless constructor sets a default feature and Id first; info then
        /// overwrites both.
        /// </summary>
        public UserDicEntryContext(IWordInfo info) : this() {
            this.Id = info.Id;
            this.OriginalWord = info.OriginalWord;
            this.Word = info.Word;
            this.Yomi = info.Yomi;
            this.SpeechYomi = info.SpeechYomi;
            this.Feature = new MeCabFeature(info.Feature1, info.Feature2, info.Feature3, info.Feature4);
            this.Note = info.Note;
        }

        public WordInfo ToWordInfo() {
            // Base copies Word and Pronunciation copies Yomi, so a new entry's base form is its
            // word.
            return new WordInfo {
                Id = this.Id,
                OriginalWord = this.OriginalWord,
                Word = this.Word,
                Yomi = this.Yomi,
                SpeechYomi = this.SpeechYomi,
                Feature1 = this.Feature.Feature1,
                Feature2 = this.Feature.Feature2,
                Feature3 = this.Feature.Feature3,
                Feature4 = this.Feature.Feature4,
                Note = this.Note,
                Base = this.Word,
                Pronunciation = this.Yomi,
            };
        }

        /// <summary>
        /// The hash depends only on Id, so an edited copy keeps the same hash.
        /// </summary>
        public override int GetHashCode() {
            return Id.GetHashCode();
        }

        public Guid Id { get; set; }
        public string OriginalWord { get; set; }
        public string Word { get; set; }
        public string Yomi { get; set; }
        public string SpeechYomi { get; set; }
        public MeCabFeature Feature { get; set; }
        public string Note { get; set; }
    }
}
