/*
 * Services available during recalculation: posting macros, commit actions and named events with
 * three argument values, adding feedback, showing a message box and requesting application data.
 * It also records indirect precedents and references for an element, parses reference strings with
 * or without R1C1 style and reads the view's active record. It reaches a runtime event tracker
 * through IHasRuntimeEventTracker.
 */
using System;

using Sollavo.Core.Values;

using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using System.Windows;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Formulas
{
    public interface IRecalcEventContext : IHasRuntimeEventTracker
    {
        void PostMacro( IMacroCallContext macroCallContext );
        void PostMacroCommitAction( Action action );
        void PostGenevent( string eventName, IUniformId functionContext, Variant arg1Value, Variant arg2Value, Variant arg3Value );

        bool AddFeedback( INavigableByUniformId context, string feedbackName, Variant value );

        MessageBoxResult ShowMessageBox( string title, string caption, MessageBoxButton button, MessageBoxImage img );
        
        bool RequestApplicationData( ApplicationDataRequest args );

        void AddIndirectPrecendent( INavigableByUniformId elementContext, IHasCalculationNode hasCalculationNode );
        void AddIndirectReference( INavigableByUniformId elementContext, IReference reference );
        IReference ParseReference( INavigableByUniformId elementContext, string referenceString, bool useR1C1Style );

        int GetViewActiveRecord();
    }
}
