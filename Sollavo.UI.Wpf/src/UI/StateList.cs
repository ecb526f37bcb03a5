/*
 * A Selector control whose default style comes from the theme. It declares a ComboBox template
 * part and an IsExpanded flag.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Sollavo.UI.Wpf.UI
{
    [TemplatePart(Name = PART_StateListControl, Type = typeof(ComboBox))]
    public class StateList : Selector, INotifyPropertyChanged
    {
        #region Fields

        private const string PART_StateListControl = "PART_StateListControl";

        private bool _isExpanded;

        #endregion

        #region Constructor

        static StateList()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StateList), new FrameworkPropertyMetadata(typeof(StateList)));
        }
        #endregion

        #region Properties
        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value does not change.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                PropertyChanged(this, new PropertyChangedEventArgs("IsExpanded"));
            }
        }
        #endregion

        /// <summary>
        /// Initialized with an empty delegate, so IsExpanded can raise the event without a null
        /// check when nothing is subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
    }
}
