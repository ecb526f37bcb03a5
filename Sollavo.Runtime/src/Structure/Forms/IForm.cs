/*
 * A form within a formset: its data, metadata, key and master identity, and its sheets, which can
 * be fetched by name, created or found by predicate. It also resolves named references, tables,
 * special precedents and cells by name, defines names, applies form data, invokes macros and
 * exposes a scratch pad. It is disposable and keeps a modified flag.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Structure.Common;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.ScratchPad;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms
{
    public interface IForm : IMetadataItemProvider, ISheetProvider, IActiveFormsetElement,
        IHasVariableSet, INamedReferenceCreator<IFormNamedReference>, IHasModifiedFlag, INavigableChild<IFormset, string, FormKey>, IDisposable
    {
        IFormData Data { get; }
        /// <summary>
        /// The form's metadata as a dictionary view.
        /// </summary>
        IMetadata Metadata { get; }
        FormKey FormKey { get; }
        IEnumerable<ISheet> Sheets { get; }

        ISheet GetSheet(string name);
        ISheet CreateSheet(string name);
        ISheet FindSheet(Func<ISheet, bool> predicate);

        IEnumerable<IFormNamedReference> NamedReferences { get; }
        IFormNamedReference GetNamedReference(string name);

        IEnumerable<string> PresentationNames { get; }

        /// <summary>
        /// SheetCreated yields the new sheet, while SheetDeleted yields only the name of the
        /// deleted sheet.
        /// </summary>
        IObservable<ISheet> SheetCreated { get; }
        IObservable<string> SheetDeleted { get; }

        void InvokeMacro(string macroName);

        void ApplyFormData(IFormData formData);

        FormMasterId MasterId { get; }
        string TableName { get; }
        string MasterName { get; }
        IHasCalculationNode GetSpecialPrecedent(string name);
        
        ITable GetTable(string name);


        [ReviewDesign("Runtime: Review and resolve how cells are referenced by name.")]
        ICell GetCellByName(string name);
        IEnumerable<string> GetCellNames();
		/// <summary>
		/// The three DefineName overloads bind a name to a cell's uniform id, to a range on a named
		/// sheet, or to a cell given as a string.
		/// </summary>
		void DefineName(string name, UniformIds.IUniformId referencedCell);
		void DefineName(string name, string sheetName, Core.Matrix.MatrixRange range);

		void DefineName(string name, string referencedCell);

		IScratchPad ScratchPad { get; }
    }
}
