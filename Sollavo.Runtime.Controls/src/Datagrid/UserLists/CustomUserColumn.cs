/*
 * A serializable column definition that raises change notifications. Choosing a format
 * re-evaluates whether totals are allowed and clears the linked-total flag when they are not, and
 * turning that flag on raises IsTotalChanged.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Sollavo.Runtime.Controls.Datagrid.UserLists
{
    [Serializable]
    [DataContract]
    [System.Xml.Serialization.XmlRoot(ElementName = "CustomUserColumn", IsNullable = false)]
    public class CustomUserColumn : INotifyPropertyChanged
    {
        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check.
        /// </summary>
        public event EventHandler IsTotalChanged = (a, b) => { };
        public event PropertyChangedEventHandler PropertyChanged = (a, b) => { };
        private Guid? _id;
        /// <summary>
        /// The Guid is created lazily on first read and then kept, so a column with no stored id
        /// gets one stable id. Assigning null makes the next read generate a new one.
        /// </summary>
        public Guid? Id
        {
            get
            {
                if (_id == null)
                {
                    _id = Guid.NewGuid();
                }
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        private UserListFormat _selectedFormat;
        public UserListFormat SelectedFormat
        {
            get { return _selectedFormat; }
            // There is no equality check, so every assignment notifies, including one with the
            // same value. IsTotalEnabled is notified too because it is derived from the format.
            set
            {
                _selectedFormat = value;
                OnPropertyChange("SelectedFormat");
                OnPropertyChange("IsTotalEnabled");
                
                // Switching to a format that cannot be totalled unlinks the total. Because the
                // flag is set to false, this raises PropertyChanged but not IsTotalChanged.
                if (!IsTotalEnabled)
                {
                    IsLinkedTotalColumn = false;
                }
            }
        }

        private string _header;
        public string Header
        {
            get
            {
                return _header;
            }
            set
            {
                if (_header != value)
                {
                    _header = value;
                    OnPropertyChange("Header");
                }
            }
        }

        public int? Width { get; set; }

        private bool _isLinkedTotalColumn;
        public bool IsLinkedTotalColumn
        {
            get
            {
                return _isLinkedTotalColumn;
            }
            set
            {
                _isLinkedTotalColumn = value;
                OnPropertyChange("IsLinkedTotalColumn");
                // IsTotalChanged fires on every assignment of true, including a repeat of true,
                // but never on false.
                if (_isLinkedTotalColumn)
                {
                    IsTotalChanged(this, new EventArgs());
                }
            }
        }

        public bool IsTotalEnabled
        {
            get
            {
                // A case-sensitive substring test on the description: any description containing
                // "Number" or "Percent" qualifies. A null format yields false.
                return (SelectedFormat != null && (
                    SelectedFormat.Description.Contains("Number") || SelectedFormat.Description.Contains("Percent")
                    ));
            }
        }

        private void OnPropertyChange(string name)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
