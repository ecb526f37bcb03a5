// A stand-in for TriggerAction and TriggerAction<T> of System.Windows.Interactivity (Blend SDK),
// which no registry here serves.
using System;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// An action that is attached to an object and run by a trigger, which calls CallInvoke with
    /// the trigger's parameter (for an event trigger, the event's arguments). A disabled action
    /// does not run.
    /// </summary>
    public abstract class TriggerAction : DependencyObject
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(TriggerAction), new FrameworkPropertyMetadata(true));

        private readonly Type _associatedObjectTypeConstraint;

        internal TriggerAction(Type associatedObjectTypeConstraint)
        {
            _associatedObjectTypeConstraint = associatedObjectTypeConstraint;
        }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        protected DependencyObject AssociatedObject { get; private set; }

        /// <summary>
        /// Attaches the action to an object of the type it is made for.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == AssociatedObject)
            {
                return;
            }

            if (AssociatedObject != null)
            {
                throw new InvalidOperationException("The action is already attached to another object.");
            }

            if (dependencyObject != null && !_associatedObjectTypeConstraint.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException(
                    "The action can only be attached to a " + _associatedObjectTypeConstraint.Name + ".");
            }

            AssociatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        /// <summary>
        /// What a trigger calls: runs the action with the parameter when it is attached and enabled.
        /// </summary>
        public void CallInvoke(object parameter)
        {
            if (IsEnabled && AssociatedObject != null)
            {
                Invoke(parameter);
            }
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected abstract void Invoke(object parameter);
    }

    /// <summary>
    /// A trigger action for objects of type T.
    /// </summary>
    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected TriggerAction()
            : base(typeof(T))
        {
        }

        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }
}
