using System;
using System.Windows;

namespace Sollavo.Runtime.Windows
{
  /// <summary>
  /// Represents an attachable behavior object.
  /// </summary>
  public abstract class Behavior : DependencyObject
  {
    /// <summary>
    /// Initializes a new instance of <see cref="Behavior"/>.
    /// </summary>
    /// <param name="associatedType">The type to which the behavior can be attached.</param>
    internal Behavior(Type associatedType)
    {
      this.AssociatedType = associatedType;
    }

    /// <summary>
    /// Gets a reference to the object to which the behavior is attached.
    /// </summary>
    /// <value>The object to which the behavior is attached.</value>
    protected internal DependencyObject AssociatedObject { get; private set; }

    /// <summary>
    /// Gets a reference to the property to which the behavior is attached.
    /// </summary>
    /// <value>A reference to the <see cref="DependencyProperty"/> to which the behavior is attached.</value>
    protected internal DependencyProperty AssociatedProperty { get; private set; }

    /// <summary>
    /// Gets the type to which this behavior can be attached.
    /// </summary>
    /// <value>The type to which this behavior can be attached.</value>
    public Type AssociatedType { get; private set; }

    /// <summary>
    /// Attaches this behavior to a <see cref="DependencyObject"/>.
    /// </summary>
    /// <param name="associatedObject">The object onto which the behavior is being attached.</param>
    /// <param name="associatedProperty">The property onto which the behavior is being attached.</param>
    internal void Attach(DependencyObject associatedObject, DependencyProperty associatedProperty)
    {
      this.AssociatedObject = associatedObject;
      this.AssociatedProperty = associatedProperty;
      // The associated object and property are set before OnAttached runs, so overrides can use
      // them.
      this.OnAttached();
    }

    /// <summary>
    /// Dettaches this behavior from a <see cref="DependencyObject"/>.
    /// </summary>
    internal void Detach()
    {
      // OnDetaching runs while AssociatedObject is still set, so overrides can unhook from it.
      this.OnDetaching();
      this.AssociatedObject = null;
      this.AssociatedProperty = null;
    }

    /// <summary>
    /// Called after the behavior is attached to an AssociatedObject.
    /// </summary>
    /// <remarks>Override this to hook up functionality to the
    /// AssociatedObject.</remarks>
    protected virtual void OnAttached()
    {
    }

    /// <summary>
    /// Called when the behavior is being detached from its AssociatedObject, but before it has
    /// actually occurred.
    /// </summary>
    /// <remarks>Override this to unhook functionality from the
    /// AssociatedObject.</remarks>
    protected virtual void OnDetaching()
    {
    }

    /// <summary>
    /// Gets the <see cref="Behavior"/> attached to a given <see cref="DependencyObject"/> via
    /// an attached property.
    /// </summary>
    /// <typeparam name="T">The type of <see cref="Behavior"/> to get.</typeparam>
    /// <param name="obj">The object to which the <see cref="Behavior"/> is attached.</param>
    /// <param name="prop">The attached property to which the <see cref="Behavior"/> is attached.</param>
    /// <returns></returns>
    public static T GetBehavior<T>(DependencyObject obj, DependencyProperty prop) where T : Behavior
    {
      return (T)obj.GetValue(prop);
    }

    /// <summary>
    /// Sets the <see cref="Behavior"/> on a given <see cref="DependencyObject"/> via
    /// an attached property.
    /// </summary>
    /// <typeparam name="T">The type of <see cref="Behavior"/> to get.</typeparam>
    /// <param name="obj">The object to which the <see cref="Behavior"/> is attached.</param>
    /// <param name="prop">The attached property to which the <see cref="Behavior"/> is attached.</param>
    /// <param name="behavior">The behavior being attached.</param>
    public static void SetBehavior<T>(DependencyObject obj, DependencyProperty prop, T behavior) where T : Behavior
    {
      // A null behavior is allowed so that a behavior can be cleared. Otherwise the object must be
      // of the behavior's AssociatedType, or ArgumentException is thrown.
      if ((behavior != null) && !behavior.AssociatedType.IsAssignableFrom(obj.GetType()))
      {
        throw new ArgumentException("The specified behavior could not be attached to the specified object.");
      }
      obj.SetValue(prop, behavior);
    }

    /// <summary>
    /// Updates the binding of a <see cref="Behavior"/> to a <see cref="DependencyObject"/>
    /// via an attached property.  Should be called when modifying the binding whereby
    /// <paramref name="newBehavior"/> is not <c>null</c>.
    /// </summary>
    /// <typeparam name="T">The specific type of <see cref="Behavior"/> to update.</typeparam>
    /// <param name="obj">The object to which the <see cref="Behavior"/> is attached.</param>
    /// <param name="prop">The attached property to which the <see cref="Behavior"/> is attached.</param>
    /// <param name="oldBehavior">The currently attached <see cref="Behavior"/>.</param>
    /// <param name="newBehavior">The new <see cref="Behavior"/> to reflect the current binding, or
    /// <c>null</c> if the binding of this behavior has been removed.</param>
    public static void UpdateBehavior<T>(DependencyObject obj, DependencyProperty prop, T oldBehavior, T newBehavior) where T : Behavior
    {
      if (oldBehavior != null)
      {
        oldBehavior.Detach();
      }

      if (newBehavior != null)
      {
        if (newBehavior.AssociatedObject != null)
        {
          // If the new behavior is already attached to an object, we need to detach it
          // in order to attach it to the new one.
          newBehavior.AssociatedObject.SetValue(newBehavior.AssociatedProperty, null);
        }
        newBehavior.Attach(obj, prop);
      }
    }
  }
}
