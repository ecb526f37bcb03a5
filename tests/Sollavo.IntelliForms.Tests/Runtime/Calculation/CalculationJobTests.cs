/*
 * Tests the calculation engine in three ways: text is parsed into a formula and printed back,
 * formulas are evaluated by a Calculator against the default function library, and single runtime
 * pieces are called directly with hand-made values. Those pieces are array sorting,
 * auto-numbering, validation rules, comparison visitors, built-in function implementations and
 * reference serialization. ParseAndPrint and ArrayOf build the parse round trip and the one-column
 * arrays that several tests share. Values are only created after the constructor has run the
 * runtime module initializer.
 */
extern alias Runtime;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Matrix.Tables;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Calculator;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Formulas.Evaluation;
using Sollavo.Runtime.Calculation.Functions;
using Sollavo.Runtime.Calculation.Parser;
using Sollavo.Runtime.Calculation.Unparser;
using Sollavo.Runtime.Calculation.Validation;
using Sollavo.Runtime.Calculation.Validation.Rules;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Sort;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Runtime.Calculation
{
    /// <summary>
    /// The calculation jobs, started as the program starts them (module initializer first):
    /// parse and print back, and evaluate with the function library. Excel formats return a
    /// FormattedValue, which holds a WPF alignment, so they cannot load in this headless host.
    /// </summary>
    public class CalculationJobTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the initializer runs before every test
        /// and before any Variant or RuntimeValueProxy is created.
        /// </summary>
        public CalculationJobTests()
        {
            Runtime::ModuleInitializer.Initialize();
        }

        /// <summary>
        /// Parses through CalculatorParsingHost, which hands the built formula to the builder's
        /// callback, then unparses it. The leading "=" does not come back: "=SUM(1,2)*3" prints as
        /// "SUM(1,2)*3".
        /// </summary>
        private static string ParseAndPrint(string text)
        {
            var data = new CalculatorData();
            var parser = new FormulaParser();
            var host = new CalculatorParsingHost(data, FunctionLibrary.Default, parser, PortableReferenceCreator.Creator);
            // This stays null until the builder's callback fires. Asserting that Parse succeeded
            // first makes a bad parse fail the test before Unparse ever sees a null formula.
            IFormula formula = null;
            var builder = new BasicFormulaBuilder(FunctionLibrary.Default, f => formula = f);
            Assert.True(host.Parse(data, builder, text));
            return new FormulaUnparser().Unparse(data, formula, null);
        }

        [Fact]
        public void FormulaParsesAndPrintsBack()
        {
            // For this text the root node has type Function, even though the outermost operation
            // is the multiplication.
            IAstNode ast = new FormulaParser().Parse("=SUM(1,2)*3");
            Assert.NotNull(ast);
            Assert.Equal(AstNodeType.Function, ast.NodeType);

            Assert.Equal("SUM(1,2)*3", ParseAndPrint("=SUM(1,2)*3"));
            Assert.Equal("IF(1>2,\"a\",\"b\")", ParseAndPrint("=IF(1>2,\"a\",\"b\")"));
        }

        [Fact]
        public void MalformedFormulaIsAParseError()
        {
            // The bare parser reports both a missing operand and an unclosed parenthesis by
            // returning null rather than throwing.
            Assert.Null(new FormulaParser().Parse("=1+*2"));
            Assert.Null(new FormulaParser().Parse("=SUM(1,2"));

            // The Calculator turns the same malformed text into an error result instead of an
            // exception.
            var result = new Calculator().EvaluateFormula("=1+*2");
            Assert.True(result.IsError);
        }

        [Fact]
        public void CalculatorEvaluatesWithTheFunctionLibrary()
        {
            var calculator = new Calculator();
            // Names are defined by formula text and stay usable in later formulas on the same
            // calculator: rate is 0.25, so rate*100 gives 25.
            calculator.DefineName("rate", "=0.25");
            calculator.DefineName("name", "=\"Ann\"");

            // Multiplication binds first: 2*3 is 6, and 1+6 is 7.
            Assert.Equal(7.0, calculator.EvaluateFormula("=1+2*3").AsDouble);
            Assert.Equal(25.0, calculator.EvaluateFormula("=rate*100").AsDouble);
            // & joins text, here "Hello " with the value of name.
            Assert.Equal("Hello Ann", calculator.EvaluateFormula("=\"Hello \"&name").AsString);
            Assert.Equal("ANN", calculator.EvaluateFormula("=UPPER(name)").AsString);
            Assert.Equal("big", calculator.EvaluateFormula("=IF(rate>0.1,\"big\",\"small\")").AsString);
            Assert.Equal("small", calculator.EvaluateFormula("=IF(rate>0.5,\"big\",\"small\")").AsString);
        }

        [Fact]
        public void DivisionByZeroGivesAnErrorValue()
        {
            var result = new Calculator().EvaluateFormula("=1/0");
            Assert.True(result.IsError);
            // The error value carries its CalcValueError code, which is read back through
            // ActualValue.
            Assert.Equal(CalcValueError.DivideByZero, result.Variant.ActualValue<CalcValueError>());

            // The error flows through IF's condition instead of choosing a branch.
            Assert.True(new Calculator().EvaluateFormula("=IF(1/0,1,2)").IsError);
        }

        [Fact]
        public void SortingADataArrayWithOneRowOrNoRowsLeavesItAsItIs()
        {
            var column = new ColumnDescriptor(0, "Amount");
            // The arguments are rows, columns and cell values. GetItem positions start at 1, so
            // (1,1) reads the single cell.
            var oneRow = new DataArrayBase(1, 1, new[] { Variant.Create(5) });
            new DataArraySorter(oneRow).Sort(column, TableSortDirection.Ascending);
            Assert.Equal(5, oneRow.GetItem(MatrixPos.Create(1, 1)).AsInt32);

            var noRows = new DataArrayBase(0, 1);
            // With zero rows the sort must return without failing, and the array keeps no rows.
            new DataArraySorter(noRows).Sort(column, TableSortDirection.Ascending);
            Assert.Equal(0, noRows.NumRows);
        }

        private static Variant ArrayOf(params int[] values)
        {
            // Builds a one-column array with one row per value and wraps it as a Variant. For
            // example, ArrayOf(1) is a 1x1 array holding 1.
            return RuntimeValueProxy.Create((IValueArray)new DataArrayBase(values.Length, 1, values.Select(RuntimeValueProxy.Create).ToList()));
        }

        [Fact]
        public void ExactComparisonOrdersArraysLeftAgainstRight()
        {
            // -1 means the left array orders before the right one: 1 against 2.
            Assert.Equal(-1, ExactValueComparison.CompareWithElementwiseArrayCompare(ArrayOf(1), ArrayOf(2)));
        }

        [Fact]
        public void AutoNumberSkipsANumberAlreadyInTheColumn()
        {
            // Row 3 already holds 1, and rows 1 and 2 are blank.
            var array = new DataArrayBase(3, 1, new List<Variant> { Variant.Empty, Variant.Empty, RuntimeValueProxy.Create(1) });
            // The blanks get numbers not yet in the column: 1 is taken, so row 1 gets 2 and row 2
            // gets 3, while row 3 keeps its 1.
            array.SetAutoNumberCol(1, 1);
            var numbers = Enumerable.Range(1, 3).Select(row => array.GetItem(MatrixPos.Create(row, 1)).AsInt32).ToList();
            Assert.Equal(new[] { 2, 3, 1 }, numbers);
        }

        [Fact]
        public void RoundedIntegerBeyondIntRangeIsAValidationError()
        {
            // 3000000000 is above int.MaxValue (2147483647), so the rounded value cannot be held
            // as an int.
            var context = new RoundedIntegerRule().Apply(new ValidationContext("3000000000"));
            Assert.True(context.IsError);
        }

        [Fact]
        public void FinalInputIsFilteredBeforeItIsCutToTheMaximumLength()
        {
            // As InputValidationServices builds it for a cell of at most 5 characters that filters commas.
            var validator = new InputValidator("PartialText", "Text", 5, ",", ValidationEngine.CreateDefault());
            // The commas are filtered first, so "12,345" becomes "12345", five characters, which
            // fits. Cutting to five first would give "12,34", and then "1234" after filtering.
            Assert.True(validator.ValidateInput("12,345", out var value));
            Assert.Equal("12345", value.AsString);
        }

        [Fact]
        public void TypecastOfANumberToTheByteArrayCodeIsNoNumber()
        {
            // The type argument as the parser makes it for the code b. A number converts to no byte
            // array, so the cast fails as any failed conversion does.
            var byteArrayCode = Variant.CreateAppDefinedValue(RuntimeAppDefinedValue.TypeCode, Variant.Create("b"));
            var result = new RuntimeFunctionTypecast().Implementation(null, RuntimeValueProxy.Create(5), byteArrayCode);
            // The failed conversion is reported as a failed match, not through IsError.
            Assert.True(result.IsFailedMatch);
        }

        [Fact]
        public void MatchRanksTextAboveABlankCell()
        {
            // As MATCH compares a text lookup value with each cell: the lookup value against the cell.
            var lookup = new VisitorWithState<string, int>(MatchAndLookupValueComparison.Visitor, "b");
            // The visitor holds the lookup value "b" and visits the blank cell; 1 ranks the text
            // above the blank. Compare with the operands swapped gives -1, which agrees.
            Assert.Equal(1, RuntimeValueProxy.Empty.Accept(null, lookup));
            Assert.Equal(-1, MatchAndLookupValueComparison.Compare(null, RuntimeValueProxy.Empty, RuntimeValueProxy.Create("b")));
        }

        [Fact]
        public void DateadifYearDaysFromLeapDayGivesDaysSinceAnniversary()
        {
            // 29 Feb 2020 to 1 Mar 2021: the anniversary in 2021 falls on 28 Feb.
            Assert.Equal(1.0, new Calculator().EvaluateFormula("=DATEADIF(43890,44256,\"YD\")").AsDouble);
        }

        [Fact]
        public void RoundRoundsNegativeHalvesAwayFromZero()
        {
            // -0.05 rounded to one decimal goes away from zero to -0.1, not toward zero.
            Assert.Equal(-0.1, new Calculator().EvaluateFormula("=ROUND(-0.05,1)").AsDouble);
        }

        [Fact]
        public void LambdaAsIfBranchKeepsTheFalseBranch()
        {
            // The lambda stands in the branch that is not taken, and the false branch's "b" is
            // returned.
            Assert.Equal("b", new Calculator().EvaluateFormula("=IF(1>2,x -> x,\"b\")").AsString);
        }

        [Fact]
        public void TwoArgumentIfAsIfBranchKeepsTheFalseBranch()
        {
            // The inner IF has only two arguments and sits in the untaken true branch. The outer
            // IF must still return its third argument.
            Assert.Equal("b", new Calculator().EvaluateFormula("=IF(1>2,IF(1>0,\"x\"),\"b\")").AsString);
        }

        [Fact]
        public void LeadingEmptyArgumentKeepsItsPlace()
        {
            // The empty first argument keeps the condition's slot, so "a" and "b" stay second and
            // third. The empty condition selects "b".
            Assert.Equal("b", new Calculator().EvaluateFormula("=IF(,\"a\",\"b\")").AsString);
        }

        [Fact]
        public void VerOfAnOmittedValueGivesTheFailedResult()
        {
            // With its first argument omitted, VER returns its third argument.
            Assert.Equal("no", new Calculator().EvaluateFormula("=VER(,\"yes\",\"no\")").AsString);
        }

        [Fact]
        public void DoubleConstantsPrintBackUnchanged()
        {
            // The printed text must match the input digit for digit, including all nine decimals
            // of both constants.
            Assert.Equal("0.000000001+1.123456789", ParseAndPrint("=0.000000001+1.123456789"));
        }

        [Fact]
        public void PmtWithoutInterestIsANegativePayment()
        {
            // At zero interest the payment is 1000 / 10 = 100 per period, returned with a negative
            // sign.
            Assert.Equal(-100.0, new Calculator().EvaluateFormula("=PMT(0,10,1000)").AsDouble);
        }

        [Fact]
        public void MaxCountsTrueAsOne()
        {
            // TRUE counts as 1, which is larger than -5.
            Assert.Equal(1.0, new Calculator().EvaluateFormula("=MAX(TRUE,-5)").AsDouble);
        }

        [Fact]
        public void AsinhOfALargeNegativeNumberIsFinite()
        {
            var result = new Calculator().EvaluateFormula("=ASINH(-100000000)");
            Assert.False(result.IsError);
            // The direct form ln(x + sqrt(x²+1)) cancels almost completely at -1e8. The result is
            // checked to 9 decimal places against -asinh(1e8).
            Assert.Equal(-19.113827924512311, result.AsDouble, 9);
        }

        [Fact]
        public void Base32DecodeOfAnUnmappedCharacterIsAnError()
        {
            Assert.True(new Calculator().EvaluateFormula("=BASE32(\"b2\",0)").IsError);
        }

        [Fact]
        public void EfxvalEscapesAnAccentedCharacterAsACompleteReference()
        {
            // é is code point 233 and must appear as the whole reference &#233;, including its
            // closing semicolon.
            Assert.Equal("<City>Montr&#233;al</City>", new Calculator().EvaluateFormula("=EFXVAL(\"City\",\"CONTAINED\",TRUE,\"Montréal\")").AsString);
        }

        [Fact]
        public void LessThanComparesArraysElementByElementInOperandOrder()
        {
            // Wraps a one-row CalcValueArray of doubles as a Variant.
            static Variant Row(params double[] values) => RuntimeValueProxy.Proxy.CreateValue(
                (IValueArray)new CalcValueArray(1, values.Length, values.Select(v => RuntimeValueProxy.Create(v)).ToList()));
            // Reads each element of the result array as a bool.
            static bool[] Items(Variant result) => result.ActualValue<IValueArray>().Items.Select(i => i.ActualValue<bool>()).ToArray();
            var lessThan = new RuntimeFunctionLessthan();

            // Same range, and ranges of different sizes compared over their union (missing is empty).
            Assert.Equal(new[] { true, false }, Items(lessThan.Implementation(null, Row(1, 2), Row(2, 1))));
            // The third pair compares the missing left element, taken as empty, with 3; empty < 3
            // gives true.
            Assert.Equal(new[] { true, false, true }, Items(lessThan.Implementation(null, Row(1, 2), Row(2, 1, 3))));
        }

        [Fact]
        public void LocalNameCallAsIfBranchKeepsTheFalseBranch()
        {
            // A call of a name outside the library goes through CallLambda, which gives a value
            // that cannot run back as it is.
            var calculator = new Calculator();
            calculator.DefineName("label", "=\"a\"");
            // The call label(3) returns the name's value "a" when its branch is taken.
            Assert.Equal("a", calculator.EvaluateFormula("=IF(1<2,label(3),\"b\")").AsString);
            Assert.Equal("b", calculator.EvaluateFormula("=IF(1>2,label(3),\"b\")").AsString);
        }

        [Fact]
        public void MadelrowsDeletesTheListedRowsOfTheArray()
        {
            // As a macro runs it: MacroCalculationContext's evaluator over the names.
            var data = new CalculatorData();
            // Four rows holding 10, 20, 30 and 40, each wrapped with RuntimeValueProxy.
            var array = new DataArrayBase(4, 1, new[] { 10, 20, 30, 40 }.Select(RuntimeValueProxy.Create).ToList());
            data.SetValue("list", RuntimeValueProxy.Create((IValueArray)array));
            var host = new CalculatorParsingHost(data, FunctionLibrary.Default, new FormulaParser(), PortableReferenceCreator.Creator);
            IFormula formula = null;
            // AVCONST(2,3) lists the row positions to delete.
            Assert.True(host.Parse(data, new BasicFormulaBuilder(FunctionLibrary.Default, f => formula = f), "=MADELROWS(list,AVCONST(2,3))"));

            // The number of deleted rows comes back through the out parameter, and the array bound
            // to list is changed in place.
            new MacroFormulaEvaluator(null, data, FunctionLibrary.Default, null).Evaluate(data, formula, Variant.Unset, null, out Variant deleted);

            Assert.Equal(2, deleted.AsInt32);
            // Rows 2 and 3 (20 and 30) are gone, leaving 10 and 40. NumRows shrinks with the
            // deletion, so the range is taken from it.
            Assert.Equal(new[] { 10, 40 }, Enumerable.Range(1, array.NumRows).Select(row => array.GetItem(MatrixPos.Create(row, 1)).AsInt32).ToArray());
        }

        [Fact]
        public void AvsumgAndAvsumgrSumTheRowsOfEachGroup()
        {
            static double[] Sums(RuntimeValue result) => result.Variant.ActualValue<IValueArray>().Items.Select(i => i.AsDouble).ToArray();
            var calculator = new Calculator();

            // Group keys 1,2,1 pair with 10,20,30: key 1 sums 10+30 = 40 and key 2 sums 20, in the
            // order 1, 2.
            Assert.Equal(new[] { 40.0, 20.0 }, Sums(calculator.EvaluateFormula("=AVSUMG(AVCONST(1,2,1),AVCONST(10,20,30))")));
            // With the extra AVCONST(0,0) argument, AVSUMGR gives the same sums as AVSUMG for
            // these inputs.
            Assert.Equal(new[] { 40.0, 20.0 }, Sums(calculator.EvaluateFormula("=AVSUMGR(AVCONST(1,2,1),AVCONST(0,0),AVCONST(10,20,30))")));
        }

        [Fact]
        public void SheetReferencesWithoutAFormAreWrittenAndReadBack()
        {
            // Form is null for a reference to a sheet alone, as AstCellReference documents it.
            var references = new AstReference[]
            {
                new AstCellReference { FormOrSheet = "Sheet2", Cell = CellPosWithAboluteInformation.Create(MatrixPos.Create(3, 2)) },
                new AstRangeReference { FormOrSheet = "Sheet2", Cell1 = CellPosWithAboluteInformation.Create(MatrixPos.Create(1, 1)), Cell2 = CellPosWithAboluteInformation.Create(MatrixPos.Create(4, 2)) },
                new AstNameReference { FormOrSheet = "Sheet2", Name = "total" },
            };
            // Each reference is registered under the owning sheet "Sheet1" in the order of the
            // array. That order is the index GetAstReference later uses.
            var writeContext = new FormulaSerializationWriteContext();
            foreach (var reference in references)
                writeContext.AddReference("Sheet1", reference);

            var stream = new MemoryStream();
            writeContext.WriteReferences(new BinaryWriter(stream));
            // The stream is rewound so that reading starts at the first byte written.
            stream.Position = 0;
            var readContext = new FormulaSerializationReadContext();
            readContext.ReadReferences(new BinaryReader(stream));

            // The references are compared by their text forms, index by index, so a lost sheet
            // name or cell position shows up as a mismatch.
            for (var i = 0; i < references.Length; i++)
                Assert.Equal(references[i].ToString(), readContext.GetAstReference("Sheet1", i).ToString());
        }
    }
}
