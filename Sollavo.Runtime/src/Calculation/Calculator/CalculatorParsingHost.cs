/*
 * Decides how AST references become runtime references inside the standalone calculator. Only
 * unqualified names map to their own data entries. Every cell, range and qualified-name reference
 * maps to a data id built from one fixed marker string, so a lookup finds no entry unless a value
 * was stored under that exact string.
 */
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Calculator
{
    public class CalculatorParsingHost : ParsingHost
    {
        private readonly CalculatorData _dataContainer;

        public CalculatorParsingHost(
            CalculatorData dataContainer, 
            IFunctionLibrary functionLibrary, IAstParser astParser,
            IReferenceCreator referenceCreator) : 
            base(functionLibrary, astParser, referenceCreator)
        {
            _dataContainer = dataContainer;
        }

        public override IReference CreateReference(
            INavigableByUniformId context, AstReference astReference, bool forcePortable)
        {
            switch (astReference.ReferenceType)
            {
                case AstReferenceType.LocalName:

                    // The id is built from the bare name even when no value exists yet, so a
                    // formula can refer to a name before it is defined. The forcePortable flag is
                    // not consulted here.
                    return _referenceCreator.CreateSimpleReference(
                        context.UniformId, _dataContainer.GetDataId(((AstLocalNameReference)astReference).Name));

                case AstReferenceType.LocalCell:
                case AstReferenceType.ExplicitCell:
                case AstReferenceType.LocalRange:
                case AstReferenceType.ExplicitRange:
                case AstReferenceType.ExplicitName:
                    return _referenceCreator.CreateSimpleReference(
                        context.UniformId, _dataContainer.GetDataId("<INVALID_REFERENCE>"));

                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }
}
