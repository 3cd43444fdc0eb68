// Strongly typed access to Resources.resx, in the shape of the designer file Visual Studio generates.
namespace East.WordTalker.Properties {
    using System.Drawing;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。</summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("East.WordTalker.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AppName => ResourceManager.GetString("AppName", resourceCulture);
        internal static string ActivationTitle => ResourceManager.GetString("ActivationTitle", resourceCulture);
        internal static string ActivationFinished => ResourceManager.GetString("ActivationFinished", resourceCulture);
        internal static string ActivationFailed => ResourceManager.GetString("ActivationFailed", resourceCulture);
        internal static string SampleText => ResourceManager.GetString("SampleText", resourceCulture);
        internal static string EnglishSampleText => ResourceManager.GetString("EnglishSampleText", resourceCulture);

        internal static Bitmap highlightOrange => (Bitmap)ResourceManager.GetObject("highlightOrange", resourceCulture);
        internal static Bitmap highlightYellow => (Bitmap)ResourceManager.GetObject("highlightYellow", resourceCulture);
        internal static Bitmap highlightGreen => (Bitmap)ResourceManager.GetObject("highlightGreen", resourceCulture);
        internal static Bitmap highlightLightGreen => (Bitmap)ResourceManager.GetObject("highlightLightGreen", resourceCulture);
        internal static Bitmap highlightBlue => (Bitmap)ResourceManager.GetObject("highlightBlue", resourceCulture);
        internal static Bitmap highlightLightBlue => (Bitmap)ResourceManager.GetObject("highlightLightBlue", resourceCulture);
        internal static Bitmap highlightPink => (Bitmap)ResourceManager.GetObject("highlightPink", resourceCulture);
        internal static Bitmap highlightDarkGray => (Bitmap)ResourceManager.GetObject("highlightDarkGray", resourceCulture);
        internal static Bitmap highlightLightGray => (Bitmap)ResourceManager.GetObject("highlightLightGray", resourceCulture);
        internal static Bitmap highlightWhite => (Bitmap)ResourceManager.GetObject("highlightWhite", resourceCulture);
        internal static Bitmap fontWhite => (Bitmap)ResourceManager.GetObject("fontWhite", resourceCulture);
        internal static Bitmap fontBlack => (Bitmap)ResourceManager.GetObject("fontBlack", resourceCulture);
        internal static Bitmap fontGray => (Bitmap)ResourceManager.GetObject("fontGray", resourceCulture);
        internal static Bitmap fontNavi => (Bitmap)ResourceManager.GetObject("fontNavi", resourceCulture);
        internal static Bitmap fontOrange => (Bitmap)ResourceManager.GetObject("fontOrange", resourceCulture);
        internal static Bitmap fontYellow => (Bitmap)ResourceManager.GetObject("fontYellow", resourceCulture);
        internal static Bitmap fontPurple => (Bitmap)ResourceManager.GetObject("fontPurple", resourceCulture);
        internal static Bitmap fontBlue => (Bitmap)ResourceManager.GetObject("fontBlue", resourceCulture);
        internal static Bitmap fontRed => (Bitmap)ResourceManager.GetObject("fontRed", resourceCulture);
        internal static Bitmap backgroundWhite => (Bitmap)ResourceManager.GetObject("backgroundWhite", resourceCulture);
        internal static Bitmap backgroundBlack => (Bitmap)ResourceManager.GetObject("backgroundBlack", resourceCulture);
        internal static Bitmap backgroundGray => (Bitmap)ResourceManager.GetObject("backgroundGray", resourceCulture);
        internal static Bitmap backgroundCreamYellow => (Bitmap)ResourceManager.GetObject("backgroundCreamYellow", resourceCulture);
        internal static Bitmap backgroundRed => (Bitmap)ResourceManager.GetObject("backgroundRed", resourceCulture);
        internal static Bitmap backgroundBlue => (Bitmap)ResourceManager.GetObject("backgroundBlue", resourceCulture);
        internal static Bitmap backgroundPurple => (Bitmap)ResourceManager.GetObject("backgroundPurple", resourceCulture);
        internal static Bitmap backgroundGreen => (Bitmap)ResourceManager.GetObject("backgroundGreen", resourceCulture);
        internal static Bitmap backgroundPink => (Bitmap)ResourceManager.GetObject("backgroundPink", resourceCulture);
        internal static Bitmap backgroundBeige => (Bitmap)ResourceManager.GetObject("backgroundBeige", resourceCulture);
    }
}
