/*
 * Exposes one print area of a sheet as an ISheetPrintArea by reading each property from the
 * SheetPrintAreaRecord given at construction. It keeps no state beyond that record.
 * SheetPrintAreaRecordAdaptor creates a new instance on each lookup, so several instances may wrap
 * one record.
 */
using System;
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation.Records
{
    public class SheetPrintArea : ISheetPrintArea
    {
        private readonly SheetPrintAreaRecord _record;

        public SheetPrintArea(SheetPrintAreaRecord record)
        {
            _record = record;
        }

        /// <summary>
        /// The key that SheetPrintAreaRecordAdaptor.GetItem compares without regard to case.
        /// </summary>
        public string Id
        {
            get { return _record.Id; }
        }

        /// <summary>
        /// Cell range of the print area as stored in the record; the margins below are Dimension
        /// values passed through unchanged.
        /// </summary>
        public MatrixRange PrintArea
        {
            get { return _record.PrintArea; }
            set { throw new NotImplementedException(); }
        }

        public Dimension LeftMargin
        {
            get { return _record.LeftMargin; }
            set { throw new NotImplementedException(); }
        }

        public Dimension RightMargin
        {
            get { return _record.RightMargin; }
            set { throw new NotImplementedException(); }
        }

        public Dimension TopMargin
        {
            get { return _record.TopMargin; }
            set { throw new NotImplementedException(); }
        }

        public Dimension BottomMargin
        {
            get { return _record.BottomMargin; }
            set { throw new NotImplementedException(); }
        }

        public Dimension HeaderMargin
        {
            get { return _record.HeaderMargin; }
            set { throw new NotImplementedException(); }
        }

        public Dimension FooterMargin
        {
            get { return _record.FooterMargin; }
            set { throw new NotImplementedException(); }
        }

        public PrintAreaOptions Options
        {
            get { return _record.Options; }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// No defaults are substituted: each string getter returns the record's value as it is,
        /// null included.
        /// </summary>
        public string Title
        {
            get { return _record.Title; }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The scale and page counts are the record's integers as stored; nothing here checks or
        /// derives them.
        /// </summary>
        public int PrintScale
        {
            get { return _record.PrintScale; }
            set { throw new NotImplementedException(); }
        }

        public int PagesWide
        {
            get { return _record.PagesWide; }
            set { throw new NotImplementedException(); }
        }

        public int PagesTall
        {
            get { return _record.PagesTall; }
            set { throw new NotImplementedException(); }
        }

        public PaperSize PaperSize
        {
            get { return _record.PaperSize; }
            set { throw new NotImplementedException(); }
        }

        public int FirstPageNumber
        {
            get { return _record.FirstPageNumber; }
            set { throw new NotImplementedException(); }
        }

        public string Header
        {
            get { return _record.Header; }
            set { throw new NotImplementedException(); }
        }

        public string Footer
        {
            get { return _record.Footer; }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The Local variants are separate strings in the record; neither one is derived from the
        /// other.
        /// </summary>
        public string PrintAreaLocal
        {
            get { return _record.PrintAreaLocal; }
            set { throw new NotImplementedException(); }
        }

        public string PrintTitles
        {
            get { return _record.PrintTitles; }
            set { throw new NotImplementedException(); }
        }

        public string PrintTitlesLocal
        {
            get { return _record.PrintTitlesLocal; }
            set { throw new NotImplementedException(); }
        }
    }
}
