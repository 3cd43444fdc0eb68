/*
 * Sample data for the search page designer. Property<T> mimics the Value member of the real
 * reactive properties, so the page's bindings resolve without the live view model.
 */
using System.Collections.Generic;

namespace East.WordTalker.AccessReading
{
	class SearchPageDesignData
	{
		public class Property<T>
		{
			public T Value { get; set; }
		}
		public Property<BookKinds> BookKind { get; } = new Property<BookKinds>();
		public Property<string> Keyword { get; } = new Property<string>();
		public List<Grade> Grades { get; set; }
		public List<Book> BookList { get; set; }

		public SearchPageDesignData()
		{
			BookKind.Value = BookKinds.Textbook;
			Keyword.Value = "キーワード";
		}
	}
}
