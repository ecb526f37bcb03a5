/*
 * Holds a report page's title, its items and an optional text watermark, and exposes them for data
 * binding. Title and Items are plain properties and raise no change notification, so a binding
 * sees only the values present when it reads them. HasWatermark and WatermarkTransform are
 * computed from the current watermark on every read. Setting FormattedWatermark raises
 * PropertyChanged for itself and for both of those properties.
 */
using Sollavo.Core.Model;
using Sollavo.Runtime.Presentation.Layout;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;

namespace Sollavo.Runtime.Printing.ViewModels
{
    public class DiagnosticReportPageViewModel : INotifyPropertyChanged
    {
        private FormattedTextWatermark _formattedWatermark;

        public DiagnosticReportPageViewModel()
        { }
        
        public DiagnosticReportPageViewModel(string title, IEnumerable<DiagnosticReportItem> items)
        {
            Title = title;
            // The items are copied into a new ObservableCollection, so a null sequence throws
            // here.
            Items = new ObservableCollection<DiagnosticReportItem>(items);
        }

        public ObservableCollection<DiagnosticReportItem> Items { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Text that is empty or only whitespace, such as "  ", counts as no watermark.
        /// </summary>
        public bool HasWatermark => _formattedWatermark != null && !string.IsNullOrWhiteSpace(_formattedWatermark.FormattedText.Text);

        public FormattedTextWatermark FormattedWatermark
        {
            get => _formattedWatermark;
            set
            {
                // Assigning the same watermark again raises no notifications.
                if (value != _formattedWatermark)
                {
                    _formattedWatermark = value;

                    ViewModelHelpers.Notify(PropertyChanged, this, "FormattedWatermark");
                    ViewModelHelpers.Notify(PropertyChanged, this, "HasWatermark");
                    ViewModelHelpers.Notify(PropertyChanged, this, "WatermarkTransform");
                }
            }
        }

        public Transform WatermarkTransform
        {
            get
            {
                if (HasWatermark)
                {
                    // A TransformGroup applies its children in order, so the translation is
                    // applied before the rotation. Each read builds a new group.
                    return new TransformGroup
                    {
                        Children =
                        {
                            _formattedWatermark.TranslateTransform,
                            _formattedWatermark.RotateTransform
                        }
                    };
                }
                else
                {
                    // Returns null when there is no watermark.
                    return default;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
