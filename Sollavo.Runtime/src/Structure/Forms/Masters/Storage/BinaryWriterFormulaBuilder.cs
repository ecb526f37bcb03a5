/*
 * An IFormulaBuilder that serializes components instead of building a formula. Each Add call
 * writes a type tag and its integer payload, while constant values and references go into the
 * write context's tables and only their indexes are written. BinaryReaderFormulaReader reads this
 * exact layout back, so the two must change together. Reserve has to be called first, with the
 * exact number of components that follow.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Sollavo.Core;
using Sollavo.Core.IO;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    public class BinaryWriterFormulaBuilder : IFormulaBuilder
    {
        private readonly FormulaSerializationWriteContext _writeContext;
        private readonly BinaryWriter _writer;

        public BinaryWriterFormulaBuilder(FormulaSerializationWriteContext writeContext, BinaryWriter writer)
        {
            _writeContext = writeContext;
            _writer = writer;
        }

        public void Reserve(int numComponents)
        {
            _writer.Write7BitEncodedInt(numComponents);
        }

        public void AddConstant(Variant value)
        {
            int index = _writeContext.AddValue(value);
            _writer.Write7BitEncodedInt((int)FormulaComponentType.Constant);
            _writer.Write7BitEncodedInt(index);
        }

        public void AddReference(IReference reference, AstReference originalReference)
        {
            // The converted reference is not written. The original AST reference is indexed under
            // the context's current sheet, so CurrentSheetName must be set before that sheet's
            // formulas are written.
            int refIndex = _writeContext.AddReference(_writeContext.CurrentSheetName, originalReference);
            _writer.Write7BitEncodedInt((int)FormulaComponentType.Reference);
            _writer.Write7BitEncodedInt(refIndex);
        }

        public void AddFunction(int functionId, int numberOfArguments)
        {
            _writer.Write7BitEncodedInt((int)FormulaComponentType.Function);
            _writer.Write7BitEncodedInt(functionId);
            _writer.Write7BitEncodedInt(numberOfArguments);
        }

        public void AddFlowControl(FlowControl flow)
        {
            _writer.Write7BitEncodedInt((int)FormulaComponentType.FlowControl);
            _writer.Write7BitEncodedInt((int)flow.Op);
            _writer.Write7BitEncodedInt(flow.TrueSpan);
            _writer.Write7BitEncodedInt(flow.FalseSpan);
        }

        public IFormula Finish()
        {
            // This method usually returns a formula result. Since this is used as a serialization sink
            // we return nothing and ignore this behavior.
            return null;
        }

        public List<IFormulaComponent> Components
        {
            // This sink keeps no component list, so reading it always throws.
            get { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// Stored only. Nothing in this builder writes it to the stream.
        /// </summary>
        public bool AggregatesArrayValues { get; set; }
    }
}
