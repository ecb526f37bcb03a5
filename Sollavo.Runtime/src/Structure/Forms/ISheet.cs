using System.Collections.Generic;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.UniformIds;
using System;

namespace Sollavo.Runtime.Structure.Forms
{
  /// <summary>
  /// Represents a spreadsheet within a form.
  /// </summary>
  public interface ISheet : IMetadataItemProvider, INavigableChild<IForm, FormKey, string>, IActiveFormsetElement, IHasMetadata,
    INamedReferenceCreator<ISheetNamedReference>
  {
    /// <summary>
    /// Gets or sets the name of this sheet.
    /// </summary>
    new string Name { get; set; }

    /// <summary>
    /// Gets the index of this sheet as it appears in the form.
    /// </summary>
    int Index { get; }

    /// <summary>
    /// Gets the data of this sheet.
    /// </summary>
    ISheetData Data { get; }

    /// <summary>
    /// Gets all of the cells on this sheet.
    /// This will lazy load the cells for the sheet. Use the
    /// <see cref="ICell.Clean"/> method on each cell instead of this property as a preferred means
    /// of doing initial clean-up of relatively untouched spreadsheets.
    /// </summary>
    IMatrix<ICell> SpreadsheetCells { get; }

    /// <summary>
    /// Gets all of the cells on this sheet.
    /// This will lazy load the cells for the sheet. Use the
    /// <see cref="ICell.Clean"/> method on each cell instead of this property as a preferred means
    /// of doing initial clean-up of relatively untouched spreadsheets.
    /// </summary>
    IEnumerable<ICell> Cells { get; }

    /// <summary>
    /// Gets a cell in the spreadsheet by its zero-based row and column.
    /// This will lazy load the cell.
    /// </summary>
    ICell Cell(int row, int col);

    /// <summary>
    /// Gets a cell in the spreadsheet by its spreadsheet-style reference e.g. "A1".
    /// This will lazy load the cell.
    /// </summary>
    ICell Cell(string reference);

    /// <summary>
    /// Gets a subset of this sheet's cells using the specified filter predicate.
    /// </summary>
    IEnumerable<ICell> GetCells(Func<ICell, bool> filter);

    /// <summary>
    /// Gets the form this sheet is bound to.
    /// </summary>
    IForm Form { get; }

    /// <summary>
    /// Gets a list of all named references in this sheet.
    /// </summary>
    IEnumerable<ISheetNamedReference> NamedReferences { get; }

    /// <summary>
    /// Gets a named reference by name.
    /// </summary>
    ISheetNamedReference GetNamedReference(string name);

    /// <summary>
    /// Maps a row number to a stable id, creating one the first time the row is asked for, so
    /// repeated calls for a row return the same id.
    /// </summary>
    int FindOrCreateRowUniqueId(int rowNum);

    /// <summary>
    /// Provides an observable for listening to changes to a range of cells.
    /// </summary>
    /// <param name="ranges">The ranges of cells to watch.</param>
    IObservable<ICell> ObserveMatrixCellValues(IEnumerable<MatrixRange> ranges);

    /// <summary>
    /// Fires when a lazily loaded cell is first created, which is not the same as a value change.
    /// </summary>
    IObservable<ICell> CellCreated { get; }

    /// <summary>
    /// NOTE: This should not be used outside of the Models Namespace. We need to review this capability,
    /// and ideally revise the naming scope usage going forward.
    /// </summary>
    [ReviewDesign("Runtime: Review and resolve how cells are referenced by name.")]
    ICell GetCellByLocalName(string name);

    /// <summary>
    /// Provides an observable for listening to changes to one or more cells.
    /// </summary>
    /// <param name="cellNames">Name of the cells to watch.</param>
    IObservable<ICell> ObserveCellValue(IEnumerable<string> cellNames);
  }
}
