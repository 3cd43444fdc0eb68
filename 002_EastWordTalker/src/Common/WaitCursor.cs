/*
 * Shows the wait cursor from construction until Dispose, then puts back whatever override cursor
 * was set before, so nested uses unwind correctly.
 */
using System;
using System.Windows.Input;

namespace East.WordTalker.Common
{
	/// <summary>
	/// 破棄されるまで待機カーソルを表示します。
	/// </summary>
	public sealed class WaitCursor : IDisposable
	{
		readonly Cursor previous = Mouse.OverrideCursor;

		public WaitCursor()
		{
			Mouse.OverrideCursor = Cursors.Wait;
		}

		public void Dispose()
		{
			Mouse.OverrideCursor = this.previous;
		}
	}
}
