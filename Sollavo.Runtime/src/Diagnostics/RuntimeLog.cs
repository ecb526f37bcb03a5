/*
 * Static front end for calc loop logging that forwards every call to one shared RuntimeLogFile.
 * Each method carries Conditional("LOG_CALC_LOOP"), so calls compile away unless that symbol is
 * defined where they are made. A loop is expected to open with StartCalcLoop, nest
 * StartScope/EndScope or StartNodeScope pairs and messages, and close with EndCalcLoop, which
 * writes the buffered records to the file.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using Sollavo.Core;
using Sollavo.Runtime.Calculation;

namespace Sollavo.Runtime.Diagnostics
{
    /// <summary>
    /// Calc loop History
    /// </summary>
    public static class RuntimeLog
    {
        /// <summary>
        /// Single shared log, so all callers share its scope stack, sequence counter and buffer.
        /// </summary>
        static readonly RuntimeLogFile Log = new RuntimeLogFile();
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Matches according function in report.")]
        static readonly Regex FormsetIdExtractor = new Regex(@"\{.+\}", RegexOptions.Compiled, Constants.RegexTimeout);


        /// <summary>
        /// Starts a new logfile for a calculation loop
        /// </summary>
        [Conditional("LOG_CALC_LOOP")]
        public static void StartCalcLoop([NotNull] string fileName, int nodeListCount, bool forceFullRecalc, string formsetUniformId)
        {
            Log.StartCalcLoop(fileName, nodeListCount, forceFullRecalc, formsetUniformId);
        }


        /// <summary>
        /// Starts a new logfile for a calculation loop
        /// </summary>
        [Conditional("LOG_CALC_LOOP")]
        public static void StartCalcLoop(int nodeListCount, bool forceFullRecalc, string formsetUniformId)
        {
            // Logs go under %TEMP%\Sollavo\<process>\Logs, so each process keeps its own folder.
            var processName = Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().ProcessName);
            var dirName = Path.Combine("Sollavo", processName);
            dirName = Path.Combine(dirName, "Logs");
            var path = Path.Combine(Path.GetTempPath(), dirName);

            // Creates the folder on first use so that opening the file in FlushLog does not fail
            // on a missing directory.
            if (!DirectoryEx.SafeExists(path))
                Directory.CreateDirectory(path);

            var guid = Guid.Empty;
            // Greedy pattern: takes the span from the first '{' to the last '}' of the formset id,
            // braces included, which Guid parsing accepts.
            var match = FormsetIdExtractor.Match(formsetUniformId);
            if (match.Success && Guid.TryParse(match.Value, out guid))
                guid = Guid.Parse(match.Value);

            // The file name is CLL.<local date yyyyMMdd>.<five hex digits>.dat, with the digits
            // taken from positions 1 to 5 of the Guid's 32-digit "N" form; loops on the same day
            // for the same formset share a file, which FlushLog appends to.
            var fileName = string.Format("CLL.{0}.{1}.dat", DateTime.Now.ToString("yyyyMMdd"), guid.ToString("N").Substring(1, 5));

            Log.StartCalcLoop(Path.Combine(path, fileName), nodeListCount, forceFullRecalc, formsetUniformId);
        }


        /// <summary>
        /// Ends a calculation loop, writes the log to file
        /// </summary>
        [Conditional("LOG_CALC_LOOP")]
        public static void EndCalcLoop(int nodeCount, int numL3Iterations, int totL2Iterations, int totL1Iterations, int totCellsUpdated)
        {
            // Adds the summary record, closes the loop's scope and flushes everything to the file
            // given in StartCalcLoop.
            Log.EndCalcLoop(nodeCount, numL3Iterations, totL2Iterations, totL1Iterations, totCellsUpdated);
        }


        /// <summary>
        /// Starts a new scope
        /// </summary>
        [Conditional("LOG_CALC_LOOP")]
        public static void StartScope([NotNull] string scopeName)
        {
            Log.StartScope(scopeName);
        }


        /// <summary>
        /// Ends current scope
        /// </summary>
        [Conditional("LOG_CALC_LOOP")]
        public static void EndScope()
        {
            Log.EndScope();
        }


        [Conditional("LOG_CALC_LOOP")]
        public static void StartLoopScope(int loopNumber, int numL3Iterations, int totL2Iterations, int totL1Iterations)
        {
        }


        /// <summary>
        /// Starts a new scope of type "Node"
        /// </summary>
        [Conditional("LOG_CALC_LOOP")]
        public static void StartNodeScope([NotNull] CalculationNode node)
        {
            Log.StartNodeScope(node);
        }


        [Conditional("LOG_CALC_LOOP")]
        public static void NodeMessage([NotNull] CalculationNode node, string reason)
        {
            Log.RecordMessage(node.Id, reason);
        }


        [Conditional("LOG_CALC_LOOP")]
        public static void Message(string reason)
        {
            // Node id 0 marks a message that is not tied to a node.
            Log.RecordMessage(0, reason);
        }
    }
}
