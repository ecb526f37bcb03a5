namespace Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime {
    using System;
    using System.ComponentModel;

    /// <summary>
    /// A PropertyDescriptor to allow the property to be edited in-place in a property sheet.
    /// This is initialized using lambda expressions.
    /// </summary>
    public class CellPresentationPropertyDescriptor<T> : PropertyDescriptor {
        /// <summary>
        /// These hold boxed lambdas so the base PropertyDescriptor overrides can work on object.
        /// The getter takes the SheetViewModel, not the CellPresentationViewModel.
        /// </summary>
        private readonly Func<Object, Object> _getter;
        /// <summary>
        /// Stays null when no setter was passed, which makes the property read-only and turns
        /// SetValue and ResetValue into no-ops.
        /// </summary>
        private readonly Action<Object, Object> _setter;
        /// <summary>
        /// Holds the value from just before the last SetValue, so ResetValue undoes only one step.
        /// Before any SetValue there is nothing saved, and a reset does nothing.
        /// </summary>
        private object _savedValue;
        private bool _hasSavedValue;

        public CellPresentationPropertyDescriptor(string name, string categoryName, string description, Func<SheetViewModel, T> getter, Func<SheetViewModel, T, bool>? setter = null)
            : base(name, new Attribute[]
            {new CategoryAttribute(categoryName), new DescriptionAttribute(description)}) {
            _getter = o => getter((SheetViewModel)o)!;
            if (setter != null) {
                // The setter's bool result is ignored. The cast to T fails if the value has the
                // wrong type, or if it is null and T is a value type.
                _setter = (o, v) => { setter((SheetViewModel)o!, (T)v!); };
            }
        }

        /// <summary>
        /// The data item being (or to be) edited. Used to determine the current
        /// value of the property to be edited.
        /// </summary>
        public CellPresentationViewModel? ViewModel { get; set; }

        /// <summary>
        /// Fetch the current value of the edited property, for display.
        /// </summary>
        public object? Value => ViewModel != null ? GetValue(ViewModel) : null;

        /// <summary>
        /// Reset is offered when a setter exists and a value has been saved to reset to.
        /// </summary>
        public override bool CanResetValue(object component)
            => IsReadOnly == false && _hasSavedValue;

        /// <summary>
        /// Called to fetch the current value of the edited property.
        /// </summary>
        public override object? GetValue(object? component)
            => _getter?.Invoke(((CellPresentationViewModel)component).Sheet)!;

        /// <summary>
        /// Called if the editor for this property has a Cancel or Undo option.
        /// </summary>
        public override void ResetValue(object component) {
            if (_setter == null || !_hasSavedValue) {
                return;
            }
            // Restores the value captured by the most recent SetValue. Calling it again writes the
            // same value again and does not step further back.
            _setter(((CellPresentationViewModel)component).Sheet, _savedValue);
        }

        /// <summary>
        /// Called when a new value has been entered into the property editor.
        /// </summary>
        public override void SetValue(object? component, object? value) {
            if (_setter == null) {
                return;
            }
            // The old value has to be captured before the setter runs, or the undo would save the
            // new value.
            _savedValue = GetValue(component);
            _hasSavedValue = true;
            _setter(((CellPresentationViewModel)component).Sheet, value);
        }

        /// <summary>
        /// Returning false keeps these presentation settings from being written out by designers or
        /// serializers.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
            => false;

        public override Type ComponentType => typeof(CellPresentationViewModel);

        public override bool IsReadOnly => _setter == null;

        public override Type PropertyType => typeof(T);
    }
}
