/*
 * Turns the icon the shell associates with a file into a WPF ImageSource, returning null for a
 * missing file. Int32Rect.Empty asks for the whole icon without cropping.
 */
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace East.WordTalker.Common
{
	/// <summary>
	/// 画像を扱うヘルパーです。
	/// </summary>
	public static class Images
	{
		/// <summary>
		/// ファイルに関連付けられたアイコンを取得します。ファイルが無い場合は null です。
		/// </summary>
		public static ImageSource GetIconImage(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			using (var icon = Icon.ExtractAssociatedIcon(path))
			{
				return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			}
		}
	}
}
