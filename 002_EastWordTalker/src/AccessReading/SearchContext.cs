/*
 * View model for the search page. It searches Docx files by keyword, kind and grade and keeps the
 * full result in searchResult. PageNumber then drives both the ten-item slice shown in BookList
 * and whether each paging command is enabled. Detail, logout and network errors navigate away
 * through the shared context.
 */
using Reactive.Bindings;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using East.WordTalker.Common;

namespace East.WordTalker.AccessReading
{
	class SearchContext : Common.NavigatePageContext<SearchPage>
	{
		const int CountPerPage = 10;
		public ReactiveProperty<BookKinds> BookKind { get; } = new ReactiveProperty<BookKinds>(BookKinds.All,
			ReactivePropertyMode.DistinctUntilChanged);
		public ReactiveProperty<string> Keyword { get; } = new ReactiveProperty<string>();
		public ObservableCollection<Grade> Grades { get; } = new ObservableCollection<Grade>();
		public ReactiveProperty<Grade> SelectedGrade { get; } = new ReactiveProperty<Grade>();
		public ReactiveCommand SearchCommand { get; } = new ReactiveCommand();
		public ReactiveCommand DetailCommand { get; } = new ReactiveCommand();
		public ReactiveCommand LogoutCommand { get; } = new ReactiveCommand();
		public ReactiveCommand FirstPageCommand { get; } = new ReactiveCommand();
		public ReactiveCommand PrevPageCommand { get; } = new ReactiveCommand();
		public ReactiveCommand NextPageCommand { get; } = new ReactiveCommand();
		public ReactiveCommand LastPageCommand { get; } = new ReactiveCommand();
		public ObservableCollection<Book> BookList { get; } = new ObservableCollection<Book>();
		public ReactiveProperty<int> PageNumber { get; } = new ReactiveProperty<int>();
		public ReactiveProperty<int> MaxPage { get; } = new ReactiveProperty<int>();
		List<Book> searchResult = new List<Book>();

		public SearchContext(AccessReadingContext context) : base(context)
		{
			var client = context.CreateClient();
			// Grades are fetched once and cached on the shared context, so returning to this page
			// reuses them.
			if (context.Grades.Count == 0)
			{
				context.Grades.AddRange(client.Grades());
			}
			Grades = context.Grades;

			// Needs at least one grade, because Last throws on an empty list.
			SelectedGrade.Value = Grades.Last();

			SearchCommand.Subscribe(_ =>
			{
				try
				{
					using (new Common.WaitCursor())
					{
						searchResult = client.SearchBook(Keyword.Value, BookKind.Value, SelectedGrade.Value, FileFormat.Docx, true);
						// The grade name is looked up by GradeId; an unknown id leaves Grade null.
						searchResult.ForEach(item => item.Grade = Grades.Where(e => e.GradeId == item.GradeId).Select(e => e.GradeName).FirstOrDefault());
					}
				}
				catch (System.Net.Http.HttpRequestException ex)
				{
					// Returns early, so paging keeps showing the previous results.
					context.Navigate(new NetworkUnavailableContext(context, ex.Message));
					return;
				}
				catch (AccessReadingException ex)
				{
					MessageBox.Show(ex.Message, Properties.Resources.AppName,
						MessageBoxButton.OK, MessageBoxImage.Asterisk);
					searchResult = new List<Book>();
				}
				if (searchResult.Count > 0)
				{
					// This is ceiling division: 23 results give 2 + 1 = 3 pages, 20 give exactly
					// 2. MaxPage is set before PageNumber because the paging commands read it when
					// PageNumber changes.
					MaxPage.Value = (searchResult.Count / CountPerPage) + (searchResult.Count % CountPerPage == 0 ? 0 : 1);
					PageNumber.Value = 1;
				}
				else
				{
					MaxPage.Value = 0;
					PageNumber.Value = 0;
				}
				// PageNumber skips repeated values, so a new search landing on page 1 again would
				// not refresh the list without this forced notification. It also re-evaluates the
				// paging commands.
				PageNumber.ForceNotify();
			});

			// Replaces the command instances so that each enable state follows PageNumber; with no
			// results (page 0) all paging is disabled.
			FirstPageCommand = PageNumber.Select(n => n > 1).ToReactiveCommand();
			FirstPageCommand.Subscribe(_ =>
			{
				PageNumber.Value = 1;
			});

			PrevPageCommand = PageNumber.Select(n => n > 1).ToReactiveCommand();
			PrevPageCommand.Subscribe(_ =>
			{
				PageNumber.Value = Math.Max(PageNumber.Value - 1, 1);
			});

			NextPageCommand = PageNumber.Select(n => n > 0 && n < MaxPage.Value).ToReactiveCommand();
			NextPageCommand.Subscribe(_ =>
			{
				PageNumber.Value = Math.Min(PageNumber.Value + 1, MaxPage.Value);
			});

			LastPageCommand = PageNumber.Select(n => n > 0 && n < MaxPage.Value).ToReactiveCommand();
			LastPageCommand.Subscribe(_ =>
			{
				PageNumber.Value = MaxPage.Value;
			});

			DetailCommand.Subscribe(o =>
			{
				if (o is Book)
				{
					using (new Common.WaitCursor())
					{
						context.Navigate(new DetailContext(context, o as Book));
					}
				}
			});

			LogoutCommand.Subscribe(_ =>
			{
				context.Credential.Clear();
				context.Navigate(new LoginContext(context));
			});

			// Shows one page slice: page 3 of 23 results skips 20 and takes the last 3, and page 0
			// clears the list.
			PageNumber.Subscribe(number =>
			{
				BookList.Clear();
				if (number > 0)
				{
					BookList.AddRange(searchResult.Skip((number - 1) * CountPerPage).Take(CountPerPage));
				}
			});
		}
	}
}
