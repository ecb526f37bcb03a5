using System.Windows;

namespace Sollavo.Runtime.Windows
{
  /// <summary>
  /// Represents an attachable behavior object that can be attached to a specified type of
  /// <see cref="DependencyObject"/>.
  /// </summary>
  /// <typeparam name="T">The type of <see cref="DependencyObject"/> to which this behavior can be attached.</typeparam>
  public abstract class Behavior<T> : Behavior where T : DependencyObject
  {
    /// <summary>
    /// Initializes a new instance of <see cref="Behavior{T}"/>.
    /// </summary>
    protected Behavior()
      : base(typeof(T))
    {
    }

    /// <summary>
    /// Gets the <see cref="DependencyObject"/> to which this behavior is attached.
    /// </summary>
    protected new T AssociatedObject
    {
      // This is the base AssociatedObject cast to T. SetBehavior enforces the type, so the cast
      // holds for behaviors attached through it.
      get { return (T)((object)base.AssociatedObject); }
    }
  }
}
