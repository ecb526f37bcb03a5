using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.TaxManager.Properties;

namespace Sollavo.IntelliForms.TaxManager.UI
{
    /// <summary>
    /// Preferences editor of the Default Forms Zoom Level (percent): the zoom steps of the Tax
    /// Manager, from the smallest to the largest zoom by the zoom increment, with 100 among them.
    /// </summary>
    public class DefaultFormsZoomLevelEditor : UserControl, ICustomPreferenceEditor
    {
        private readonly ComboBox _levels;
        private Action<object> _updateValue;
        private bool _updating;

        public DefaultFormsZoomLevelEditor()
        {
            var settings = Settings.Default;
            var step = Math.Max(1, settings.ZoomIncrement);
            var levels = Enumerable.Range(0, (settings.MaxZoom - settings.MinZoom) / step + 1)
                .Select(i => settings.MinZoom + i * step)
                .Union(new[] { 100 })
                .OrderBy(l => l)
                .ToList();

            _levels = new ComboBox { ItemsSource = levels, Width = 80, ItemStringFormat = "{0}%", HorizontalAlignment = HorizontalAlignment.Left };
            _levels.SelectionChanged += (s, e) =>
            {
                if (_updating || _levels.SelectedItem == null) return;
                _updateValue?.Invoke((int)_levels.SelectedItem);
            };
            Content = _levels;
        }

        public void ValueChanged(object value, Action<object> updatevalue)
        {
            _updateValue = updatevalue;
            _updating = true;
            _levels.SelectedItem = value is int level ? level : 100;
            _updating = false;
        }

        /// <summary>
        /// Any listed level is valid.
        /// </summary>
        public bool IsValid()
        {
            return _levels.SelectedItem != null;
        }

        public void GiveFocus()
        {
            _levels.Focus();
        }
    }
}
