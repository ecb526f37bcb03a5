/*
 * Chooses the template for a profile tab from its profile type: individual, business and preparer
 * each map to their own settable DataTemplate property. A null item, or any other profile type,
 * yields null.
 */
using Sollavo.IntelliForms.Forms;
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.IntelliForms.Profiles.UI
{
    public class TabViewTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                // The cast assumes every non-null item is a TabItemViewModel; any other type
                // throws InvalidCastException.
                var viewModel = (TabItemViewModel)item;

                // return the right template for item
                switch (viewModel.ProfileType)
                {
                    case ProfileTypes.Individual:
                        return IndividualTabTemplate;
                    case ProfileTypes.Business:
                        return BusinessTabTemplate;
                    case ProfileTypes.Preparer:
                        return PreparerTabTemplate;
                }
            }

            // we didnt recognize the profile info type
            return null;
        }

        public DataTemplate IndividualTabTemplate { get; set; }
        public DataTemplate BusinessTabTemplate { get; set; }
        public DataTemplate PreparerTabTemplate { get; set; }
    }
}
