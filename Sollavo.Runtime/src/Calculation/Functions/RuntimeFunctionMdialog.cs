/*
 * Shows a message box during macro evaluation and returns 1 when the user picks OK or Yes,
 * otherwise 0. Arguments are popped in order: message, prompt, an optional flag that picks
 * OK/Cancel buttons (true, the default) or Yes/No buttons (false), and an optional icon code that
 * defaults to "?". Empty text, a non-boolean flag or an unknown icon code returns the
 * invalid-value error before any box is shown. Outside macro evaluation an ignored-macro marker is
 * returned.
 */
using System.Windows;

using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(508)]
    public class RuntimeFunctionMdialog : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 2 || arguments.NumArguments > 4)
            {
                context.RecordErrorEvent("wrong number of arguments to function MDIALOG");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (context.InMacroEvaluation)
            {
                var message = ValueResolver.ResolveText(context, arguments.PopArg());
                var prompt = ValueResolver.ResolveText(context, arguments.PopArg());

                // A third argument that does not resolve to a boolean leaves the flag null, which
                // the check below rejects.
                bool? okToProceedIfYes = arguments.HasArgsRemaining ? ValueResolver.ResolveBool(context, arguments.PopArg()) : true;
                var iconType = arguments.HasArgsRemaining ? ValueResolver.ResolveText(context, arguments.PopArg()) : "?";
                if (string.IsNullOrEmpty(message) || string.IsNullOrEmpty(prompt) || !okToProceedIfYes.HasValue ||
                    string.IsNullOrEmpty(iconType))
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }

                MessageBoxImage converted;
                    switch (iconType)
                {
                    case "?":
                        converted = MessageBoxImage.Question;
                        break;
                    case "S":
                    case "s":
                        converted = MessageBoxImage.Hand;
                        break;
                    case "!":
                        converted = MessageBoxImage.Exclamation;
                        break;
                    case "*":
                        converted = MessageBoxImage.Asterisk;
                        break;
                    case "H":
                    case "h":
                        converted = MessageBoxImage.Hand;
                        break;
                    case "I":
                    case "i":
                        converted = MessageBoxImage.Asterisk;
                        break;
                    default:
                        return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }

                var mbButton = okToProceedIfYes.Value ? MessageBoxButton.OKCancel : MessageBoxButton.YesNo;
                var msgBoxResult = context.ShowMessageBox(prompt, message, mbButton, converted);
                // Cancel, No or any other result gives 0.
                return (msgBoxResult == MessageBoxResult.OK) || (msgBoxResult == MessageBoxResult.Yes)
                    ? RuntimeValueProxy.Create(1)
                    : Variant.ZeroInt32;
            }

            return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(RuntimeAppDefinedValue.IgnoredMacro, RuntimeValueProxy.Empty));
        }
    }
}
