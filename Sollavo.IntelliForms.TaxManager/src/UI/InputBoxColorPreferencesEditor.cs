/*
 * Shows one radio button per InputBoxColorTypes value, captioned with that value's access text and
 * tagged with the value. A user's choice is passed back through the callback that ValueChanged
 * stores, so choices made before the first ValueChanged call go nowhere. While ValueChanged sets
 * the checks, a flag keeps the Checked handlers from sending the value straight back.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Sollavo.IntelliForms.Infrastructure.Enums;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Runtime.Windows;

namespace Sollavo.IntelliForms.TaxManager.UI
{
    /// <summary>
    /// Preferences editor of the Input Box Color: one option per colour, captioned with the
    /// colour's access text.
    /// </summary>
    public class InputBoxColorPreferencesEditor : UserControl, ICustomPreferenceEditor
    {
        private readonly StackPanel _options;
        private Action<object> _updateValue;
        /// <summary>
        /// True only while ValueChanged sets the checks; without it, checking the matching button
        /// would invoke the callback with the value it was just given.
        /// </summary>
        private bool _updating;

        public InputBoxColorPreferencesEditor()
        {
            _options = new StackPanel();
            foreach (EnumInfo color in (IEnumerable)new EnumInfoConverter().Convert(typeof(InputBoxColorTypes), null, null, null))
            {
                var option = new RadioButton
                {
                    Content = new AccessText { Text = color.AccessText },
                    Tag = color.Value,
                    GroupName = "InputBoxColor",
                    Margin = new Thickness(0, 2, 0, 2)
                };
                option.Checked += (s, e) =>
                {
                    if (_updating) return;
                    // The tag holds the enum value, so the cast gives the colour to report.
                    _updateValue?.Invoke((InputBoxColorTypes)((RadioButton)s).Tag);
                };
                _options.Children.Add(option);
            }

            Content = _options;
        }

        public void ValueChanged(object value, Action<object> updatevalue)
        {
            _updateValue = updatevalue;
            _updating = true;
            foreach (var option in _options.Children.OfType<RadioButton>())
            {
                // The boxed enum is compared with each tag, so exactly the matching button is
                // checked; null or a value of another type leaves every button unchecked.
                option.IsChecked = value is InputBoxColorTypes color && color.Equals(option.Tag);
            }

            _updating = false;
        }

        /// <summary>
        /// Every option is a valid colour.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Focuses the checked option, or the first one when none is checked; with no options,
        /// nothing is focused.
        /// </summary>
        public void GiveFocus()
        {
            (_options.Children.OfType<RadioButton>().FirstOrDefault(o => o.IsChecked == true) ?? _options.Children.OfType<RadioButton>().FirstOrDefault())?.Focus();
        }
    }
}
