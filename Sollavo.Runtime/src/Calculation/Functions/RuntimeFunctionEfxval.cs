/*
 * Implements EFXVAL by pushing every text argument onto a persistent stack through Repeat, then
 * building the result once in CreateXml. CreateXml reads the arguments back in order and checks
 * the count and the text, type and Boolean slots. It splits arguments after the seventh into
 * values and an optional trailing format flag, then calls ExcelStringHelpers.EfileXmlValue, whose
 * failure becomes the invalid-value error.
 */
using System;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	//Parer EFXVAL((text as text), (type as text), [uuidFalso as boolean], (defaultFiler as text), (designAgency as text), (version as text), (namingSystem as text), [format as boolean]/(value as text))
    [FunctionMetadata(514)]
    public class RuntimeFunctionEfxval : CurryText<PersistentStack<string>>, IRuntimeFunction
    {
        public RuntimeFunctionEfxval()
		 : base(HandleNextString, CreateXml, CurryVisitor<PersistentStack<string>>.Repeat)
        {
        }

        public override CurryState<PersistentStack<string>> StartState() => CurryState.Create(PersistentStack<string>.Empty, this);

        private static string GetArgument(string[] args, int index)
        {
            // Positions past the end read as empty, so optional slots 3 to 6 default to empty text
            // in short calls.
            if (index > args.Length - 1)
                return string.Empty;
            return args[index];
        }

        private static Result<bool> GetArgumentAsBoolean(string[] args, int index, bool defaultValue)
        {
            var arg = GetArgument(args, index);
            if (string.IsNullOrEmpty(arg))
                return Result.Success(defaultValue);
            // Only empty text (the default), "0" and text that bool.TryParse accepts are allowed,
            // so "1" or "yes" gives a failure.
            if (arg.Equals("0"))
                return Result.Success(false);
            if (bool.TryParse(arg, out var value))
                return Result.Success(value);
            return Result.Failure<bool>("Invalid Boolean Value.");
        }

        private static Variant CreateXml(IRuntimeFunctionContext arg1, PersistentStack<string> arg2)
        {
            var args = arg2.ToFifoArray();
            var length = args.Length;
            if (length < 2)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            // Accepted counts are therefore 2 to 4 and 7 or more, and five or six arguments are
            // rejected.
            if (length >= 5 && length <= 6)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            var textArg = GetArgument(args, 0);
            var typeArg = GetArgument(args, 1);
            if (string.IsNullOrEmpty(textArg) || string.IsNullOrEmpty(typeArg))
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            var defaultUuidFlagArg = GetArgumentAsBoolean(args, 2, true);
            if (!defaultUuidFlagArg.IsSuccess)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            var defaultFileArg = GetArgument(args, 3);
            var agencyArg = GetArgument(args, 4);
            var versionArg = GetArgument(args, 5);
            var namingSystemArg = GetArgument(args, 6);
            var nonValuesCount = length - 1;
            var formatFlag = true;
            // The last argument is the format flag only when it parses as a Boolean, and it is
            // then left out of the values.
            if (length > 7 && bool.TryParse(GetArgument(args, nonValuesCount), out var formatFlagValue))
            {
                formatFlag = formatFlagValue;
                nonValuesCount--;
            }
            // With 10 arguments ending in "false", nonValuesCount is 8 and the values are args 7
            // and 8. If the last argument does not parse, the count stays 9 and the values are
            // args 7 to 9.
            var valueArgs = length > 7 ? args.Skip(7).Take(nonValuesCount - 6) : Enumerable.Empty<string>();
            var xmlResult = ExcelStringHelpers.EfileXmlValue(textArg, typeArg, defaultUuidFlagArg.Value, defaultFileArg, agencyArg, versionArg, namingSystemArg, formatFlag, valueArgs);
            if (xmlResult.IsSuccess)
                return RuntimeValueProxy.Create(xmlResult.Value);
            return RuntimeValueProxy.RuntimeErrorInvalidValue;
        }

        private static PersistentStack<string> HandleNextString(IRuntimeFunctionContext context, PersistentStack<string> arg1, string arg2)
        {
            // Null is stored as an empty string, so later IsNullOrEmpty checks treat both alike.
            return arg1.Push(string.IsNullOrEmpty(arg2) ? string.Empty : arg2);
        }
    }
}
