/*
 * Backs the client-choice dialog shown before blank forms open. It turns client descriptors into a
 * filterable list of names and tracks whether a new or an existing client is chosen. CanAddForms
 * is derived from that choice. Typing a filter or picking a name switches the choice to existing
 * client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.Forms.Storage;

namespace Sollavo.IntelliForms.BlankForms
{
    public class OpenClientViewModel : BaseModel
    {
        private bool _isNewClient;
        private bool _isExistingClient;
        private string _findFilterText;
        private string _selectedClient;

        public OpenClientViewModel(IEnumerable<ClientDescriptor> clients)
        {
            // A null client sequence yields an empty list. Each descriptor is turned into its name
            // by an explicit string cast.
            var clientsToFilter = clients ?? Enumerable.Empty<ClientDescriptor>();
            FilteredClients = new CollectionViewSource
            {
                Source = clientsToFilter.Select(c => (string)c).ToArray()
            };
            // An empty filter accepts every name. A non-string or empty item is left at WPF's
            // default, which is accepted. Other names are kept when ContainsIgnoreCase matches the
            // filter text.
            FilteredClients.Filter += (s, e) =>
            {
                if (FindFilterText.IsNullOrEmpty())
                {
                    e.Accepted = true;
                }
                else
                {
                    if (e.Item is not string clientName || clientName.IsNullOrEmpty())
                    {
                        return;
                    }

                    e.Accepted = clientName.ContainsIgnoreCase(FindFilterText);
                }
            };
        }

        public bool IsNewClient
        {
            get => _isNewClient;
            // Only CanAddForms is notified here. The two flags are independent, so setting one
            // does not clear the other.
            set
            {
                _isNewClient = value;
                OnPropertyChanged(nameof(CanAddForms));
            }
        }

        public bool IsExistingClient
        {
            get => _isExistingClient;
            set
            {
                _isExistingClient = value;
                OnPropertyChanged(nameof(CanAddForms));
            }
        }

        /// <summary>
        /// &amp;&amp; binds before ||, so this means new client, or existing client with a name
        /// chosen. Existing with SelectedClient null gives false.
        /// </summary>
        public bool CanAddForms => IsNewClient || IsExistingClient && SelectedClient != null;

        public CollectionViewSource FilteredClients { get; private set; }

        public string FindFilterText
        {
            get => _findFilterText;
            set
            {
                _findFilterText = value;
                // Re-runs the filter handler over every name. IsExistingClient is then set, and
                // notified explicitly because its own setter does not raise it.
                FilteredClients.View.Refresh();
                IsExistingClient = true;
                OnPropertyChanged(nameof(CanAddForms));
                OnPropertyChanged(nameof(IsExistingClient));
            }
        }

        public string SelectedClient
        {
            get => _selectedClient;
            set
            {
                _selectedClient = value;
                IsExistingClient = true;
                OnPropertyChanged(nameof(CanAddForms));
                OnPropertyChanged(nameof(IsExistingClient));
            }
        }

        public string HelpKeyword => "Open forms from Blank Forms";
    }
}
