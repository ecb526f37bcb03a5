using System.Collections.Generic;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation
{
    public static class CalculationModelExtensions
    {
        static bool _writeArrayUpdates;

        /// <summary>
        /// Shared change test for calculated and entered values. On return, oldValue holds the
        /// value the caller should store, and the result is true when that value differs from what
        /// was there. For an array that is already wrapped in a CellDataArray, the wrapper is
        /// updated in place, so the caller stores the same instance again.
        /// </summary>
        private static bool UpdateValue(this ICanResolveReferences resolver, CalculationNode node, Variant newValue, ref Variant oldValue, bool resolveValueToNonRefType, bool convertEmptyToZero, bool alwaysReplaceArrayInner, bool ignoreInputOptimizations)
        {
            var newValueType = newValue.GetValueType();
            // Taken before deep resolution, because resolving a reference replaces the type. A
            // value that came in as a reference forces the array comparison to be skipped further
            // down.
            var newWasRef = newValueType == RuntimeVariantTypeInfo.Reference;
            if (resolveValueToNonRefType && newValue != null)
            {
                newValue = resolver.DeepResolveToValue(newValue);
                newValueType = newValue.GetValueType();
            }

            if (newValueType == VariantTypeInfo.AppDefined)
		    {
				// An app-defined value with this type number is never written. Returning false
				// leaves the slot unchanged and reports no change.
				if (newValue.ActualValue<AppDefinedValue>().AppTypeNum == RuntimeAppDefinedValue.IgnoredMacro)
                {
					return false;
                }
            }

            if (newValueType == VariantTypeInfo.Empty && convertEmptyToZero)
            {
                newValue = Variant.ZeroDouble;
                newValueType = VariantTypeInfo.Double;
            }

            // Both array kinds go through the same path, so an incoming CellDataArray is treated
            // as a plain value array from here on.
            if (newValueType == RuntimeVariantTypeInfo.CellDataArray)
                newValueType = RuntimeVariantTypeInfo.ValueArray;

            var isNewArray = newValueType == RuntimeVariantTypeInfo.ValueArray;
            if (isNewArray)
            {
                var newArray = newValue.ActualValue<IValueArray>();
                if (oldValue.GetValueType() == RuntimeVariantTypeInfo.CellDataArray)
                {
                    var oldArray = oldValue.ActualValue<ICellDataArray>();
                    var cellDataArray = oldArray as CellDataArray;
                    // If the new value array doesn't have the cells the old one had (this can happen if the output didn't
                    // have the results of unrolled array function instances), reconstruct the old array from the entered values.
                    if (cellDataArray == null && oldArray is SavedCalcArray savedCalcArray && savedCalcArray.HasOverrides)
                    {
                        cellDataArray = new CellDataArray(node, newArray);
                        foreach (var entry in oldArray.ItemsWithPosition(MissingItemHandling.ReturnEnumeratedValue))
                        {
                            if (entry.Item.IsOverridden())
                                cellDataArray.GetItem(entry.Position).Value = entry.Item.EnteredValue;
                        }
                        // oldValue is passed by ref, so the rebuilt array reaches the caller even
                        // when the checks below return early.
                        oldValue = RuntimeValueProxy.Proxy.CreateValue((ICellDataArray)cellDataArray);
                    }

                    if (cellDataArray != null)
                    {
                        // If the same array comes back, or a wrapper around it, the contents may
                        // have changed in place. The cache is reset and a change is reported
                        // without any comparison.
                        if (cellDataArray == newArray)
                        {
                            cellDataArray.ResetCache();
                            return true;
                        }
                        if (newArray is IHasInner<IValueArray> arrayWithInner && arrayWithInner.Inner == cellDataArray)
                        {
                            cellDataArray.ResetCache();
                            return true;
                        }

                        // During a full recalc, after dirtying through a reference, or once the
                        // node is already flagged, the contents are replaced without comparing
                        // them to the old ones.
                        var ignoreComparison = alwaysReplaceArrayInner || newWasRef || node.WasDirtiedByReference || node.IgnoreArrayComparison;
                        var replacedAllValues = cellDataArray.ReplaceInner(newArray, ignoreComparison, ignoreInputOptimizations);
                        // The flag is only set when a comparison actually ran and every value was
                        // replaced.
                        if (!ignoreComparison && replacedAllValues)
                        {
                            // Ignore any following array equalty checks since eventually we will need to use the original calculated value for comparisons
                            node.SetIgnoreArrayComparison();
                        }
                        cellDataArray.HasBeenUpdated = true;
                        var visitedDependents = new Dictionary<int, bool>();
                        // When only some values were replaced, no change is reported. Dependents
                        // that aggregate the array are still dirtied, because the aggregate may
                        // have moved anyway.
                        if (!replacedAllValues)
                        {
                            node.MarkDependentsThatAgregatesArray(visitedDependents);
                        }
                        return replacedAllValues;
                    }
                }
                // Every new array gets wrapped in a CellDataArray tied to this node. That is the
                // shape the in-place branch above looks for on the next update.
                var cdArray = new CellDataArray(node, newArray);
                newValue = RuntimeValueProxy.Proxy.CreateValue((ICellDataArray)cdArray);
            }
            // A new array always counts as changed; its elements are not compared.
            if (oldValue == null || isNewArray || !RuntimeValueProxy.Proxy.IsEqualTo(newValue, oldValue))
            {
                oldValue = newValue;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Update calculated value of this slot or value of this slot. Set the node to changed if the slot value changed.
        /// Returns true if the value changed. Resolves references.
        /// </summary>
        public static bool SetCalculatedValue(this ICanResolveReferences context, CalculationNode node, Variant newValue, IValueSlot slot, bool resolveValueToNonRefType, bool convertEmptyToZero)
        {
            bool alwaysReplaceArrayInner = false;
            bool ignoreInputOptimizations = false;
            // With no calc engine, both flags stay false, so arrays are compared and input
            // optimizations stay on.
            if (context is IHasCalcEngine hasCalcEngine && hasCalcEngine.CalcEngine != null)
            {
                alwaysReplaceArrayInner = hasCalcEngine.CalcEngine.State.HasFlag(CalcEngineState.FullRecalc);
                ignoreInputOptimizations = hasCalcEngine.CalcEngine.DisableInputOptimizations;
            }

            var oldValue = slot.CalculatedValue;
            if (context.UpdateValue(node, newValue, ref oldValue, resolveValueToNonRefType, convertEmptyToZero, alwaysReplaceArrayInner, ignoreInputOptimizations))
            {
                slot.CalculatedValue = oldValue;

                // If the entered value is unset, the calculation node created a value
                // in the output.  This extra value in the output should be treated as
                // changed data as well.  Once a result value is set the same way as
                // the input value (by one of these *SetValue() methods), it will not be
                // set unset by unset ever again.  That is why slot.IsUnset is checked.
                // As soon as it is no longer unset, this bit of logic stops executing.
                if (node != null && slot.EnteredValue.IsUnset)
                {
                    // InvalidCell dirties no views. MakeViewsDirty ignores that position.
                    node.SetChanged(true, MatrixPos.InvalidCell);
                }

                return true;
            }
            if (!object.ReferenceEquals(oldValue, slot.CalculatedValue))
            {
                slot.CalculatedValue = oldValue;
            }
            return false;
        }


        /// <summary>
        /// Update the entered value of this slot.  Set the node to changed if the entered value changed. 
        /// Returns true if the value changed.  Resolves references.
        /// </summary>
        public static bool SetEnteredValue(this ICanResolveReferences context, CalculationNode node, Variant newValue, IValueSlot slot)
        {
            bool alwaysReplaceArrayInner = false;
            bool ignoreInputOptimizations = false;
            if (context is IHasCalcEngine hasCalcEngine && hasCalcEngine.CalcEngine != null)
            {
                alwaysReplaceArrayInner = hasCalcEngine.CalcEngine.State.HasFlag(CalcEngineState.FullRecalc);
                ignoreInputOptimizations = hasCalcEngine.CalcEngine.DisableInputOptimizations;
            }

            // The new value is compared against the entered value, not the calculated one.
            var oldValue = slot.Value;
            if (context.UpdateValue(node, newValue, ref oldValue, resolveValueToNonRefType: true, 
              convertEmptyToZero: false, alwaysReplaceArrayInner: alwaysReplaceArrayInner, ignoreInputOptimizations))
            {
                slot.Value = oldValue;

                if (node != null)
                {
                    node.SetChanged(true, MatrixPos.InvalidCell);
                }
                return true;
            }

            // Handle the case where the formula calculates something then a spreadsheet function
            // replaces the result.  In this case, we need to set Value to the same as the calculated
            // value since the spreadsheet function will not be called again.
            if (!slot.IsOverridden())
            {
                slot.Value = oldValue;
            }

            return false;
        }

        /// <summary>
        /// Writes each participant with its precedents and dependents, one line per element, for
        /// diagnostics.
        /// </summary>
        public static void DumpDependencyGraph(this CalculationNodeList list, System.Action<string> forEachLine)
        {
            foreach (var node in list.CalcParticipants)
            {
                forEachLine.Invoke("Node: " + node.CalcElement);
                forEachLine.Invoke("   Precedents:");
                foreach (var prec in node.Precedents)
                {
                    forEachLine.Invoke("     " + prec.CalcElement);
                }
                forEachLine.Invoke("   Dependents:");
                foreach (var dep in node.Dependents)
                {
                    forEachLine.Invoke("     " + dep.CalcElement);
                }
            }
        }
    }
}
