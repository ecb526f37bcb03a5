/*
 * Turns runtime values into display text, optionally carrying format actions, each placed at a
 * character position in that text. Formatter and FormattingEngine apply named rules, which are
 * formulas stored in the engine's default data pool, to a value. FormatPostProcessingVisitor then
 * renders the lambda result. FormattedValue holds the text and its actions, can join several
 * results while shifting action positions, and can pack the actions into a Variant field.
 * FormatAction is one such action and its offset.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Parser.Formats;
using Sollavo.Runtime.Calculation.Transformation;
using Sollavo.Runtime.Calculation.Values;
using System.Linq;

namespace Sollavo.Runtime.Calculation.Formatting
{
    /// <summary>
    /// One format action tied to a character position (Index) in the text of the FormattedValue
    /// that owns it.
    /// </summary>
    public class FormatAction {
        private int _index;
        private readonly string _action;

        public FormatAction(int index, string action) {
            _index = index;
            _action = action;
        }

        public string Action {
            get { return _action; }
        }

        public int Index {
            get { return _index; }
            set { _index = value; }
        }

        /// <summary>
        /// Packs the action text and its index into a single enhanced value, so that a list of
        /// actions can be stored inside a Variant.
        /// </summary>
        public Variant ToValue() {
            return Variant.CreateEnhancedValue(Variant.Create(_action), Variant.Create(_index));
        }

    }

    /// <summary>
    /// Renders the result of applying a formatting rule, with two special cases layered over the
    /// general formatting visitor.
    /// </summary>
    public class FormatPostProcessingVisitor : GeneralFormattingVisitor<Variant>
    {
        public static FormatPostProcessingVisitor Visitor = new FormatPostProcessingVisitor();

        public override FormattedValue VisitSpecial(Variant context, VariantTypeCode specialType)
        {
            // An enhanced result is formatted as a whole by the general visitor, which ignores the
            // context value passed in.
            if (specialType == VariantTypeCode.EnhancedValue)
            {
                return context.Accept(default, GeneralFormattingVisitor<UnusedType>.Visitor);
            }
            return base.VisitSpecial(context, specialType);
        }

        public override FormattedValue Visit(Variant context, CalcValueError value)
        {
            // A parse error in the result is shown as a marker string instead of the general error
            // text.
            if (value == CalcValueError.ParseError)
            {
                return new FormattedValue("<FORMAT_PARSE_ERROR>");
            }
            return base.Visit(context, value);
        }
    }

    public class FormattedValue
    {
        /// <summary>
        /// Shared result with empty text and no actions.
        /// </summary>
        private static readonly FormattedValue _empty = new FormattedValue(string.Empty, null);

        /// <summary>
        /// Name of the enhanced data field that ToVariant stores the action list under.
        /// </summary>
        public static readonly Variant FormattingFieldName = RuntimeValueProxy.Create("Format");

        private readonly string _text;
        private readonly IList<FormatAction> _actions;

        public FormattedValue(string text, IList<FormatAction> actions = null)
        {
            _text = text;
            _actions = actions;
        }

        public HorizontalAlignment? HorizontalAlignmentOverride { get; set; }

        public IList<FormatAction> Actions {
            get { return _actions; }
        }

        public static FormattedValue Empty {
            get { return _empty; }
        }

        public string Text {
            get { return _text; }
        }
        // adds the format actions as an enhanced data field
        public Variant ToVariant() {
            // Without actions the text becomes a plain string Variant. Otherwise the same string
            // gets the action list attached as the "Format" enhanced data field.
            if (_actions == null) {
                return Variant.Create(_text);
            }
            Variant variant = Variant.Create(_text);
            variant = AddEnhancedDataFieldVisitor.AddField(null, variant, FormattingFieldName, ActionsToValueList(_actions));
            return variant;
        }

        /// <summary>
        /// Joins the values' texts with prefix, delimiter and suffix, moving every action to its
        /// position in the joined text. For example, with prefix "(", delimiter ", ", and values
        /// "ab" and "cd" that each have an action at 1, the text is "(ab, cd" plus the suffix, and
        /// the actions land at 2 and 6. Actions stays null unless some value has actions.
        /// </summary>
        public FormattedValue(IEnumerable<FormattedValue> toJoin, string prefix, string delimiter, string suffix)
        {
            var builder = new StringBuilder();
            bool first = true;
            int index = 0;
            IList<FormatAction> actions = null;
            builder.Append(prefix);
            // index is always the length of the text built so far, which is where the next value's
            // text starts.
            index += prefix.Length;
            foreach (var formattedValue in toJoin)
            {
                if (!first)
                {
                    builder.Append(delimiter);
                    index += delimiter.Length;
                }
                first = false;
                if (formattedValue.Actions != null)
                {
                    if (actions == null)
                    {
                        actions = new List<FormatAction>();
                    }
                    foreach (var a in formattedValue.Actions)
                    {
                        // New FormatAction objects are made, so the source values' actions keep
                        // their own offsets.
                        var newAction = new FormatAction(a.Index + index, a.Action);
                        actions.Add(newAction);
                    }
                }
                builder.Append(formattedValue.Text);
                // The suffix is appended after the loop and never shifts an index, because no
                // value follows it.
                index += formattedValue.Text.Length;
            }
            builder.Append(suffix);
            _text = builder.ToString();
            _actions = actions;
        }

        /// <summary>
        /// Each action becomes one enhanced value (text plus index), and they are collected in
        /// order into one list Variant.
        /// </summary>
        private static Variant ActionsToValueList(IEnumerable<FormatAction> actions) {
            return Variant.Create(actions.Select(action => action.ToValue()));
        }
    }

    /// <summary>
    /// Formats a value using syntax similar to the lambda format elements in array element selection.
    /// </summary>
    public static class Formatter
    {
        private static readonly IFormattingEngine Engine;

        /// <summary>
        /// Boolean is defined before Default, whose formula names it. Both rules go into this
        /// private engine, not into FormattingEngine.Default.
        /// </summary>
        static Formatter()
        {
            Engine = new FormattingEngine();
            Engine.DefineRule("Boolean", "[B=true?\"True\",B=false?\"False\"]");
            Engine.DefineRule("Default", "[Boolean?_,_?_]");
        }

        public static FormattedValue FormatValue(Variant value)
        {
            return FormatValue("Default", value);
        }

        public static FormattedValue FormatValue(string format, Variant value)
        {
            // A null value yields the shared Empty result without consulting the engine.
            return value != null ? Engine.FormatValue(format, value) : FormattedValue.Empty;
        }

        public static FormattedValue ExcelFormat(string format, Variant value, ref bool gotError)
        {
            // The Excel-style format string is converted to a runtime format expression, with
            // gotError passed through by reference, and that expression is applied as the rule.
            ParsedExcelValueFormat convertedFormat = ExcelFormatConverter.ToRuntimeFormat(format, ref gotError);
            return Engine.FormatValue(convertedFormat.ValueFormatExpression, value);
        }
    }

    /// <summary>
    /// Evaluation engine whose "Default" data pool holds the named formatting rules and is also
    /// used as its default pool.
    /// </summary>
    public class FormattingEngine : EvaluationEngine, IFormattingEngine
    {
        private const string DefaultPoolName =  "Default";
        private readonly DataPoolWrapper _defaultPool;
        private static IFormattingEngine _default;

        public FormattingEngine()
        {
            GetOrCreateDataPool(DefaultPoolName);
            _defaultPool = GetPool(DefaultPoolName);
        }

        protected override DataPoolWrapper DefaultPool { get { return _defaultPool; } }

        public static IFormattingEngine Default
        {
            get
            {
                // The first access builds and caches an engine with the Error, Number, Date and
                // Default rules. Later accesses return that same instance.
                if (_default != null)
                    return _default;
                _default = new FormattingEngine();
                _default.DefineRule("Error", "[E?[#Value!?\"#VALUE!\",#Div/0!?\"#DIV/0!\",#Ref!?\"#REF!\",#Name!?\"#NAME?\",#Num!?\"#NUM!\",#N/A?\"#N/A\"]]");
                _default.DefineRule("Number", "[N?'0']");
                _default.DefineRule("Date", "[D?'MMM dd, yyyy']");
                // Default tries Number, Date and Error in that order and falls back to `_` for
                // anything else, so it is defined after the three rules it names.
                _default.DefineRule(DefaultPoolName, "[Number?_,Date?_,Error?_,_?_]");
                return _default;
            }
        }

        public bool DefineRule(string name, string formula)
        {
            // The formula is evaluated once, and the resulting value is what gets stored. A
            // formula that evaluates to unset is rejected with false, and nothing is stored.
            RuntimeValue proxy = EvaluateFormula(formula);
            if (proxy.IsUnset)
            {
                return false;
            }
            // Defining a rule under an existing name replaces the earlier rule.
            _defaultPool.DataPool[name] = proxy;
            return true;
        }

        public FormattedValue FormatValue(string rule, Variant value)
        {
            if (string.IsNullOrEmpty(rule))
                throw new System.ArgumentException("rule is null or empty.", "rule");
            // When the rule is exactly this three-branch string, a fourth catch-all branch `_?''`
            // is appended before evaluation.
            if (rule == "[N>0?\"\",N<0?-_?\"\",N=0?\"\"]")
                rule = "[N>0?\"\",N<0?-_?\"\",N=0?\"\",_?'']";
            // The identity rule skips lambda evaluation and formats the value directly with the
            // general visitor.
            if (rule == "_")
                return value.Accept(UnusedType.Value, GeneralFormattingVisitor<UnusedType>.Visitor);
            if (rule.StartsWithIgnoreCase("[N>0?'General'"))
            {
                // For a rule starting with this General branch, non-numeric values and positive
                // numbers are formatted directly. Zero and negative numbers go on to the full
                // rule.
                if (!value.IsNumeric || value.AsDouble > 0)
                {
                    return value.Accept(UnusedType.Value, GeneralFormattingVisitor<UnusedType>.Visitor);
                }
            }
            Variant lambdaArg = value;
            // An enhanced value is unwrapped, so the rule sees only its inner value.
            if (value.IsEnhancedValue)
            {
                lambdaArg = value.AsEnhancedValue.Value;
            }
            // The rule is applied as a lambda to the unwrapped argument. That same argument
            // becomes the context for the post-processing visitor, which renders the result.
            return ApplyLambda(lambdaArg, rule, true).Accept(lambdaArg, FormatPostProcessingVisitor.Visitor);
        }
    }
}
