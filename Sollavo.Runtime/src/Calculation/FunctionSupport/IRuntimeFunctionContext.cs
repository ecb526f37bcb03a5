/*
 * Provides the contexts handed to runtime functions. IRuntimeValueContext gives reference
 * resolution, an event tracker and the function's element. IRuntimeFunctionContext adds the prior
 * formula value, elementwise array and macro evaluation state, and actions a function may trigger.
 * Several of its methods match IRecalcEventContext members but take no INavigableByUniformId
 * element parameter.
 */
using System;

using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.External;
using System.Windows;
using Sollavo.Runtime.UniformIds;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    public interface IRuntimeValueContext : ICanResolveReferences, IHasRuntimeEventTracker
    {
        INavigableByUniformId FunctionContext { get; }
    }

    /// <summary>
    /// Macro call context that also carries a sheet and a range on it.
    /// </summary>
    public interface ISheetMacroCallContext : IMacroCallContext
    {
        Structure.Forms.ISheet Sheet { get; }
        MatrixRange Range { get;  }
    }

    public interface IRuntimeFunctionContext : IRuntimeValueContext
    {
        Variant PriorFormulaValue { get; }
        bool InElementwiseArrayEvaluation { get; }
        bool InMacroEvaluation { get; }
        MatrixPos ElementwiseArrayPosition { get; }
        MatrixRange ElementwiseArrayRange { get; }

        bool IsFormNoLink { get; }
        string GetFunctionName( int functionId );

        /// <summary>
        /// FireMacro takes the same IMacroCallContext that IRecalcEventContext.PostMacro takes, so
        /// an ISheetMacroCallContext can be passed to either.
        /// </summary>
        void FireMacro( IMacroCallContext macroCallContext );
        void FireGenevent( string eventName, IUniformId functionContext, Variant arg1Value, Variant arg2Value, Variant arg3Value );

        bool AddFeedback( INavigableByUniformId context, string feedbackName, Variant value );

        void AddMacroCommitAction( Action action );

        void AddIndirectReference( IReference reference );
        IReference ParseReference( string referenceString, bool useR1C1Style );

        MessageBoxResult ShowMessageBox( string title, string caption, MessageBoxButton button, MessageBoxImage img );

        bool RequestApplicationData( ApplicationDataRequest args );

        void AddIndirectPrecendent( IHasCalculationNode hasCalculationNode );

        /// <summary>
        /// Returns a provider of external functions for a module name and calling style.
        /// </summary>
        IExternFuncProvider GetExternFuncProvider( string moduleName, string callingStyle );

        void SetDirty();
        void SetAlwaysCalculate();

        int GetViewActiveRecord();
    }
}
