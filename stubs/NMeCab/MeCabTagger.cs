// Stand-in for NMeCab (LibNMeCab), which no package registry here serves. It has only the members
// that DictionaryLib calls and hands the analysis on to Debian's libmecab (libmecab.so.2) through
// P/Invoke. Lengths are counted in UTF-16 characters, as the managed callers expect.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace NMeCab {
	/// <summary>
	/// 解析のパラメータ
	/// </summary>
	public class MeCabParam {
		public string DicDir { get; set; }
		public string[] UserDic { get; set; } = new string[0];
	}

	/// <summary>
	/// 形態素のノード
	/// </summary>
	public class MeCabNode {
		public string Surface { get; set; }
		public string Feature { get; set; }
		public int Length { get; set; }
		public int RLength { get; set; }
		public uint CharType { get; set; }
		public MeCabNode Next { get; set; }
	}

	/// <summary>
	/// libmecab に解析を渡す
	/// </summary>
	public class MeCabTagger {
		const string Lib = "libmecab.so.2";
		IntPtr mecab;

		MeCabTagger(IntPtr mecab) {
			this.mecab = mecab;
		}

		public static MeCabTagger Create(MeCabParam param) {
			var args = new List<string> { "mecab" };
			if (!string.IsNullOrEmpty(param.DicDir)) {
				args.Add("-d");
				args.Add(param.DicDir);
			}
			var userDic = (param.UserDic ?? new string[0]).Where(s => !string.IsNullOrEmpty(s)).ToArray();
			if (userDic.Length > 0) {
				args.Add("-u");
				args.Add(string.Join(",", userDic));
			}
			var mecab = mecab_new(args.Count, args.ToArray());
			if (mecab == IntPtr.Zero) {
				throw new ArgumentException(Marshal.PtrToStringAnsi(mecab_strerror(IntPtr.Zero)));
			}
			return new MeCabTagger(mecab);
		}

		/// <summary>
		/// 文字列を解析して先頭(BOS)のノードを返す
		/// </summary>
		public MeCabNode ParseToNode(string text) {
			var bytes = Encoding.UTF8.GetBytes(text + "\0");
			var buffer = Marshal.AllocHGlobal(bytes.Length);
			try {
				Marshal.Copy(bytes, 0, buffer, bytes.Length);
				MeCabNode first = null, last = null;
				lock (this) {
					for (var ptr = mecab_sparse_tonode(this.mecab, buffer); ptr != IntPtr.Zero;) {
						var raw = (mecab_node_t)Marshal.PtrToStructure(ptr, typeof(mecab_node_t));
						var node = new MeCabNode {
							Surface = ReadUtf8(raw.surface, raw.length),
							Feature = ReadUtf8(raw.feature, -1),
							CharType = raw.char_type,
						};
						var blank = ReadUtf8(raw.surface - (raw.rlength - raw.length), raw.rlength - raw.length);
						node.Length = node.Surface.Length;
						node.RLength = node.Length + blank.Length;
						if (last == null) {
							first = node;
						} else {
							last.Next = node;
						}
						last = node;
						ptr = raw.next;
					}
				}
				return first;
			} finally {
				Marshal.FreeHGlobal(buffer);
			}
		}

		static string ReadUtf8(IntPtr ptr, int length) {
			if (ptr == IntPtr.Zero) {
				return "";
			}
			if (length < 0) {
				for (length = 0; Marshal.ReadByte(ptr, length) != 0; length++) { }
			}
			var bytes = new byte[length];
			Marshal.Copy(ptr, bytes, 0, length);
			return Encoding.UTF8.GetString(bytes);
		}

		[StructLayout(LayoutKind.Sequential)]
		struct mecab_node_t {
			public IntPtr prev, next, enext, bnext, rpath, lpath, surface, feature;
			public uint id;
			public ushort length, rlength, rcAttr, lcAttr, posid;
			public byte char_type, stat, isbest;
			public float alpha, beta, prob;
			public short wcost;
			public long cost;
		}

		[DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr mecab_new(int argc, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] string[] argv);
		[DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr mecab_strerror(IntPtr mecab);
		[DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr mecab_sparse_tonode(IntPtr mecab, IntPtr str);
	}
}
