/*
 * Ties an optional formula and a value slot to a calculation node in the dependency graph. Update
 * evaluates the formula against the slot's previous result and writes the new one back through
 * CalculationModelExtensions. SetFormula marks the node dirty and decides whether its precedent
 * links must be rebuilt, and RebuildPrecedents and Detach clear and relink those links in the node
 * list. The slot field is the state every method shares.
 */
#region Using Directives

using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.UniformIds;
using Sollavo.Core.Matrix;
using System.Linq;
using System.Collections.Generic;

#endregion

namespace Sollavo.Runtime.Calculation
{
    public class CalculatedValue : IUpdatableElement
    {
        #region Construction

        /// <summary>
        /// The caller supplies the slot, so storage can be shared with or owned by another object.
        /// </summary>
        public CalculatedValue( IValueSlot valueSlot )
        {
            _innerValueSlot = valueSlot;
        }

        public CalculatedValue()
        {
            _innerValueSlot = new SimpleValueSlot();
        }
        #endregion

        #region Properties

        public IFormula Formula
        {
            get;
            private set;
        }
        #endregion

        #region Methods

        public void Update( IHasFormulaEvaluator coreContext, CalculationNode currentNode,
            INavigableByUniformId elementContext )
        {
            // With no formula, Update leaves the slot unchanged, so an entered value stays.
            if ( Formula != null )
            {
                Variant evaluated;
                // The slot's current calculated value is passed to the evaluator as the previous
                // result.
                coreContext.FormulaEvaluator.Evaluate( elementContext, Formula, _innerValueSlot.CalculatedValue,
                    currentNode, out evaluated );

                var replaced = evaluated;
                CalculationModelExtensions.SetCalculatedValue( coreContext, currentNode, replaced,
                    _innerValueSlot, true, EmptyToZero() );
            }
        }

        /// <summary>
        /// Returns true unless the formula's last component is the EMPTYIF function; with no
        /// formula the null-conditional chain yields null, which differs from the id, so the result
        /// is true.
        /// </summary>
        private bool EmptyToZero()
        {
            return (Formula?.Components.LastOrDefault() as FunctionRuntimeFormulaComponent)?.FunctionId != EmptyIfFunctionId;
        }

        public void SetCalculatedValue( ICalculationContext coreContext, CalculationNode currentNode, Variant value )
        {
            // Always passes true for both trailing flags, while Update derives the last one from
            // EmptyToZero.
            CalculationModelExtensions.SetCalculatedValue( coreContext, currentNode, value, _innerValueSlot, true, true );
        }

        public void SetEnteredValue( ICalculationContext coreContext, CalculationNode currentNode, Variant value )
        {
            CalculationModelExtensions.SetEnteredValue( coreContext, currentNode, value, _innerValueSlot );
        }

        public void RebuildPrecedents( IHasNodeList coreContext, CalculationNode currentNode )
        {
            // Old links are cleared first so a formula that no longer references a node does not
            // keep it as a precedent.
            currentNode.ClearPrecedents( coreContext.NodeList );

            if ( Formula != null )
            {
                coreContext.LinkFormulaPrecedents( currentNode, Formula );
            }
        }

        /// <summary>
        /// List of functions that have side effects or hidden dependencies.
        /// Any formula that includes one of these must retain its dependency set through every recalc.
        /// </summary>
        private static readonly string[] FuncsRequiringRebuild = new[] {
            "GENEVENT",
            "ENVVAR",
            "RETURNVAR",
            "FORMVAR",
            "AWBGET",
            "GETWBNAME",
            "DBLINK",
            "INDIRECT",
            "OFFSET",
            "SHEETGET",
            "RANGE",
        };

        /// <summary>
        /// This method sets the formula that will be used to evaluate this value.
        /// </summary>
        /// <param name="coreContext">the running context</param>
        public void SetFormula( ICalculationContext coreContext, CalculationNode currentNode, IFormula formula )
        {
            // The formula is stored even when currentNode is null, in which case no graph
            // bookkeeping is done.
            Formula = formula;

            if ( currentNode != null )
            {
                currentNode.SetChanged( false, MatrixPos.InvalidCell );
                currentNode.SetDirty( true );

                // If the formula is removed, a rebuild is needed only to drop existing precedents.
                // If the node already has precedents, or the node list is already flagged, it
                // stays true. Otherwise the components are scanned: a formula of only constants
                // and unlisted functions gives false, while any reference gives true.
                var needToRebuildPrecedents = true;
                if ( Formula == null )
                {
                    needToRebuildPrecedents = currentNode.HasPrecedents;
                }
                else if ( currentNode.HasPrecedents )
                {
                    needToRebuildPrecedents = true;
                }
                else if ( coreContext.NodeList.NeedToRebuildPrecedents == false )
                {
                    needToRebuildPrecedents = false;
                    foreach ( var formulaComponent in Formula.Components )
                    {
                        if ( formulaComponent is ReferenceFormulaComponent referenceComponent)
                        {
                            needToRebuildPrecedents = true;
                            break;
                        }

                        if (formulaComponent is FunctionRuntimeFormulaComponent funcComponent)
                        {
                            // Some functions can have side effects or dynamic behavior that need a full recalc.
                            int funcId = funcComponent.FunctionId;
                            string funcName = coreContext.FunctionLibrary.GetFunctionName(funcId, false);
                            // The match ignores case, so a library name of "offset" still forces a
                            // rebuild.
                            if (FuncsRequiringRebuild.Contains(funcName, StringComparer.OrdinalIgnoreCase))
                            {
                                needToRebuildPrecedents = true;
                                break;
                            }
                        }
                    }

                }

                currentNode.FormulaChanged( coreContext.NodeList, needToRebuildPrecedents );
            }
        }

        public void Detach( ICalculationContext coreContext, CalculationNode currentNode )
        {
            if ( currentNode != null )
            {
                // Precedents are cleared before dependents, and the rebuild flag is reset so the
                // removed node is not queued for relinking.
                currentNode.ClearPrecedents( coreContext.NodeList );
                currentNode.SetChanged( false, MatrixPos.InvalidCell );
                // nobody depends on this element anymore so it's going away.
                currentNode.ClearNeedToRebuildPrecendents();
                currentNode.ClearDependents( coreContext.NodeList );
            }
        }

        public void ClearCache()
        {
            // Clears cached results held in the slot's value so later reads recompute them.
            ValueCacheResetVisitor.Reset( _innerValueSlot.Value );
        }
        #endregion

        #region Fields

        private readonly IValueSlot _innerValueSlot;


        private const int EmptyIfFunctionId = Functions.FunctionNameID.EMPTYIF;
        #endregion
    }
}
