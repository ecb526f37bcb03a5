using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    /// <summary>
    /// The state filter of a filter stack: a list of agencies (Agencies) to choose from; the chosen agency
    /// filters the items on PropertyName. While DisableFilter is set, a change of the agency made
    /// in code does not filter.
    /// </summary>
    public class AgencyFilterSection : ContentFilter
    {
        public static readonly DependencyProperty SelectedAgencyProperty =
            DependencyProperty.Register("SelectedAgency", typeof(string), typeof(AgencyFilterSection),
                                        new PropertyMetadata(null, (d, e) => ((AgencyFilterSection)d).OnSelectedAgencyChanged((string)e.NewValue)));

        public static readonly DependencyProperty AgenciesProperty =
            DependencyProperty.Register("Agencies", typeof(IEnumerable), typeof(AgencyFilterSection),
                                        new PropertyMetadata(null, (d, e) => ((AgencyFilterSection)d)._stateSelector.ItemsSource = (IEnumerable)e.NewValue));

        private readonly ComboBox _stateSelector = new ComboBox();
        private readonly Contains _rule = new Contains();

        public AgencyFilterSection()
        {
            Rule = _rule;
            Content = _stateSelector;
            _stateSelector.SelectionChanged += (s, e) => SelectedAgency = _stateSelector.SelectedItem as string;
        }

        public string SelectedAgency
        {
            get { return (string)GetValue(SelectedAgencyProperty); }
            set { SetValue(SelectedAgencyProperty, value); }
        }

        /// <summary>
        /// The agencies the drop-down offers.
        /// </summary>
        public IEnumerable Agencies
        {
            get { return (IEnumerable)GetValue(AgenciesProperty); }
            set { SetValue(AgenciesProperty, value); }
        }

        public bool DisableFilter { get; set; }

        public void FocusStateSelector()
        {
            _stateSelector.Focus();
        }

        private void OnSelectedAgencyChanged(string agency)
        {
            _stateSelector.SelectedItem = agency;
            _rule.Value = agency;
            if (!DisableFilter)
                IsActive = !string.IsNullOrEmpty(agency);
        }
    }
}
