/*
 * Wraps the native MeCab library. The static constructor loads the DLL named in MeCabConfig once
 * per process and reads the text encoding. Each instance builds a command line and creates its own
 * native tagger, ParseToText sends text through that tagger and turns the returned output into
 * LibMeCabResults, and Dispose destroys it. Native functions are looked up by delegate type from
 * the shared module on every call.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.ComponentModel;

namespace DictionaryLib.Common {
	/// <summary>
	/// libmecabの薄いラッパー
	///	このクラスはUTF-8環境下でのlibmecab.dllの呼び出しを想定しています
	/// </summary>
	public class LibMeCab :IDisposable {
		public const string Unknown = "UNK";
		static UnmanagedLibrary module = new UnmanagedLibrary();
		static Encoding encoding;
		IntPtr mecab;

		/// <summary>
		/// クラスコンストラクタ
		/// </summary>
		static LibMeCab() {
			// Loading happens once, before any instance exists; every delegate lookup below
			// depends on it.
			module.Load(MeCabConfig.LibMeCab);

			encoding = MeCabConfig.Encoding;
		}

		/// <summary>
		/// インスタンスコンストラクタ
		/// </summary>
		public LibMeCab(string userDicPath = null)
			: this(MeCabConfig.IpaDic, userDicPath) {
		}

		/// <summary>
		/// インスタンスコンストラクタ
		/// </summary>
		public LibMeCab(string dicPath, string userDicPath) {
			var args = new StringBuilder();

			// mecabrc is expected beside the loaded DLL, and every path is passed in short form,
			// giving for example " -r <rc> -d <dic> --unk-feature=UNK", with -u added only when a
			// user dictionary is given.
			var rcfile = Path.Combine(Path.GetDirectoryName(module.DllPath), "mecabrc");
			args.AppendFormat(" -r {0}", GetShortPath(rcfile));
			args.AppendFormat(" -d {0}", GetShortPath(dicPath));
			if (!string.IsNullOrEmpty(userDicPath)) {
				args.AppendFormat(" -u {0}", GetShortPath(userDicPath));
			}
			// Unknown words get the feature UNK, which LibMeCabNode.IsUnknown compares against the
			// first feature.
			args.Append(" --unk-feature=" + LibMeCab.Unknown);

			mecab = module.GetProcAddress<mecab_new2>()(args.ToString());
		}

		/// <summary>
		/// リソースを解放します
		/// </summary>
		public void Dispose() {
			// Zeroing the handle makes a second Dispose do nothing.
			if (mecab != IntPtr.Zero) {
				module.GetProcAddress<mecab_destroy>()(mecab);
				mecab = IntPtr.Zero;
			}
		}

		/// <summary>
		/// 文字列を分析します
		/// </summary>
		public LibMeCabResults ParseToText(string text) {
			if (text == null) {
				throw new ArgumentNullException("text");
			}

			// The text is encoded with the configured encoding, which must match the dictionary's, and ends
			// with the zero that the native parser stops at.
			var ptr = module.GetProcAddress<mecab_sparse_tostr>()(mecab, encoding.GetBytes(text + "\0"));
			// The length excludes the terminating zero, and the minus one also leaves out the last
			// byte before it.
			var bytes = new byte[MarshalGetLength(ptr) - 1];
			Marshal.Copy(ptr, bytes, 0, bytes.Length);
			return new LibMeCabResults(encoding.GetString(bytes));
		}

		/// <summary>
		/// ポインタの先のC++ null終端文字列の長さを取得する
		/// </summary>
		int MarshalGetLength(IntPtr ptr) {
			int i = 0;
			// Counts bytes up to the first zero; a buffer holding 'a', 'b', 0 gives 2.
			while (Marshal.ReadByte(ptr, i) > 0) {
				i++;
			}
			return i;
		}

		/// <summary>
		///	長いファイルパスが秘石字では通らないので短いパス表記に変換する
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		static extern int GetShortPathName(
			string longPath,
			StringBuilder shortPathBuffer,
			int bufferSize);

		/// <summary>
		/// 短いファイル名形式に変換する
		/// </summary>
		static string GetShortPath(string path) {
			var buff = new StringBuilder(260);
			if (GetShortPathName(path, buff, buff.Capacity) == 0) {
				throw new Win32Exception("短いパス名の取得に失敗しました。");
			}
			return buff.ToString();
		}

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		delegate IntPtr mecab_new2(string arg);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		delegate void mecab_destroy(IntPtr m);
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		delegate IntPtr mecab_sparse_tostr(IntPtr m, Byte[] str);
	}
}
