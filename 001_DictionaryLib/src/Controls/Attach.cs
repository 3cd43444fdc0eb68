/*
 * Registers an attached property that lets an InputBindingCollection be assigned to any UIElement
 * from XAML. On each change, the callback clears the element's own bindings and copies in the new
 * ones.
 */
using System.Windows;
using System.Windows.Input;

namespace DictionaryLib.Controls {
	/// <summary>
	/// ここに一覧のXAMLで設定出来ないバインドを設定します
	/// </summary>
	public class Attach {
		/// <summary>
		/// 設定
		/// </summary>
		public static readonly DependencyProperty InputBindingsProperty =
			DependencyProperty.RegisterAttached(
				"InputBindings",										//プロパティ名
				typeof(InputBindingCollection),					//プロパティのタイプ
				typeof(Attach),											//プロパティを持つオブジェクトのタイプ
				new FrameworkPropertyMetadata(					//プロパティのメタデータ
					new InputBindingCollection(),				//既定値(必須)
					(sender, e) => {										//値変更時のコールバック
						// Targets that are not UIElements are ignored. The callback fires only on
						// a change, so the shared default collection is never copied to an
						// element.
						UIElement ctrl = sender as UIElement;
						if (ctrl != null) {
							//値をいったんクリアして・・・
							ctrl.InputBindings.Clear();
							//登録し直す
							ctrl.InputBindings.AddRange((InputBindingCollection)e.NewValue);
						}
					}));
		/// <summary>
		/// 新しいプロパティ設定値
		/// </summary>
		public static InputBindingCollection GetInputBindings(UIElement element) {
			return (InputBindingCollection)element.GetValue(InputBindingsProperty);
		}
		/// <summary>
		/// プロパティ設定値
		/// </summary>
		public static void SetInputBindings(UIElement element, InputBindingCollection inputBindings) {
			element.SetValue(InputBindingsProperty, inputBindings);
		}
	}
}
