/*
 * Supplies validation rules read from the form's ValidationTable. The rules are extracted on the
 * first GetRules call and cached. In each row, column 1 gives the rule name, column 3 the regex,
 * column 4 the errored fields and column 5 the message cell.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Validation;
using Sollavo.Runtime.Calculation.Validation.Rules;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
	public class IfHiddenWbValidationTableRuleProvider : ValidationRuleProvider
	{
		static readonly ILog Log = LogFactory.Create(LogTypes.Default);

		readonly IForm _form;
		bool _rulesExtracted;
		readonly List<Tuple<string, IValidationRule>> _rules = new List<Tuple<string, IValidationRule>>();

		public IfHiddenWbValidationTableRuleProvider(IForm form)
		{
			_form = form;
		}

		public override IEnumerable<Tuple<string, IValidationRule>> GetRules()
		{
			if (!_rulesExtracted)
				ExtractRules();
			return _rules;
		}

		private void ExtractRules()
		{
			// Set first, so a missing table or failing rows are not retried; later calls return
			// whatever was collected.
			_rulesExtracted = true;

			var table = _form.GetTable("ValidationTable");
			if (table == null)
			{
				Log.Warn("Unable to find 'ValidationTable' range on HIDDENWB.");
				return;
			}

			for (int row = 1; row <= table.NumRows; row++)
			{
				var ruleName = table[row, 1].Value.AsString;
				var regex = table[row, 3].Value.AsString;
				var erroredFieldsString = table[row, 4].Value.AsString;
				var messageProvider = table[row, 5];
				// The message is read from the cell only when the rule asks for it, so it reflects
				// the cell's current value.
				Func<string> getMessage = () => messageProvider.Value.AsString;
				try
				{
					var rule = new RegexRule(regex, getMessage, erroredFieldsString);
					_rules.Add(Tuple.Create<string, IValidationRule>(ruleName, rule));
				}
				catch (Exception ex)
				{
					// A row whose rule cannot be built is logged and skipped, and extraction
					// continues with the next row.
					Log.Warn($"Exception loading ValidationRule {ruleName} from HIDDENWB: {ex.Message}");
					continue;
				}
			}
		}
	}
}
