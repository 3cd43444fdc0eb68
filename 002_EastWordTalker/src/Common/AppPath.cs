/*
 * Builds the add-in's file paths. Per-user data files live in a folder under roaming application
 * data, created on each access if missing, and downloads go to the documents folder.
 */
using System;
using System.IO;

namespace East.WordTalker.Common
{
	/// <summary>
	/// アドインが使うファイルのパスです。
	/// </summary>
	public static class AppPath
	{
		/// <summary>
		/// ユーザーのアプリケーションデータフォルダ（無ければ作成）。
		/// </summary>
		static string DataFolder => Directory.CreateDirectory(Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "East", "WordTalker")).FullName;

		/// <summary>
		/// 資格情報の暗号化に使う RSA 鍵のファイル。
		/// </summary>
		public static string AddinCspFilePath => Path.Combine(DataFolder, "addin.csp");

		/// <summary>
		/// ユーザー読み辞書（CSV）。エクスポートした .dic はその隣に置かれます。
		/// </summary>
		public static string UserDictionaryPath => Path.Combine(DataFolder, "UserDictionary.csv");

		/// <summary>
		/// ダウンロードした文書の保存先をドキュメントフォルダに決めます。同名があれば番号を付けます。
		/// </summary>
		public static string GetNewDocumentFullPath(string fileName)
		{
			var folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
			var path = Path.Combine(folder, fileName);
			// Numbering starts at 2 and keeps the extension: with report.docx taken, the next
			// tries are report (2).docx, then report (3).docx.
			for (var i = 2; File.Exists(path); i++)
			{
				path = Path.Combine(folder, string.Format("{0} ({1}){2}",
					Path.GetFileNameWithoutExtension(fileName), i, Path.GetExtension(fileName)));
			}
			return path;
		}
	}
}
