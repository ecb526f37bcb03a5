/*
 * Reports whether the version of the running runtime assembly is at least a version given as text.
 * Call checks that there is exactly one argument, Implementation parses it, and CheckMinVersion
 * compares the two.
 */
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using System;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(FunctionMetadata.HelpIndex.Hasmxver)]
    public class RuntimeFunctionHasmxver : IRuntimeFunction
    {
        /// <summary>
        /// Read once, from the assembly that contains this class.
        /// </summary>
        private static readonly Version RuntimeVersion = typeof (RuntimeFunctionHasmxver).Assembly.GetName().Version;

        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            bool fail = false;

            if (arguments.NumArguments != 1)
            {
                context.RecordErrorEvent("wrong number of arguments to function HASMXVER");
                fail = true;
            }

            // The argument is still resolved after an argument-count error, and a failed resolve
            // also sets fail; either way the result is the invalid-value error.
            var argVersion = arguments.NumArguments > 0 ? 
                                context.ResolveAndConvertToString(arguments.Arg0, ref fail) : null;

            if (fail)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;

            return Implementation(context, argVersion);
        }

        private static bool CheckMinVersion(Version version)
        {
            var runtimeVersion = RuntimeVersion;
            // First digit is 0 --> IGNORE 1st Digit
            if (version.Major == 0)
            {
                runtimeVersion = new Version(0, RuntimeVersion.Minor, RuntimeVersion.Build, RuntimeVersion.Revision);
            }

            return runtimeVersion.CompareTo(version) >= 0;
        }

        public Variant Implementation(IRuntimeFunctionContext context, string argVersion)
        {
            Version version;
            // Version.TryParse needs at least a major and a minor part, so "3" gives the
            // invalid-value error.
            if (!Version.TryParse(argVersion, out version))
                return RuntimeValueProxy.RuntimeErrorInvalidValue;

            return RuntimeValueProxy.Create(CheckMinVersion(version));
        }
    }
}
