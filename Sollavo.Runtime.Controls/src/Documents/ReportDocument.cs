using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;

namespace Sollavo.Runtime.Controls.Documents
{
    /// <summary>
    /// A report template: the XAML of a FlowDocument (with the ReportProperties, section and dynamic
    /// row elements of this namespace), its title and the folder its images resolve against.
    /// VisualVisited is raised for each element of the filled document, once on entering it
    /// (start true) and once on leaving it, so callers can adjust the document before it is paged.
    /// </summary>
    public class ReportDocument
    {
        private string _xamlData;
        private FlowDocument _template;

        public event DocumentVisitedEventHandler VisualVisited;

        public string ReportTitle { get; set; }

        public string XamlImagePath { get; set; }

        public string XamlData
        {
            get { return _xamlData; }
            set
            {
                _xamlData = value;
                _template = null;
            }
        }

        /// <summary>
        /// The width the template leaves for content: its page width less the side padding.
        /// </summary>
        public double PageWidth
        {
            get
            {
                var template = Template;
                return template.PageWidth - template.PagePadding.Left - template.PagePadding.Right;
            }
        }

        public double PageHeight
        {
            get { return Template.PageHeight; }
        }

        private FlowDocument Template
        {
            get { return _template ?? (_template = CreateFlowDocument()); }
        }

        /// <summary>
        /// A new FlowDocument parsed from XamlData; relative image sources resolve against
        /// XamlImagePath.
        /// </summary>
        public FlowDocument CreateFlowDocument()
        {
            if (string.IsNullOrEmpty(_xamlData))
                throw new InvalidOperationException("XamlData is not set.");

            var context = new ParserContext();
            if (!string.IsNullOrEmpty(XamlImagePath))
            {
                var path = XamlImagePath.EndsWith(Path.DirectorySeparatorChar.ToString()) || XamlImagePath.EndsWith("\\")
                    ? XamlImagePath
                    : XamlImagePath + Path.DirectorySeparatorChar;
                context.BaseUri = new Uri(path, UriKind.Absolute);
            }
            var document = XamlReader.Parse(_xamlData, context) as FlowDocument;
            if (document == null)
                throw new InvalidOperationException("The report template is not a FlowDocument.");
            return document;
        }

        internal void OnVisualVisited(object visitedObject, bool start)
        {
            var handler = VisualVisited;
            if (handler != null)
                handler(this, visitedObject, start);
        }
    }
}
