/*
 * OptParser.ExecuteCommand is driven with ProbeCommand, a command with two positional arguments,
 * string and integer options with short and long spellings, and a boolean flag. The first test
 * shows the callback receiving the created command before it runs, options and arguments read in
 * any order, and leftover words passed to Execute. The theory shows each malformed line raising
 * ArgumentException before Execute runs.
 */
using System;
using System.ComponentModel;
using Opt;
using Xunit;

namespace Sollavo.IntelliForms.Tests.UiWpf
{
    /// <summary>
    /// The inspector console hands each typed line, split into words, to OptParser.ExecuteCommand,
    /// which finds the command by its CommandAttribute name and fills its attributed properties.
    /// The inspector's own commands wait for 026's formset types, so a command of the same shape
    /// stands here.
    /// </summary>
    public class OptParserTests
    {
        /// <summary>
        /// The first word of a line is matched against this name; the test spells it in upper case
        /// and it still matches.
        /// </summary>
        [Command("probe-watch")]
        [Description("A command shaped like add-watch and set-context.")]
        public class ProbeCommand : ICommand
        {
            public object Context { get; set; }

            public string[] Executed { get; private set; }

            /// <summary>
            /// Keeps whatever words were not taken as options or arguments, so the test can see
            /// them.
            /// </summary>
            public void Execute(string[] arguments)
            {
                Executed = arguments;
            }

            /// <summary>
            /// Form is the required first positional argument and Sheet the optional second; a line
            /// without Form fails with Missing argument 'Form'.
            /// </summary>
            [Argument(Name = "Form", Optional = false, OrderIndex = 1)]
            public string Form { get; set; }

            [Argument(Name = "Sheet", Optional = true, OrderIndex = 2)]
            public string Sheet { get; set; }

            /// <summary>
            /// Two attributes on one property give it two spellings; both set Formula.
            /// </summary>
            [StringOption("-f")]
            [StringOption("--formula")]
            public string Formula { get; set; }

            [IntegerOption("-c")]
            [IntegerOption("--copy")]
            public int Copy { get; set; }

            /// <summary>
            /// A flag with no value: its presence alone sets Run to true.
            /// </summary>
            [BooleanOption("-e")]
            public bool Run { get; set; }
        }

        [Fact]
        public void ALineSetsOptionsArgumentsAndHandsTheRestToExecute()
        {
            ProbeCommand command = null;
            var context = new object();

            // The quoted words stay a single word with their quotes, because the line is already
            // split. -e sits between Form and Sheet1, so options can come between arguments. -f
            // takes the next word, A1+, as its value. B2 and *2 come after both arguments are
            // filled and go to Execute. The callback gets the command before Execute and sets its
            // Context.
            OptParser.ExecuteCommand(
                new[] { "PROBE-WATCH", "\"Form 1040\"", "--copy", "2", "-e", "Sheet1", "-f", "A1+", "B2", "*2" },
                c => { command = (ProbeCommand)c; c.Context = context; });

            Assert.Same(context, command.Context);
            Assert.Equal("\"Form 1040\"", command.Form);
            Assert.Equal("Sheet1", command.Sheet);
            Assert.Equal(2, command.Copy);
            Assert.True(command.Run);
            Assert.Equal("A1+", command.Formula);
            Assert.Equal(new[] { "B2", "*2" }, command.Executed);
        }

        [Theory]
        [InlineData("probe-watch F1040 --copy two", "whole number")]
        [InlineData("probe-watch F1040 -f", "needs a value")]
        [InlineData("probe-watch F1040 --sheet S1", "Unknown option '--sheet'")]
        [InlineData("probe-watch -e", "Missing argument 'Form'")]
        [InlineData("probe-wach F1040", "Unknown command 'probe-wach'")]
        public void AMalformedLineFailsBeforeTheCommandRuns(string line, string message)
        {
            ProbeCommand command = null;

            // Splits on single spaces, so each word in the InlineData strings is one array
            // element.
            var error = Assert.Throws<ArgumentException>(() =>
                OptParser.ExecuteCommand(line.Split(' '), c => command = (ProbeCommand)c));

            Assert.Contains(message, error.Message);
            // Either no command was created or it was created but Execute never ran.
            Assert.True(command == null || command.Executed == null);
        }
    }
}
