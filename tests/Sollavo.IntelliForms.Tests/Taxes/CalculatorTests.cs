using System.Linq;
using Sollavo.Taxes.UI.Calculator;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Taxes
{
    /// <summary>
    /// The calculator applies each operation when the next one is given, as a desk calculator
    /// does, and writes each operand with its operator to the tape.
    /// </summary>
    public class CalculatorTests
    {
        [Fact]
        public void OperationsApplyInTurnAndTheTapeKeepsEachOperand()
        {
            var calculator = new CalculatorViewModel();
            void Key(string keys) { foreach (var c in keys) calculator.ProcessKey(c); }
            void Do(Operation op) { calculator.OperationCommand.Execute(op); }

            Key("2"); Do(Operation.Add);
            Key("3"); Do(Operation.Subtract); Do(Operation.Multiply);   // the second operator replaces the first
            Key("4"); Do(Operation.Equal);

            Assert.Equal("20", calculator.Display);
            Assert.True(calculator.IsLastOperEqual);
            Assert.Equal(new[] { "2+", "3*", "4=", "20" }, calculator.PaperTrail.Select(i => i.Operand + i.Operator));

            Do(Operation.MemStore);
            Key("1.5");                                                 // a digit after Equal starts anew
            Do(Operation.Add); Do(Operation.MemRecall); Do(Operation.Equal);
            Assert.Equal("21.5", calculator.Display);
            Assert.False(calculator.OperationCommand.CanExecute(Operation.InsertResult));   // no host has set Insert
        }
    }
}
