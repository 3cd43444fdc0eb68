/*
 * WPF user-control code-behind whose constructor builds the panel's content from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Reactive.Linq;
using DictionaryLib;

namespace East.WordTalker.AccessReading
{
	/// <summary>
	/// AccessReadingPanel.xaml の相互作用ロジック
	/// </summary>
	public partial class AccessReadingPanel : UserControl
    {
        public AccessReadingPanel()
        {
            // Loads the XAML layout; without this call the panel shows nothing.
            this.InitializeComponent();
        }
    }
}
