/*
 * Reads MeCab settings from the executable's configuration file, which is opened once at type
 * initialization, and resolves each path against the application base directory. Every property
 * reads its setting again on each access.
 */
using System;
using System.Configuration;
using System.IO;
using System.Text;

namespace DictionaryLib.Common {
	/// <summary>
	/// appconfigを読んでMeCab関係の設定情報を取得する
	/// </summary>
	public class MeCabConfig {
		public static string LibMeCab {
			get {
				var src = conf.AppSettings.Settings["MeCab.LibMeCab"].Value;
				if (System.Environment.Is64BitProcess) {
					// In a 64-bit process the last four characters are replaced, so libmecab.dll
					// becomes libmecab64.dll.
					src = src.Substring(0, src.Length - 4) + "64.dll";
				}
				return GetFullPath(src);
			}
		}

		public static string IndexExe => GetFullPath(conf.AppSettings.Settings["MeCab.IndexExe"].Value);
		public static string IpaDic => GetFullPath(conf.AppSettings.Settings["MeCab.IpaDic"].Value);
		public static string IpaDicSource => GetFullPath(conf.AppSettings.Settings["MeCab.IpaDicSource"].Value);
		public static Encoding Encoding => Encoding.GetEncoding(conf.AppSettings.Settings["MeCab.Encoding"].Value);

		static Configuration conf = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

		static string GetFullPath(string relative) {
			return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relative));
		}
	}
}
