/*
 * Gives view models a PropertyChanged event; NotifyPropertyChanged raises it with the given name
 * and does nothing while nobody is subscribed.
 */
using System.ComponentModel;

namespace East.WordTalker.Common
{
	/// <summary>
	/// プロパティの変更を通知するビューモデルの基底クラスです。
	/// </summary>
	public abstract class BaseViewModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged(string propertyName)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
