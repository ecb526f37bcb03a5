namespace Sollavo.Runtime.Printing.ViewModels
{
    /// <summary>
    /// Represents a diagnostic log entry
    /// </summary>
    public class DiagnosticReportItem
    {
        /// <summary>Initializes a new instance of the <see cref="DiagnosticReportItem" /> class.</summary>
        public DiagnosticReportItem()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="DiagnosticReportItem" /> class.</summary>
        /// <param name="isChecked">if set to <c>true</c> [is checked].</param>
        /// <param name="location">The location.</param>
        /// <param name="message">The message.</param>
        /// <param name="type">The type.</param>
        public DiagnosticReportItem(bool isChecked, string location, string message, string type)
        {
            // Values are stored as given; nothing is validated or trimmed.
            this.IsChecked = isChecked;
            this.Location = location;
            this.Message = message;
            this.Type = type;
        }

        /// <summary>Gets or sets a value indicating whether this instance is checked.</summary>
        public bool IsChecked { get; set; }

        /// <summary>Gets or sets the location.</summary>
        public string Location { get; set; }

        /// <summary>Gets or sets the type.</summary>
        public string Type { get; set; }

        /// <summary>Gets or sets the message.</summary>
        public string Message { get; set; }
    }
}
