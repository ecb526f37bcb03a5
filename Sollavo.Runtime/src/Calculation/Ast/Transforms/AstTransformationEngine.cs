/*
 * Evaluates formula text against AST patterns. The engine builds a parser, takes the default
 * function library and the portable reference creator, and wires them into a parsing host.
 * EvaluateFormula passes all of these, plus a root and context pattern, to the formula evaluator
 * and wraps the resulting variant as a runtime value. The parsing host turns each parsed reference
 * into a reference object by sending each reference kind to its own creator. Name references
 * become simple references whose uniform IDs are built under the context's ID.
 */
using System;
using System.Linq;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Functions;
using Sollavo.Runtime.Structure.Forms.Active.Standard;

namespace Sollavo.Runtime.Calculation.Ast.Transforms
{
   /// <summary>
   /// AST Engine with limited interpreter abilities.
   /// </summary>
   public class AstTransformationEngine
   {
      private readonly IParsingHost _parsingHost;
      private readonly IFunctionLibrary _functionLibrary;
      private readonly IReferenceCreator _referenceCreator;
      private readonly FormulaParser _parser;

      public AstTransformationEngine()
      {
         _parser = new FormulaParser();
         _functionLibrary = FunctionLibrary.Default;
         _referenceCreator = PortableReferenceCreator.Creator;
         // The host is created last because it takes the parser, library and reference creator
         // assigned above, and it keeps a reference to the engine itself.
         _parsingHost = new AstTransformationEngineParsingHost(this, _functionLibrary, _parser, _referenceCreator);
      }

      public RuntimeValue EvaluateFormula(AstPattern root, AstPattern context, string formula)
      {
         // Both root and context are AstPatterns, which implement IReferenceValueResolver and
         // INavigableByUniformId.
         return RuntimeValue.FromVariant(Formula.ParseAndEvaluate(formula, _parsingHost, _functionLibrary, _referenceCreator, root, context));
      }
   }

   public partial class AstTransformationEngineParsingHost : ParsingHost
   {
      private readonly AstTransformationEngine _engine;

      public AstTransformationEngineParsingHost(AstTransformationEngine engine,
         IFunctionLibrary functionLibrary, IAstParser astParser, IReferenceCreator referenceCreator)
         : base(functionLibrary, astParser, referenceCreator)
      {
         _engine = engine;
      }

      public override IReference CreateReference(INavigableByUniformId context, AstReference astReference, bool forcePortable)
      {
         // even if forcePortable is false, this parsing host isn't portable, so might do non-portable creation
         switch (astReference.ReferenceType)
         {
            case AstReferenceType.LocalCell:
               return CreateLocalCellReference(context, (AstLocalCellReference)astReference, forcePortable);
            case AstReferenceType.ExplicitCell:
               return CreateExplicitCellReference(context, (AstCellReference)astReference, forcePortable);
            case AstReferenceType.LocalRange:
               return CreateLocalRangeReference(context, (AstLocalRangeReference)astReference, forcePortable);
            case AstReferenceType.ExplicitRange:
               return CreateExplicitRangeReference(context, (AstRangeReference)astReference, forcePortable);
            case AstReferenceType.LocalName:
               return CreateLocalNameReference(context, (AstLocalNameReference)astReference, forcePortable);
            case AstReferenceType.ExplicitName:
               return CreateExplicitNameReference(context, (AstNameReference)astReference, forcePortable);
            // Any reference type other than the six handled kinds throws
            // ArgumentOutOfRangeException.
            default:
               throw new ArgumentOutOfRangeException();
         }
      }

      private IReference CreateExplicitNameReference(INavigableByUniformId context, AstNameReference astReference, bool forcePortable)
      {
         // The ID sits two levels under the context, first the form-or-sheet segment and then the
         // name, both on the simple data axis; forcePortable is not read here.
         return _referenceCreator.CreateSimpleReference(context.UniformId, context.UniformId.CreateChildId(UniformId.SimpleDataUniformIdAxis, astReference.FormOrSheet).CreateChildId(UniformId.SimpleDataUniformIdAxis, astReference.Name));
      }

      private IReference CreateLocalNameReference(INavigableByUniformId context, AstLocalNameReference astReference, bool forcePortable)
      {
         var nm = astReference.Name;
         // A name found in any frame of the lambda argument stack resolves to an argument ID
         // instead of a data ID, so a lambda parameter takes precedence over a same-named local
         // item; the Count check skips the search when the stack is empty.
         if (_lambdaArgumentStack.Count > 0 && _lambdaArgumentStack.Any(args => args.Contains(nm)))
         {
            // Argument references always use the portable creator, not the injected one.
            return PortableReferenceCreator.Creator.CreateSimpleReference(context.UniformId, UniformId.CreateArgumentUniformId(nm));
         }
         return _referenceCreator.CreateSimpleReference(context.UniformId, context.UniformId.CreateChildId(UniformId.SimpleDataUniformIdAxis, astReference.Name));
      }
   }
}
