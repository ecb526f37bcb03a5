/*
 * AWBGET builds a table about the forms of the current formset whose table names match a
 * case-insensitive regular expression. Column 1 holds each table name with the ".VTS" extension
 * removed. Each further column holds one requested field per form, read either from a form
 * variable or from a named reference. The first argument names the key of the result array, the
 * second is the pattern, and the rest are the field names. Dependencies are recorded on the form
 * list and variable sets, so the table is recalculated when those change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	using static FunctionId;
	using static FunctionSupport.BaseVisitors.ValueResolver;
	using static ActiveModelCalculationContextExtensions;
	using static CalculationContextExtensions;
	using static RuntimeValueProxy;

	[FunctionMetadata(AWBGET)]
	public class RuntimeFunctionAwbget : IRuntimeFunction
	{
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// At least the key name and the form filter are required, and at most 30 arguments are
			// allowed.
			if (arguments.NumArguments < 2 || arguments.NumArguments > 30)
			{
				context.RecordErrorEvent("wrong number of arguments to function AWBGET");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			return Implementation(context, arguments);
		}

		/// <summary>
		/// Reads a form variable for a field written with a leading "%". A null form gives invalid
		/// value, and an unknown variable name gives invalid reference.
		/// </summary>
		private static Variant GetVarSetValue(string name, IForm form, IRuntimeFunctionContext context)
		{
			if (form is null)
			{
				return RuntimeErrorInvalidValue;
			}
			// Registering both the formset's form list and the form's variable set as precedents
			// makes the cell recalculate when forms or variables change.
			context.AddIndirectPrecendent(form.Formset.GetSpecialPrecedent("FormList"));
			context.AddIndirectPrecendent(form.GetSpecialPrecedent("VarSet"));
			return (form.VarSet.HasVariable(name) ? form.VarSet.GetVariable(name) : RuntimeValue.RuntimeErrorInvalidReference).AsVariant;
		}
		public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			string keyName = ResolveText(context, arguments.PopArg());
			string formFilter = ResolveText(context, arguments.PopArg());
			string[] infoFields = new string[arguments.NumArguments];
			for (int index = 0; index < infoFields.Length; ++index)
			{
				// The remaining arguments are taken in order as field names and become columns 2
				// onward.
				infoFields[index] = ResolveText(context, arguments.PopArg());
			}
			IFormset formset = context.GetParentFormset();
			Regex reForm;

			if (formset is null)
			{
				return RuntimeErrorInvalidValue;
			}
			try
			{
				// A malformed pattern throws ArgumentException, which is turned into the
				// invalid-value result.
				reForm = new Regex(
					formFilter,
					RegexOptions.IgnoreCase,
					Constants.RegexTimeout);
			}
			catch (ArgumentException)
			{
				return RuntimeErrorInvalidValue;
			}

			var matchingForms = new List<IForm>();
			// Forms are visited in SortedItems order, which also sets the order of the result
			// rows.
			foreach (var form in ((IFormProvider)formset).Forms.SortedItems)
			{
				var id = form.Id;
				string tableName = id.TableName;
				if (reForm.IsMatch(tableName))
				{
					matchingForms.Add(form);
				}
			}

			// create return array
			int numCols = infoFields.Length + 1;
			var arrResult = new CalcValueArray(matchingForms.Count, numCols, keyName);
			arrResult.SetColumnName(1, "DosName");
			foreach (var item in infoFields.WithIndex(2))
			{
				string field = item.Value;
				// The "%" prefix only selects the variable lookup, so it is removed from the
				// column heading.
				if (field.StartsWith("%"))
				{
					field = field.Substring(1);
				}
				arrResult.SetColumnName(item.Key, field);
			}
			// add data
			foreach (var item in matchingForms.WithIndex(1))
			{
				var workbookId = item.Value.Id;
				// For example, a table name "SALES.VTS" is shown as "SALES".
				string fileName = workbookId.TableName
					.Replace(".VTS", "")
					.Replace(".vts", "");
				arrResult.SetItem(item.Key, 1, RuntimeValueProxy.Create(fileName));
				foreach (var entry in infoFields.WithIndex(2))
				{
					Variant value;
					if (entry.Value.StartsWith("%"))
					{
						value = GetVarSetValue(entry.Value.Substring(1), item.Value, context);
					}
					else
					{
						// A field with no matching named reference on that form gets invalid
						// reference in its cell, and the other cells are still filled.
						var namedReference = item.Value.GetNamedReference(entry.Value);
						if (namedReference is not null)
						{
							IReference reference = namedReference.IndirectReference;
							// Prevent dependency so as not to over-calculate
							context.AddIndirectReference(reference);
							value = ResolveValueVisitor.Resolve(context, Proxy.CreateValue(reference), true);
						}
						else
						{
							value = RuntimeErrorInvalidReference;
						}
					}
					arrResult.SetItem(item.Key, entry.Key, value);
				}
			}
			// This dependency on the form list lets forms that are added or removed change the
			// rows of the result.
			context.AddIndirectPrecendent(formset.GetSpecialPrecedent("FormList"));
			return Proxy.CreateValue(arrResult);
		}
	}
}
