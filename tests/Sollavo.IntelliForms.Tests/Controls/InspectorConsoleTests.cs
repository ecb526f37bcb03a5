extern alias Runtime;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Opt;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Calculator;
using Sollavo.Runtime.Controls.Diagnostics;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;
using Sollavo.IntelliForms.Tests.Research;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Controls
{
    /// <summary>
    /// The inspector console hands each typed line, split into words, to OptParser with its
    /// InspectorCommandContext; eval hands the formula to the formset's inspector and prints the
    /// result. A real Formset needs WPF (its calculation context), so the inspector here
    /// evaluates with the program's Calculator.
    /// </summary>
    public class InspectorConsoleTests
    {
        public InspectorConsoleTests()
        {
            Runtime::ModuleInitializer.Initialize();
        }

        private class Lines : ICommandOutputDisplay
        {
            public readonly List<string> Written = new List<string>();
            public void WriteLine(string text) { Written.Add(text); }
            public void Clear() { Written.Clear(); }
        }

        [Fact]
        public void EvalPrintsTheFormulaResultAndAMalformedLineIsRefused()
        {
            var output = new Lines();
            var context = new InspectorCommandContext { Inspector = Fake<IFormsetInspector>.With(("Evaluate", a => new Calculator().EvaluateFormula((string)a[0]).Variant)), Output = output };

            // Words left after the formula are joined onto it, so "=1+2" "*3" is one formula.
            OptParser.ExecuteCommand(new[] { "eval", "=1+2", "*3" }, c => c.Context = context);
            OptParser.ExecuteCommand(new[] { "eval", "=UPPER(\"ab\")" }, c => c.Context = context);

            Assert.Equal(new[] { "7", "AB" }, output.Written);
            var error = Assert.Throws<ArgumentException>(() => OptParser.ExecuteCommand(new[] { "eval" }, c => c.Context = context));
            Assert.Contains("Formula", error.Message);
        }

        [Fact]
        public void TheLastAddedCommandIsActiveAfterAFreshStartAndAfterReset()
        {
            var history = new CommandHistory();

            history.Add("eval =1+2");
            Assert.Equal("eval =1+2", history.ActiveCommand);

            // Escape resets the history; the next command entered is the active one.
            history.Add("eval =3");
            history.Reset();
            history.Add("eval =4");
            Assert.Equal("eval =4", history.ActiveCommand);
            history.Prior();
            Assert.Equal("eval =3", history.ActiveCommand);
        }

        [Fact]
        public void AHistorySavedOverTheFileItWasExecutedFromRunsOnceWhenExecutedAgain()
        {
            var output = new Lines();
            var history = new CommandHistory();
            var context = new InspectorCommandContext { Output = output };
            context.CommandProcessor = Fake<ICommandProcessor>.With(("get_History", a => history),
                ("ProcessCommand", a => { OptParser.ExecuteCommand(((string)a[0]).Split(' '), c => c.Context = context); return null; }));
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            history.Add("load-history -e " + file);
            history.Add("show-history");
            OptParser.ExecuteCommand(new[] { "save-history", file }, c => c.Context = context);

            // The file's first line executes the file itself again; it is refused, not run without end.
            OptParser.ExecuteCommand(new[] { "load-history", "-e", file }, c => c.Context = context);
            File.Delete(file);

            Assert.Single(output.Written, l => l == "==== History ====");
        }
    }
}
