/*
 * Shows hint text in an empty, unfocused TextBox by replacing its Background with a VisualBrush
 * that draws a gray Label on a Border painted with the original brush. OnAttached saves that
 * original brush, then hooks the size, text and focus events that add or remove the placeholder,
 * and OnDetaching unhooks them. Whether the Background is a VisualBrush is the only record of
 * whether the placeholder is showing, and the size, text and focus-gain handlers test it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace East.WordTalker.ViewHelper
{
    public class PlaceholderBehavior : Behavior<TextBox>
    {
        public static readonly DependencyProperty PlaceholderProperty = DependencyProperty.RegisterAttached("Placeholder", typeof(string), typeof(PlaceholderBehavior));

        /// <summary>
        /// Captured once in OnAttached; every removal of the placeholder restores this brush, and
        /// the placeholder's Border is painted with it.
        /// </summary>
        private Brush background;

        public string Placeholder
        {
            get { return GetValue(PlaceholderProperty) as string; }
            set { SetValue(PlaceholderProperty, value); }
        }

        protected override void OnAttached()
        {
            // This must run before the placeholder is set, or the VisualBrush would be saved as
            // the original.
            background = AssociatedObject.Background;
            // The placeholder shows only on an empty box without focus, as after LostFocus.
            if (String.IsNullOrEmpty(AssociatedObject.Text) && !AssociatedObject.IsFocused)
            {
                AssociatedObject.Background = CreateVisualBrush(Placeholder);
            }
            AssociatedObject.SizeChanged += AssociatedObject_SizeChanged;
            AssociatedObject.TextChanged += AssociatedObject_TextChanged;
            AssociatedObject.GotFocus += AssociatedObject_GotFocus;
            AssociatedObject.LostFocus += AssociatedObject_LostFocus;
        }
        protected override void OnDetaching()
        {
            AssociatedObject.SizeChanged -= AssociatedObject_SizeChanged;
            AssociatedObject.TextChanged -= AssociatedObject_TextChanged;
            AssociatedObject.GotFocus -= AssociatedObject_GotFocus;
            AssociatedObject.LostFocus -= AssociatedObject_LostFocus;
        }

        /// <summary>
        /// The Border starts at the TextBox's Width, which is NaN when no explicit width is set;
        /// following the new size keeps its background spanning the box.
        /// </summary>
        private void AssociatedObject_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var brush = AssociatedObject.Background as VisualBrush;
            var border = brush?.Visual as Border;
            if (border != null) border.Width = e.NewSize.Width;
        }
        private void AssociatedObject_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text set while focused, such as typing, never shows or hides the placeholder; only
            // changes made without focus, for example from a binding, do.
            if (AssociatedObject.IsFocused) return;
            if (String.IsNullOrEmpty(AssociatedObject.Text) && !(AssociatedObject.Background is VisualBrush))
                AssociatedObject.Background = CreateVisualBrush(Placeholder);
            else if (!String.IsNullOrEmpty(AssociatedObject.Text) && AssociatedObject.Background is VisualBrush)
                AssociatedObject.Background = background;
        }
        private void AssociatedObject_GotFocus(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject.Background is VisualBrush)
            {
                AssociatedObject.Background = background;
            }
        }
        /// <summary>
        /// A new brush is built on each focus loss, so a changed Placeholder text shows from then
        /// on.
        /// </summary>
        private void AssociatedObject_LostFocus(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrEmpty(AssociatedObject.Text))
            {
                AssociatedObject.Background = CreateVisualBrush(Placeholder);
            }
        }

        private VisualBrush CreateVisualBrush(string text)
        {
            var border = new Border()
            {
                Width = AssociatedObject.Width,
                Background = background,
                Child = new Label()
                {
                    Content = text,
                    Padding = new Thickness(5),
                    FontFamily = AssociatedObject.FontFamily,
                    FontSize = AssociatedObject.FontSize,
                    Foreground = new SolidColorBrush(Color.FromRgb(187, 187, 187)),
                    VerticalAlignment = VerticalAlignment.Center
                }
            };
            // Stretch None keeps the label at its natural size, anchored at the left and centered
            // vertically.
            return new VisualBrush(border)
            {
                Stretch = Stretch.None,
                TileMode = TileMode.None,
                AlignmentX = AlignmentX.Left,
                AlignmentY = AlignmentY.Center
            };
        }
    }
}
