/*
 * Provides an attached InputBindings property for UIElements: assigning a collection runs the
 * callback, which clears the element's own InputBindings and copies in every binding from the new
 * collection.
 */
using System.Windows;
using System.Windows.Input;

namespace East.WordTalker.ViewHelper
{
    public class Attach
    {
        /// <summary>
        /// The default value is one collection instance shared by every element, and the callback
        /// does not run for it, so only an explicit assignment changes an element's bindings.
        /// </summary>
        public static readonly DependencyProperty InputBindingsProperty =
        DependencyProperty.RegisterAttached("InputBindings",
        typeof(InputBindingCollection), typeof(Attach),
        new FrameworkPropertyMetadata(new InputBindingCollection(),
        new PropertyChangedCallback(
        (DependencyObject sender, DependencyPropertyChangedEventArgs e) =>
        {
            if (sender is UIElement)
            {
                UIElement uiElement = sender as UIElement;
                uiElement.InputBindings.Clear();
                uiElement.InputBindings.AddRange(( InputBindingCollection)e.NewValue);
            }
        })));
        public static InputBindingCollection GetInputBindings(UIElement element)
        {
            return (InputBindingCollection)element.GetValue(Attach.InputBindingsProperty);
        }
        public static void SetInputBindings(UIElement element, InputBindingCollection inputBindings)
        {
            element.SetValue(InputBindingsProperty, inputBindings);
        }
    }
}
