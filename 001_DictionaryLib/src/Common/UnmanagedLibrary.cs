/*
 * Loads a native DLL through kernel32 and turns its exports into delegates, looking each one up by
 * the delegate type's own name. Load must succeed before GetProcAddress is called, since the
 * module handle stays zero until then.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DictionaryLib.Common {
	/// <summary>
	/// アンマネージDLLを読み込んで関数を取り出す
	/// </summary>
	public class UnmanagedLibrary {
		IntPtr module;

		/// <summary>
		/// 読み込んだDLLのパス
		/// </summary>
		public string DllPath { get; private set; }

		/// <summary>
		/// DLLを読み込みます
		/// </summary>
		public void Load(string path) {
			this.module = LoadLibrary(path);
			if (this.module == IntPtr.Zero) {
				// SetLastError on the import lets GetLastWin32Error report why loading failed, and
				// DllPath is set only after success.
				throw new Win32Exception(Marshal.GetLastWin32Error(), path);
			}
			this.DllPath = path;
		}

		/// <summary>
		/// デリゲート型の名前の関数を取り出します
		/// </summary>
		public TDelegate GetProcAddress<TDelegate>() where TDelegate : class {
			var proc = GetProcAddress(this.module, typeof(TDelegate).Name);
			if (proc == IntPtr.Zero) {
				throw new Win32Exception(Marshal.GetLastWin32Error(), typeof(TDelegate).Name);
			}
			// The cast goes through object because a Delegate cannot be cast straight to a
			// class-constrained type parameter.
			return (TDelegate)(object)Marshal.GetDelegateForFunctionPointer(proc, typeof(TDelegate));
		}

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		static extern IntPtr LoadLibrary(string path);
		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		static extern IntPtr GetProcAddress(IntPtr module, string name);
	}
}
