/*
 * Declares a sheet of a static calc form, which is a navigable child of IStaticCalcForm keyed by
 * string. It holds its cells in an IMatrix addressed by MatrixPos, its own named references by
 * name, and a sequence of MatrixPos maximums.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UniformIds;
using System;
using System.Collections.Generic;
using Sollavo.Core;

namespace Sollavo.Runtime.Structure.Forms.Static
{
    /// <summary>
    /// Low level interface for static calc sheet object
    /// </summary>
    public interface IStaticCalcSheet :
        IMetadataItemProvider,
        INavigableChild<IStaticCalcForm, FormMasterId, String>,
        INavigable<String>,
        INavigableByUniformId,
        IHasUniformId,
        IIdentifiable<String>,
        INotifyModelUpdated
    {
        string Name { get; }

        IMatrix<IStaticCalcCell> SpreadsheetCells { get; }
        IItemProvider<string, IStaticCalcNamedReference> NamedReferences { get; }
        IEnumerable<MatrixPos> MatrixMaximums { get; }
    }
}
