/*
 * Describes one downloadable file of a book. BookTitle strips the file's own extension from Title,
 * and FileName rebuilds the name with the format in lower case. The enum gives each Status code a
 * Japanese label for display.
 */
using System.ComponentModel.DataAnnotations;

namespace East.WordTalker.AccessReading
{
	public class BookFileInfo
	{
		public string BookId { get; set; }
		public string BookFileId { get; set; }
		public string Title { get; set; }
		public string FileFormat { get; set; }
		public bool RubiExists { get; set; }
		public bool ImageExists { get; set; }
		public string FileQuality { get; set; }
		public int Status { get; set; }

		public bool IsReady
		{
			// Only status 2 counts as not ready; any other value, including ones outside the enum
			// such as 0, makes IsReady true.
			get { return Status != (int)BookFileStatus.InProgress; }
		}

		public string BookTitle
		{
			get
			{
				// Comparison ignores case, so "Book.DOCX" with format "docx" drops the last five
				// characters, the dot included.
				if (Title.ToLower().EndsWith("." + FileFormat.ToLower()))
				{
					return Title.Substring(0, Title.Length - FileFormat.Length - 1);
				}
				return Title;
			}
		}

		public string FileName
		{
			get { return string.Format("{0}.{1}", BookTitle, FileFormat.ToLower()); }
		}
	}

	public enum BookFileStatus
	{
		[Display(Name = "ダウンロード要求可")]
		CanRequest = 1,
		[Display(Name = "ダウンロード準備中")]
		InProgress = 2,
		[Display(Name = "ダウンロード可能")]
		CanDownload = 3,
		[Display(Name = "ダウンロード再要求可能")]
		CanReRequest = 4,
		[Display(Name = "ダウンロード要求失敗")]
		RequestFailed = 5,
	}
}
