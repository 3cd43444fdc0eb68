// Stand-in for System.Windows.Interactivity (Blend behaviours): Behavior<T> as ViewHelper/PlaceholderBehavior.cs uses it.
namespace System.Windows.Interactivity
{
	/// <summary>A behaviour attached to one object of type T.</summary>
	public abstract class Behavior<T> : DependencyObject where T : DependencyObject
	{
		protected T AssociatedObject { get; }

		protected virtual void OnAttached() { }
		protected virtual void OnDetaching() { }
	}
}
