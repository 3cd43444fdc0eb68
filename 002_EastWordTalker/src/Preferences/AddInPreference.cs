/*
 * Holds the add-in's per-user settings on top of the reading settings it inherits, reading and
 * writing each one through a value provider when the property is used, with nothing cached. The
 * static constructor builds the single CurrentUser instance over a registry provider rooted at
 * SubKey. Both these values and the inherited reading values therefore live under that one key of
 * the current user. Each getter passes a default that comes back while no value has been stored,
 * and each setter writes at once. The array setters store an empty array in place of null.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Configuration.Provider;


namespace East.WordTalker.Preferences
{
    /// <summary>
    /// アドイン設定を扱うクラスです。
    /// </summary>
    public class AddInPreference : ReadingPreference
    {
        /// <summary>
        /// Registry path under the current user's hive; the Speaker1, Speaker2 and English settings
        /// of the base class become child keys below it through GetProvider.
        /// </summary>
        const string SubKey = @"Software\East\WordTalker";

        IPreferenceValueProvider provider;

        /// <summary>
        /// The same provider goes to the base class and to this field, so add-in values and reading
        /// values share one store.
        /// </summary>
        public AddInPreference(IPreferenceValueProvider provider)
            : base(provider)
        {
            this.provider = provider;
        }

        static AddInPreference()
        {
            // Runs once, before the type is first used, so CurrentUser is ready when any code
            // reads it.
            CurrentUser = new AddInPreference(new RegistryValueProvider(SubKey));
        }

        /// <summary>
        /// 現在のユーザの設定情報を取得します。
        /// </summary>
        public static AddInPreference CurrentUser
        {
            get;
            // Only the static constructor assigns this, so every caller shares one instance.
            private set;
        }

        /// <summary>
        /// 処理中のハイライト色を取得または設定します。
        /// </summary>
        public WdColor HighlightColor
        {
            get
            {
                // A WdColor is an enum, so the registry provider keeps it as a DWORD number;
                // Yellow comes back while nothing is stored.
                return this.provider.GetValue<WdColor>("HighlightColor", HighlightColors.Yellow);
            }
            set
            {
                this.provider.SetValue<WdColor>("HighlightColor", value);
            }
        }

        /// <summary>
        /// 処理中の単語のハイライト色を取得または設定します。
        /// </summary>
        public WdColor HighlightWordColor
        {
            get
            {
                return this.provider.GetValue<WdColor>("HighlightWordColor", HighlightColors.Orange);
            }
            set
            {
                this.provider.SetValue<WdColor>("HighlightWordColor", value);
            }
        }

        /// <summary>
        /// 処理中の文単位のハイライト時に利用するテキスト色を取得または設定します。
        /// </summary>
        public WdColor HighlightTextColor
        {
            get
            {
                return this.provider.GetValue<WdColor>("HighlightTextColor", TextColors.Black);
            }
            set
            {
                this.provider.SetValue<WdColor>("HighlightTextColor", value);
            }
        }

        /// <summary>
        /// 処理中の単語単位のハイライトを行う場合はtrueを取得または設定します。
        /// </summary>
        public bool WordHighlight
        {
            get
            {
                return this.provider.GetValue<bool>("WordHighlight", true);
            }
            set
            {
                this.provider.SetValue<bool>("WordHighlight", value);
            }
        }

        /// <summary>
        /// 教科書ルビ自動割当機能を取得または設定します。
        /// </summary>
        public AutoPhoneticGuide AutoPhoneticGuide
        {
            get
            {
                // The type argument is inferred from the default, so this still takes the
                // provider's enum path.
                return this.provider.GetValue("AutoPhoneticGuide", AutoPhoneticGuide.Incremental);
            }
            set
            {
                this.provider.SetValue<AutoPhoneticGuide>("AutoPhoneticGuide", value);
            }
        }
        /// <summary>
        /// リボンタブの表示モードを取得または設定します。
        /// </summary>
        public RibbonMode RibbonMode
        {
            get
            {
                return this.provider.GetValue<RibbonMode>("RibbonMode", Preferences.RibbonMode.Simple);
            }
            set
            {
                this.provider.SetValue<RibbonMode>("RibbonMode", value);
            }
        }
        
        /// <summary>
        /// 初期セットアップ完了の場合はTrueを取得または設定します。
        /// </summary>
        public bool InitialSetup
        {
            get
            {
                return this.provider.GetValue<bool>("InitialSetup", false);
            }
            set
            {
                this.provider.SetValue<bool>("InitialSetup", value);
            }
        }

        /// <summary>
        /// The registry provider keeps this as a yyyyMMddHHmmss string, so precision stops at whole
        /// seconds; MinValue comes back while nothing is stored.
        /// </summary>
        public DateTime LastActivationReminderShown
        {
            get
            {
                return this.provider.GetValue<DateTime>("LastActivationReminderShown", DateTime.MinValue);
            }
            set
            {
                this.provider.SetValue<DateTime>("LastActivationReminderShown", value);
            }
        }

        /// <summary>
        /// お気に入りの読書文書一覧を取得または設定します。
        /// </summary>
        public string[] FavoriteDocuments
        {
            get
            {
                return this.provider.GetValue<string[]>("FavoriteDocuments", new string[0]);
            }
            set
            {
                // A null value is replaced with an empty array, so the getter later returns an
                // empty array rather than null.
                this.provider.SetValue<string[]>("FavoriteDocuments", value ?? new string[0]);
            }
        }

        /// <summary>
        /// ピン止めの読書文書一覧を取得または設定します。
        /// </summary>
        public string[] PinnedDocuments
        {
            get
            {
                return this.provider.GetValue<string[]>("PinnedDocuments", new string[0]);
            }
            set
            {
                this.provider.SetValue<string[]>("PinnedDocuments", value ?? new string[0]);
            }
        }

        /// <summary>
        /// アクセス読解のログイン情報を取得または設定します。
        /// </summary>
        public byte[] AccessReadingLogin
        {
            get
            {
                // Returned as the raw stored bytes; this class does no encoding or decoding of
                // them.
                return this.provider.GetValue<byte[]>("AccessReadingLogin", new byte[0]);
            }
            set
            {
                this.provider.SetValue<byte[]>("AccessReadingLogin", value ?? new byte[0]);
            }
        }

        /// <summary>
        /// DropBoxのログイン情報を取得または設定します。
        /// </summary>
        public byte[] DropBoxUserLogin
        {
            get
            {
                return this.provider.GetValue<byte[]>("DropBoxUserLogin", new byte[0]);
            }
            set
            {
                this.provider.SetValue<byte[]>("DropBoxUserLogin", value ?? new byte[0]);
            }
        }
    }
}
