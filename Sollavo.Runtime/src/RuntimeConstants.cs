/*
 * Gathers runtime-wide constants: log category names, formset data format version numbers, two
 * marker Variant values and the master and patch file extensions. It also defines a dev-mode
 * controller that reads both of its flags from RuntimeDevModePreferences on every access, so
 * preference changes show at once. Finally, it defines the calculation runtime's exception type,
 * which offers format-string constructors.
 */
using Sollavo.Core.Collections;
using Sollavo.Runtime.Calculation.Values;
using System;
using System.Globalization;

namespace Sollavo.Runtime
{
    public static class RuntimeConstants
    {
        public static class GibraltarCategories
        {
            public const string MastersUpdate = "MastersUpdate";
            public const string Masters = "Masters";
            public const string Formset = "Formset";
            public const string IntelliConnect = "IntelliConnect";
            public const string LockFiles = "LockFiles";
            public const string CalcEngine = "CalcEngine";
        }
        /// <summary>
        /// The feature versions 5 and 6 fall inside the range 4 to 6 bounded by the minimum and
        /// current format versions, so plain int comparisons against them are meaningful.
        /// </summary>
        public const int FormsetDataFormatVersion = 6;
        public const int FormsetDataFormatMinVersion = 4;
        public const int FormsetDataArrayRowGuidVersion = 5;
        public const int FormsetDataFormKeyOrigTabNameVersion = 6;

        public static Core.Values.Variant ReflectedFieldName = RuntimeValueProxy.Create("Reflected");
        public static Core.Values.Variant ReflectedArrayOutOfBounds = RuntimeValueProxy.Create("ReflectedArrayBounds");

        public const string MasterFileExtension = ".sfsfmz";
        public const string PatchFileExtension = ".sfspmz";
    }

    class DefaultRuntimeDevModeController : IRuntimeDevModeController
    {
        public bool IsDevModeEnabled
        {
            get
            {
                return RuntimeDevModePreferences.IsDevModeEnabled;
            }
        }

        public bool AllowXlockedOverridePinkColor
        {
            get
            {
                return RuntimeDevModePreferences.AllowXlockedOverridePinkColor;
            }
        }
    }

    [Serializable]
    public class CalcRuntimeException : Exception
    {
        public CalcRuntimeException() { }
        public CalcRuntimeException(string message) : base(message) { }
        /// <summary>
        /// The message is treated as a composite format string in the current culture, so literal
        /// braces in it must be doubled, or string.Format throws FormatException.
        /// </summary>
        public CalcRuntimeException(string message, params object[] args) : base(string.Format(CultureInfo.CurrentCulture, message, args)) { }
        public CalcRuntimeException(string message, Exception inner) : base(message, inner) { }
        public CalcRuntimeException(string message, Exception inner, params object[] args) : base(string.Format(CultureInfo.CurrentCulture, message, args), inner) { }
    }
}
