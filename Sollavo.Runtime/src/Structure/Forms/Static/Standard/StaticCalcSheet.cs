/*
 * Models one sheet of a static calc form. It holds a 65536 by 65536 matrix of cells built by a
 * factory, case-insensitive local named references and its own metadata. Cells and local names
 * report changes to Notify, which forwards them to the owning StaticCalcForm. Navigation by
 * uniform id chooses between the cell matrix and the named references by the segment's axis. The
 * sheet's Id is its Name, which the form's sheet provider rewrites through ISupportsKeyChange when
 * the sheet is renamed.
 */
using System;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;
using System.Collections.Generic;

namespace Sollavo.Runtime.Structure.Forms.Static.Standard
{
    public class StaticCalcSheet : NavigableChildBase<IStaticCalcForm, FormMasterId, string>, IStaticCalcSheet, ISupportsKeyChange<string>
    {
        private readonly IItemProvider<string, IStaticCalcNamedReference> _namedReferences;
        private readonly IMatrixWithSetItem<IStaticCalcCell> _spreadsheetCells;


        readonly IItemProvider<MetadataKey, IMetadataValue> _metadata = new LazyItemProvider<MetadataKey, IMetadataValue, MetadataItemProviderTraits>();

        public StaticCalcSheet(IStaticCalcForm parent, string name)
            : base(parent)
        {
            Name = name;
            // Each cell is built with this sheet as its parent. The second lambda is true for any
            // entry that is not null.
            _spreadsheetCells = new MatrixWithSetItem<IStaticCalcCell>(65536, 65536, pos => new StaticCalcCell(this, pos), matrixObj => matrixObj != null);
            // Local names use OrdinalIgnoreCase and get this sheet as parent, which makes them
            // take the LocalName axis.
            _namedReferences = new DictionaryItemProvider<string, IStaticCalcNamedReference>(
                        StringComparer.OrdinalIgnoreCase,
                        sname =>
                            new StaticCalcNamedReference<StaticCalcSheet, string>(
                                           this,
                                           sname),
                                       (nref, sname) => ((ISupportsKeyChange<string>)nref).ChangeKey(sname));
        }

        public override IHasUniformId GetChild(IUniformIdSegment segment)
        {
            var axis = (FormsetDomainAxes)segment.Axis.AxisId;
            switch (axis)
            {
                case FormsetDomainAxes.Cell:
                    // The segment's value is read as a MatrixPos and used as the key into the cell
                    // matrix.
                    return _spreadsheetCells.GetItem(segment.GetValue<MatrixPos>());

                case FormsetDomainAxes.LocalName:
                    return NamedReferences.GetChild(segment);

                case FormsetDomainAxes.Metadata:
                    throw new NotImplementedException("Metadata Axis not implemented on sheet");

                default:
                    throw new ArgumentOutOfRangeException("segment", "Invalid segment axis");
            }
        }

       

        public override string Id
        {
            get { return Name; }
        }


        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.Sheet;
        }

        public IItemProvider<MetadataKey, IMetadataValue> MetadataValues => _metadata;

        public void Notify(IUniformId id)
        {
            // CalcForm casts the parent to StaticCalcForm, so the sheet must sit under that
            // concrete form for notifications to reach ModelUpdated.
            CalcForm.Notify(id);
        }   


        public string Name { get; private set; }        

        public IMatrix<IStaticCalcCell> SpreadsheetCells
        {
            get { return _spreadsheetCells; }
        }

        public IItemProvider<string, IStaticCalcNamedReference> NamedReferences
        {
            get { return _namedReferences; }
        }

        public IEnumerable<MatrixPos> MatrixMaximums => Enumerable.Empty<MatrixPos>();

        void Core.Collections.ISupportsKeyChange<string>.ChangeKey(string newKey)
        {
            // Invoked by the form's sheet provider on rename; Id reads Name, so it changes too.
            Name = newKey;
        }

        public StaticCalcForm CalcForm
        {
            get { return (StaticCalcForm)Parent; }
        }
    }
}
