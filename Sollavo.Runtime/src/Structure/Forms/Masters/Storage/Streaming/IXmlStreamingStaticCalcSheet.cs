/*
 * Declares the streaming form master sheet, which adds to IStaticCalcSheet an XML root element, a
 * typed link to the streaming parent form, and cell lookups for formula ASTs, read contexts and
 * optimization info. Cell lookups take a name together with a MatrixPos. Inherited members are
 * re-declared with new, so one implementation serves both interfaces.
 */
using Prism.Events;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Structure.Forms.Static;
using Sollavo.Runtime.UniformIds;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Sollavo.Core.IO;
using Sollavo.Core.Storage;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage.Streaming
{
    /// <summary>
    /// The interface for the form master sheet object, that supports streaming access.
    /// </summary>
	public interface IXmlStreamingStaticCalcSheet :
        IStaticCalcSheet,
        IMetadataItemProvider,
        INavigableChild<IStaticCalcForm, FormMasterId, String>,
        INavigable<String>,
        INavigableByUniformId,
        IHasUniformId,
        IIdentifiable<String>,
        INotifyModelUpdated,
        IClearable
	{
        string Name { get; }
        /// <summary>
        /// Typed as the streaming form so callers reach streaming members without a cast, while
        /// Parent stays typed as IStaticCalcForm.
        /// </summary>
        new IXmlStreamingStaticCalcForm StreamingParent { get; }

        XElement Root { get; }
        new IMatrix<IStaticCalcCell> SpreadsheetCells { get; }
        new IItemProvider<string, IStaticCalcNamedReference> NamedReferences { get; }
        new IItemProvider<MetadataKey, IMetadataValue> MetadataValues { get; }

        new IEnumerable<MatrixPos> MatrixMaximums { get; }

        new string Id { get; }

        // reference resolution
        new IStaticCalcForm Parent { get; }
    
        new INavigableByUniformId ParentNavigator { get; }
        new IUniformId UniformId { get; }

        void Notify(IUniformId id);
        IHasUniformId GetChild(IUniformIdSegment segment);
        void Clear();


        IAstNode GetAstForCell(string name, MatrixPos id);
        FormulaSerializationReadContext GetReadContext(string name);
        IUniformId CreateChildId(IUniformIdSegment segment);
        string ToString();


        /// <summary>
        /// Takes the same name and position pair as GetAstForCell.
        /// </summary>
        CellOptimizationInfo GetInfoForCell(string name, MatrixPos id);
	}
}
