/*
 * Decodes the component stream that BinaryWriterFormulaBuilder produces and replays it into an
 * IFormulaBuilder. The stream holds a 7-bit component count, then each component's type tag
 * followed by its integer payload. Constants and references are stored as indexes into the read
 * context's tables, so the context must be the one that goes with this stream. The method returns
 * whatever builder.Finish produces.
 */
using System;
using System.IO;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    public class BinaryReaderFormulaReader
    {
        public IFormula ReadFormula(BinaryReader reader,
                                    FormulaSerializationReadContext readContext,
                                    string sheetName,
                                    IFormulaBuilder builder,
                                    IConverter<AstReference, IReference> referenceLookup)
        {
            // The count was written by Reserve and is passed on so the target builder can size
            // itself first.
            int count = reader.Read7BitEncodedInt();
            builder.Reserve(count);
            
            for (int i = 0; i < count; i++)
            {
                // Each tag is followed by a fixed number of ints: one for Constant, two for
                // Function, one for Reference and three for FlowControl. Reading more or fewer
                // would misalign every later component.
                var type = (FormulaComponentType)reader.Read7BitEncodedInt();
                switch (type)
                {
                    case FormulaComponentType.Constant:
                        int index = reader.Read7BitEncodedInt();
                        Variant value = readContext.GetValue(index);
                        builder.AddConstant(value);
                        break;

                    case FormulaComponentType.Function:
                        int functionId = reader.Read7BitEncodedInt();
                        int numArgs = reader.Read7BitEncodedInt();
                        builder.AddFunction(functionId, numArgs);
                        break;

                    case FormulaComponentType.Reference:
                        // read a reference
                        int refIndex = reader.Read7BitEncodedInt();
                        // The index is resolved within sheetName, so the same index can mean
                        // different references on different sheets.
                        AstReference astReference = readContext.GetAstReference(sheetName, refIndex);

                        // Look up the reference or convert it in place.
                        IReference reference = referenceLookup.Convert(astReference);
                        // Both forms are passed to the builder. BinaryWriterFormulaBuilder, for
                        // one, ignores the converted reference and re-indexes the AST form.
                        builder.AddReference(reference, astReference);
                        break;

                    case FormulaComponentType.FlowControl:
                        var op = (FlowControlOp) reader.Read7BitEncodedInt();

                        // Read in the order TrueSpan then FalseSpan, which is the order the writer
                        // uses.
                        int trueSpan = reader.Read7BitEncodedInt();
                        int falseSpan = reader.Read7BitEncodedInt();

                        var flowControl = new FlowControl
                                              {
                                                  Op = op,
                                                  TrueSpan = trueSpan,
                                                  FalseSpan = falseSpan
                                              };
                        builder.AddFlowControl(flowControl);
                        break;

                    default:
                        // An unknown tag aborts the whole read.
                        throw new ArgumentOutOfRangeException();
                }
            }

            return builder.Finish();
        }
    }
}
