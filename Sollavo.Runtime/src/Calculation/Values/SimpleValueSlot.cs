/*
 * Holds a value that can come from three sources and exposes whichever one wins. Every setter
 * stores its source and then recomputes the visible value, so reading Value does no work and
 * reflects the latest update.
 */
using System.Diagnostics;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values
{
    //--------------------------------------------------------------------//
    [DebuggerDisplay("Value:{Value} Entered:{EnteredValue} Calculated:{CalculatedValue}")]
    public class SimpleValueSlot : IValueSlot
    {
        Variant _calculatedValue;
        Variant _staticValue;
        Variant _value;

        public Variant EnteredValue { get; private set; }

        //--------------------------------------------------------------------//
        public SimpleValueSlot()
        {
            EnteredValue = Variant.Unset;
            _calculatedValue = Variant.Unset;
            _staticValue = Variant.Unset;
            _value = Variant.Empty;
        }

        //--------------------------------------------------------------------//
        public Variant CalculatedValue
        {
            get { return _calculatedValue; }
            set { _calculatedValue = value; UpdateValue(); }
        }
        public Variant StaticValue
        {
            get { return _staticValue; }
            set { _staticValue = value; UpdateValue(); }
        }
        public Variant Value
        {
            get { return _value; }
            // Setting Value writes the entered source, not the visible value directly. Assigning
            // Variant.Unset therefore clears the entry and lets a calculated or static value show
            // through.
            set
            {
                EnteredValue = value;
                UpdateValue();
            }
        }

        void UpdateValue()
        {
            // Priority is entered, then calculated, then static, then Empty. For example, with
            // calculated 5 and static 7 set, Value reads 5 until an entry is made.
            if (!EnteredValue.IsUnset)
            {
                _value = EnteredValue;
            }
            else if (!_calculatedValue.IsUnset)
            {
                _value = _calculatedValue;
            }
            else if (!_staticValue.IsUnset)
            {
                _value = _staticValue;
            }
            else _value = Variant.Empty;
        }
    } // End of class
} // End of namespace
