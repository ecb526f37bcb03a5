/*
 * Holds one name/value pair for an inspector watch list and raises PropertyChanged after each set
 * of Name or Value, so bound views refresh. The debugger shows it as "Name = Value".
 */
using System.ComponentModel;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
    public class InspectorWatchItemProperty : INotifyPropertyChanged
    {
        string _name;
        public string Name
        {
            get { return _name; }
            // Raises the event on every assignment, even when the new value equals the old one.
            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        object _value;
        public object Value
        {
            get { return _value; }
            set
            {
                _value = value;
                NotifyPropertyChanged("Value");
            }
        }

        #region Implementation of INotifyPropertyChanged

        ///<summary>
        ///Se produce cuando se cambia un valor de propiedad.
        ///</summary>
        public event PropertyChangedEventHandler PropertyChanged;
        void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so this check avoids a
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Read by the DebuggerDisplay attribute on the class; for example, Name "x" and Value 5
        /// show as "x = 5".
        /// </summary>
        string DebuggerDisplay => $"{Name} = {Value}";
        #endregion

    }
}
