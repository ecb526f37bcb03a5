using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Printing.Services;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// Represents an active print job
    /// </summary>
    public interface IPrintJob : IDisposable
    {
        /// <summary>
        /// Disposable; the job owns its paginator and rendering resources until it is disposed.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// A free slot for a caller-defined value.
        /// </summary>
        Variant Tag { get; set; }

        string CopyName { get; }

        IDocumentPaginator DocumentPaginator { get; }

        /// <summary>
        /// The device the job renders to; its layout sets the page size used in pagination.
        /// </summary>
        IPrintDevice PrintDevice { get; } 

        /// <summary>
        /// Gets the print settings that control rendering of the print job
        /// </summary>
        IPrintSettings Settings { get; set; } 

        /// <summary>
        /// Gets or sets the title that should be used to identify the print job
        /// </summary>
        /// <remarks>This value is typically assgined to the job name for WPF XPS print jobs
        /// but may be distinct from the PrintJobName which is typically a system assigned unique name</remarks>
        string TitleOfPrintJob { get; set; }

        /// <summary>
        /// Gets or sets a value indicating name used to identify the print job
        /// </summary>
        string PrintJobName { get; set; }

        /// <summary>
        /// Gets or sets whether the operation must be performed synchronously
        /// </summary>
        bool RequiresSynchronousWrite { get; set; }

        /// <summary>
        /// Gets a reference to the formset instance being printed
        /// </summary>
        IFormset PrintedReturn { get; }

        /// <summary>
        /// The context holding formset and cycle state for this job's rendering.
        /// </summary>
        IPrintContext PrintContext { get; }

        /// <summary>
        /// Gets the folder path to store the reproduced print document
        /// </summary>
        string FolderPath { get; set; }

        /// <summary>
        /// Gets the file name (not full path) to store the reproduced print document
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// An untyped store for passing extra data between the stages of a job.
        /// </summary>
        Dictionary<string, object> Bag { get; }
    }
}
