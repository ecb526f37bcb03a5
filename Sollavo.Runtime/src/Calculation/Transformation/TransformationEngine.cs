/*
 * Evaluation engine that fills a destination pool from a source pool by rules written as "name =
 * formula". SetContext picks the two pools. ExecuteRules or ExecuteRulesOnAllValues then binds
 * their wrappers and runs each rule. The source serves as DefaultPool, so bare names in formulas
 * read source items. A rule whose formula yields an executable expression is applied to the source
 * value of the rule's name. Results for names that start with an underscore go to the "Rules" pool
 * instead of the destination.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Calculation.Formulas.Evaluation;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Transformation
{
    public class TransformationEngine : EvaluationEngine
    {
        /// <summary>
        /// An optional name that is "*" or starts with a letter, then "=" and the rest of the line,
        /// kept with its "=". For " total = A+B", group 1 is "total" and group 2 is "= A+B". For
        /// "=1", group 1 is empty. Lines that do not match are skipped by both execute methods.
        /// </summary>
        protected static readonly Regex IsNamedFunction = new Regex("^\\s*(\\*|(?:[a-zA-Z][A-zA-Z0-9]*))?\\s*(=.*)$", RegexOptions.Compiled, Constants.RegexTimeout);
        private string _sourcePoolName;
        private string _destinationPoolName;

        private readonly DataPoolWrapper _rulesPool;
        private DataPoolWrapper _destinationPool;
        private DataPoolWrapper _sourcePool;

        public TransformationEngine()
        {
            // Seeded directly so that the wrapper from GetPool wraps this exact dictionary.
            _dataPools["Rules"] = new Dictionary<string, RuntimeValue>();
            _rulesPool = GetPool("Rules");
        }

        /// <summary>
        /// Only pool names are stored and both pools are made to exist. The wrappers are bound
        /// later by the execute methods, so this must be called before them, or GetPool receives
        /// null names.
        /// </summary>
        public void SetContext(string sourcePool, string destinationPool)
        {
            _destinationPoolName = destinationPool;
            _sourcePoolName = sourcePool;

            GetOrCreateDataPool(_sourcePoolName);
            GetOrCreateDataPool(_destinationPoolName);
        }

        /// <summary>
        /// The formula is evaluated once and its value, not its text, is stored in "Rules" under
        /// the name. An Unset result is rejected with false and nothing is stored.
        /// </summary>
        public bool DefineRule(string name, string formula)
        {
            var rtv = EvaluateFormula(formula);
            if (rtv.IsUnset)
            {
                return false;
            }

            _rulesPool.DataPool[name] = rtv;
            return true;
        }

        /// <summary>
        /// Rules run in the order given, each against the rule's own name, so a later rule can read
        /// pools changed by an earlier one.
        /// </summary>
        public bool ExecuteRules(IEnumerable<string> rules)
        {
            _destinationPool = GetPool(_destinationPoolName);
            _sourcePool = GetPool(_sourcePoolName);

            foreach (var rule in rules)
            {
                var match = IsNamedFunction.Match(rule);
                if (match.Success)
                {
                    var variable = match.Groups[1].Value;
                    var formula = match.Groups[2].Value;
                    if (!ExecuteRule(variable, formula))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Formulas are grouped by name, with "*" holding the wildcard list. Each source item runs
        /// the formulas named for its key, or the wildcard ones if there are none. With "a = x" and
        /// "* = y" over source items a and b, a runs only "= x" and b only "= y".
        /// </summary>
        public bool ExecuteRulesOnAllValues(IEnumerable<string> rules)
        {
            _destinationPool = GetPool(_destinationPoolName);
            _sourcePool = GetPool(_sourcePoolName);

            var dict = new Dictionary<string, IList<string>>();
            var wildcardRules = new List<string>();
            dict["*"] = wildcardRules;
            foreach (var rule in rules)
            {
                var match = IsNamedFunction.Match(rule);
                if (match.Success)
                {
                    var variable = match.Groups[1].Value;
                    var formula = match.Groups[2].Value;
                    if (!dict.TryGetValue(variable, out var varRules))
                    {
                        varRules = new List<string>();
                        dict[variable] = varRules;
                    }

                    varRules.Add(formula);
                }
            }

            // A snapshot is taken, so rules that write into the pools, including when source and
            // destination are the same pool, do not disturb the loop.
            foreach (var pair in _sourcePool.DataPool.ToList())
            {
                if (!dict.TryGetValue(pair.Key, out var varRules))
                {
                    varRules = wildcardRules;
                }

                foreach (var formula in varRules)
                {
                    if (!ExecuteRule(pair.Key, formula))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private bool ExecuteRule(string identifier, string formula)
        {
            // A plain value is deep-resolved and stored under the identifier. An executable result
            // is first applied to the source value of that identifier.
            var rtv = EvaluateFormula(formula);
            rtv = RuntimeValue.FromVariant(DeepResolveToValueVisitor.Resolve(this, rtv.Variant));

            if (LambdaHelper.IsExecutableExpression(rtv.Variant, out var isFillable))
            {
                if (_sourcePool.DataPool.TryGetValue(identifier, out var currentValue))
                {
                    rtv = RuntimeValue.FromVariant(DeepResolveToValueVisitor.Resolve(this, LambdaHelper.CallLambda(new FormulaEvaluator(null, ReferenceResolver, null), rtv.Variant, new[] { currentValue.Variant })));
                }
                else
                {
                    // With no source item to apply to, the result becomes FailedMatch, so nothing
                    // is written.
                    rtv = RuntimeValue.FromVariant(Variant.FailedMatch);
                }
            }

            // Unset and FailedMatch results leave the target untouched, so a rule can skip an item
            // without clearing an earlier value.
            if (!rtv.IsUnset && !rtv.IsFailedMatch)
            {
                if (identifier.StartsWith("_"))
                {
                    _rulesPool.DataPool[identifier] = rtv;
                }
                else
                {
                    _destinationPool.DataPool[identifier] = rtv;
                }
            }
            return true;
        }

        /// <summary>
        /// Bound by the execute methods, so bare names in formulas and ApplyLambda lookups use the
        /// source pool.
        /// </summary>
        protected override DataPoolWrapper DefaultPool => _sourcePool;
    }
}
