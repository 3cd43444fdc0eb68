using Reactive.Bindings;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using East.WordTalker.Common;
using East.WordTalker.Pane;

namespace East.WordTalker.AccessReading
{
	/// <summary>
	/// One book's record and files; a file is requested first and, once ready, downloaded into the documents
	/// folder and added to the favourites.
	/// </summary>
	class DetailContext : NavigatePageContext<DetailPage>
	{
		public BookDetailInfo Detail { get; private set; }
		public ObservableCollection<BookFileInfo> Files { get; } = new ObservableCollection<BookFileInfo>();
		public ReactiveCommand RequestCommand { get; } = new ReactiveCommand();
		public ReactiveCommand DownloadCommand { get; } = new ReactiveCommand();
		public ReactiveCommand BackCommand { get; } = new ReactiveCommand();

		public DetailContext(AccessReadingContext context, Book book) : base(context)
		{
			var client = context.CreateClient();

			Action reload = () =>
			{
				Files.Clear();
				Files.AddRange(client.BookFiles(book.BookId));
			};
			Run(() =>
			{
				Detail = client.BookDetail(book.BookId);
				// Like a search hit, the grade name comes from the cached grade list.
				Detail.Grade = context.Grades.Where(e => e.GradeId == Detail.GradeId).Select(e => e.GradeName).FirstOrDefault();
				reload();
			});

			RequestCommand.Subscribe(o =>
			{
				if (o is BookFileInfo file)
				{
					Run(() =>
					{
						client.RequestDownload(file.BookFileId);
						reload();
					});
				}
			});

			DownloadCommand.Subscribe(o =>
			{
				if (o is BookFileInfo file)
				{
					Run(() =>
					{
						string fullPath = AppPath.GetNewDocumentFullPath(file.FileName);
						File.WriteAllBytes(fullPath, client.Download(file.BookFileId));
						UserSettings.Default.AddFavorite(fullPath);
						MessageBox.Show("ファイルを保存しました。\n\n" + fullPath, Properties.Resources.AppName,
							MessageBoxButton.OK, MessageBoxImage.Information);
					});
				}
			});

			BackCommand.Subscribe(_ => context.GoBack());
		}

		/// <summary>
		/// Runs a service call under the wait cursor; a failure is shown and leaves the page as it is.
		/// </summary>
		static void Run(Action action)
		{
			try
			{
				using (new WaitCursor())
				{
					action();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}
	}
}
