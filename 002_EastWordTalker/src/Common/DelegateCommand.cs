/*
 * Adapts two delegates to WPF's ICommand, casting the parameter to T. CanExecuteChanged is routed
 * to CommandManager.RequerySuggested, so WPF re-queries CanExecute itself. A null canExecute makes
 * CanExecute throw.
 */
using System;
using System.Windows.Input;

namespace East.WordTalker.Common
{
	/// <summary>
	/// デリゲートで処理と実行可否を与えるコマンドです。
	/// </summary>
	public class DelegateCommand<T> : ICommand
	{
		readonly Action<T> execute;
		readonly Func<T, bool> canExecute;

		public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
		{
			this.execute = execute;
			this.canExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public bool CanExecute(object parameter)
		{
			return this.canExecute((T)parameter);
		}

		public void Execute(object parameter)
		{
			this.execute((T)parameter);
		}
	}
}
