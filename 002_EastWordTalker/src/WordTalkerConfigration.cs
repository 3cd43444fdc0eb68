using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

namespace East.WordTalker
{
    public class WordTalkerConfigration : ConfigurationSection
    {
        public static WordTalkerConfigration GetConfigration()
        {
            // GetSection returns null when the configuration has no "wordtalker" section, so
            // callers get null in that case. The cast fails if the section is declared with a
            // different handler type.
            return (WordTalkerConfigration)ConfigurationManager.GetSection("wordtalker");
        }

        [ConfigurationProperty("detectors")]
        public WordTalkerLanguageDetectorCollection Detectors
        {
            get { return (WordTalkerLanguageDetectorCollection)this["detectors"]; }
            set { this["detectors"] = value; }
        }
    }

    [ConfigurationCollection(typeof(WordTalkerLanguageDetectorElement))]
    public class WordTalkerLanguageDetectorCollection : ConfigurationElementCollection
    {
        public System.Collections.Generic.IEnumerable<WordTalkerLanguageDetectorElement> Elements
        {
            get { return this.Cast<WordTalkerLanguageDetectorElement>(); }
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                // With BasicMap, children appear directly as <detector> elements, without add,
                // remove or clear tags.
                return ConfigurationElementCollectionType.BasicMap;
            }
        }

        protected override string ElementName
        {
            get
            {
                return "detector";
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new WordTalkerLanguageDetectorElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // The lang attribute is the identity of each detector within the collection.
            return ((WordTalkerLanguageDetectorElement)element).Language;
        }
    }

    /// <summary>
    /// A detector is itself a collection made of its lang attribute plus &lt;codepoint&gt;
    /// children.
    /// </summary>
    [ConfigurationCollection(typeof(WordTalkerCodePointElement))]
    public class WordTalkerLanguageDetectorElement : ConfigurationElementCollection
    {
        [ConfigurationProperty("lang", IsRequired=true, IsKey=true)]
        public string Language
        {
            get { return (string)this["lang"]; }
            set { this["lang"] = value; }
        }

        public string RegexPattern
        {
            // Concatenates every entry's CodePoint in enumeration order inside one pair of
            // brackets. With no entries it yields "[]".
            get { return string.Format("[{0}]", string.Join("", Elements.Select(e => e.CodePoint))); }
        }

        public System.Collections.Generic.IEnumerable<WordTalkerCodePointElement> Elements
        {
            get { return this.Cast<WordTalkerCodePointElement>(); }
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                return ConfigurationElementCollectionType.BasicMap;
            }
        }

        protected override string ElementName
        {
            get
            {
                return "codepoint";
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new WordTalkerCodePointElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // The name attribute identifies each codepoint entry within its detector.
            return ((WordTalkerCodePointElement)element).Name;
        }
    }

    [DebuggerDisplay("Name = {Name}, Value = {Value}, IsValid = {IsValid}")]
    public class WordTalkerCodePointElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired=true, IsKey=true)]
        public string Name
        {
            get { return (string)this["name"]; }
            set { this["name"] = value; }
        }

        [ConfigurationProperty("value", IsRequired=true)]
        public string Value
        {
            get { return (string)this["value"]; }
            set { this["value"] = value; }
        }

        /// <summary>
        /// Accepts exactly four hex digits, or two such groups joined by a hyphen for a range, e.g.
        /// "3040-309F". A null value is treated as empty and fails.
        /// </summary>
        public bool IsValid { get { return Regex.IsMatch((Value ?? string.Empty), @"^[0-9a-fA-F]{4}(?:\-[0-9a-fA-F]{4})?$"); } }
        public string CodePoint { get { return Regex.Replace((Value ?? string.Empty), @"[0-9a-fA-F]{4}", m => @"\u" + m.Value); } }
    }
}
