/*
 * Makes check boxes act as a mutually exclusive group by name: checking one unchecks the others in
 * that group, yet all of them can still be left unchecked. Setting the attached GroupName
 * subscribes a box to Loaded and Unloaded. Loading adds the box to a static map from group name to
 * boxes and hooks Checked, and unloading undoes both. The map is shared process-wide, so boxes
 * with equal names in different windows form one group while they are loaded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.IntelliForms.ProfileImports.UI
{
    public class CheckBoxGroupNameBehavior
    {
        /// <summary>
        /// Registered under the name GroupName so XAML can use it through the GetGroupName and
        /// SetGroupName accessors below.
        /// </summary>
        private static readonly DependencyProperty GroupdNameProperty =
            DependencyProperty.RegisterAttached("GroupName", typeof(string), typeof(CheckBoxGroupNameBehavior),
                                                new PropertyMetadata(null, GroupNamePropertyChanged));

        private static readonly Dictionary<string, List<CheckBox>> Checkboxes = new Dictionary<string, List<CheckBox>>();

        public static string GetGroupName(DependencyObject obj)
        {
            return (string) obj.GetValue(GroupdNameProperty);
        }

        public static void SetGroupName(DependencyObject obj, string value)
        {
            obj.SetValue(GroupdNameProperty, value);
        }

        private static void GroupNamePropertyChanged(DependencyObject dependencyObject,
                                                     DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var checkbox = dependencyObject as CheckBox;
            if (checkbox == null) return;

            checkbox.Loaded += checkbox_Loaded;
            checkbox.Unloaded += checkbox_Unloaded;

            // A box that is already loaded will not raise Loaded again, so it is registered right
            // away.
            if (checkbox.IsLoaded)
            {
                checkbox_Loaded(checkbox, null);
            }
        }

        private static void checkbox_Unloaded(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox == null) return;

            checkbox.Checked -= CheckboxOnChecked;

            var groupName = GetGroupName(checkbox);
        
            List<CheckBox> groupCheckBoxes;

            // The box leaves its group list, but the list itself stays in the map even when empty.
            if (Checkboxes.TryGetValue(groupName, out groupCheckBoxes))
            {
                groupCheckBoxes.Remove(checkbox);
            }
        }

        private static void checkbox_Loaded(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            if (checkbox == null) return;

            List<CheckBox> groupCheckBoxes;
            var groupName = GetGroupName(checkbox);

            if (!Checkboxes.TryGetValue(groupName, out groupCheckBoxes))
            {
                Checkboxes[groupName] = groupCheckBoxes = new List<CheckBox>();
            }

            groupCheckBoxes.Add(checkbox);

            checkbox.Checked += CheckboxOnChecked;
        }

        private static void CheckboxOnChecked(object sender, RoutedEventArgs routedEventArgs)
        {
            var checkbox = sender as CheckBox;
            if (checkbox == null) return;
            // Only the other boxes currently registered in the sender's group are cleared. Setting
            // IsChecked to false raises Unchecked, not Checked, so this handler does not recurse.
            Checkboxes[GetGroupName(checkbox)].Where(c => !Equals(c, checkbox))
                                              .ForEach(c => c.IsChecked = false);
        }
    }
}
