/*
 * Holds the text and banner colors shown in an about dialog. Each value comes from a constructor
 * argument or, when that argument is null, from a fixed default.
 */
using System;

namespace Sollavo.UI.Wpf.UI
{
    public class AboutDialogViewModel
    {
        /// <summary>
        /// Passes null for every argument, so each property that has a default takes it and
        /// ProductSymbol stays null.
        /// </summary>
        public AboutDialogViewModel()
            : this(title: null,
                  productName: null,
                  productSymbol: null,
                  tagLine: null,
                  message: null,
                  version: null,
                  startBannerColor: null,
                  endBannerColor: null,
                  copyRightLine1: null,
                  copyRightLine2: null,
                  supportUri: null)
        {
        }

        public AboutDialogViewModel(string title,
            string productName,
            string productSymbol,
            string tagLine,
            string message,
            string version,
            string startBannerColor,
            string endBannerColor,
            string copyRightLine1,
            string copyRightLine2,
            string supportUri)
        {
            // Only null falls back to a default; an empty string is kept as given.
            Title = title ?? "About";
            ProductName = productName ?? "Product Name";
            // ProductSymbol is the one value with no fallback, so it can stay null.
            ProductSymbol = productSymbol;
            TagLine = tagLine ?? "Tag Line";
            Version = version ?? "1.x";
            Message = message ?? "Thank you for participating in our customer preview.";
            StartBannerColor = startBannerColor ?? "Black";
            EndBannerColor = endBannerColor ?? "White";
            // The closing year comes from the clock at construction, so the default line follows
            // the current year.
            CopyRightLine1 = copyRightLine1 ?? $"© 1986-{DateTime.Today.Year} Contoso Software";
            CopyRightLine2 = copyRightLine2 ?? "All Rights Reserved.";
            SupportUri = supportUri ?? "http://dev.preview.example";
        }

        public string Title { get; private set; }
        public string ProductName { get; private set; }
        public string ProductSymbol { get; private set; }
        public string TagLine { get; private set; }
        public string Version { get; private set; }
        /// <summary>
        /// Message is the only property with a public setter and can be replaced after
        /// construction; every other value is fixed once the object is built.
        /// </summary>
        public string Message { get; set; }
        public string StartBannerColor { get; private set; }
        public string EndBannerColor { get; private set; }
        public string CopyRightLine1 { get; private set; }
        public string CopyRightLine2 { get; private set; }
        public string SupportUri { get; private set; }
    }
}
