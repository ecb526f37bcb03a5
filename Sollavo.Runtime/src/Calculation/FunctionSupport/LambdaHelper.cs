/*
 * Evaluates the callable values that formulas pass around: lambdas, case values that pair a
 * criteria with an action, regular expressions, format strings and lists of cases. ApplyAction
 * runs an action on one value, and TestCriteria decides whether a value passes a criteria; the two
 * recurse into each other for nested cases. A passing criteria returns the value, possibly
 * transformed, and a failing one returns Variant.FailedMatch, which CallMatch uses to move on to
 * the next case. CallIndexer applies index arguments one after another as slices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
	public static class LambdaHelper
	{
		public static Variant CallLambda(IRuntimeFunctionContext context, Variant lambda, params Variant[] arguments)
		{
			// A single argument goes through ApplyAction, so a case, regex, format string, match
			// list or plain constant works as well as a lambda, and a constant comes back
			// unchanged. With zero or several arguments only a lambda can be called, so a regex
			// given two arguments yields InvalidValue.
			if (arguments.Length == 1)
			{
				return ApplyAction(context, lambda, arguments[0]);
			}

			if (lambda.IsLambda())
			{
				return lambda.ActualValue<RuntimeLambda>().Call(context, arguments);
			}

			return context.CreateValue(CalcValueError.InvalidValue);
		}

		public static Variant CallLambda(IRuntimeFunctionContext context, Variant lambda,
			FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments == 1)
			{
				return ApplyAction(context, lambda, arguments.Arg0);
			}

			if (lambda.IsLambda())
			{
				return lambda.ActualValue<RuntimeLambda>().Call(context, arguments);
			}

			return context.CreateValue(CalcValueError.InvalidValue);
		}

		static Variant ApplyFormatString(IRuntimeFunctionContext context, Variant argument, string format)
		{
			FormattingVisitor visitor = new FormattingVisitor(format);
			return argument.Accept<IRuntimeFunctionContext, FormattedValue>(context, visitor).ToVariant();
		}

		/// <summary>
		/// Returns true for a lambda, a regex, format string or case value, or a list whose first
		/// item is a case. isMatch is set true only for that list, and other app-defined kinds such
		/// as text return false.
		/// </summary>
		public static bool IsExecutableExpression(Variant value, out bool isMatch)
		{
			if (value.IsLambda())
			{
				isMatch = false;
				return true;
			}

			if (value.IsAppDefinedValue)
			{
				AppDefinedValue appDefined = value.ActualValue<AppDefinedValue>();
				switch (appDefined.AppTypeNum)
				{
					case ConversionFunctions.AppDefinedRegularExpression:
					case ConversionFunctions.AppDefinedFormatString:
						isMatch = false;
						return true;
					case ConversionFunctions.AppDefinedCase:
						isMatch = false;
						return true;
				}
				isMatch = false;
				return false;
			}

			if (IsMatchList(value))
			{
				isMatch = true;
				return true;
			}

			isMatch = false;
			return false;
		}

		public static Variant CallMatch(IRuntimeFunctionContext context, Variant matchOrList, Variant argument)
		{
			IEnumerable<Variant> matchList;
			// A single value is wrapped in a one-item array so both forms go through the same
			// loops.
			if (matchOrList.IsValueList)
			{
				matchList = matchOrList.ActualValue<IEnumerable<Variant>>();
			}
			else
			{
				matchList = new Variant[] { matchOrList };
			}

			// Every entry is checked before any is evaluated, so a non-case entry anywhere in the
			// list gives InvalidValue without running the criteria or actions of earlier cases.
			foreach (Variant value in matchList)
			{
				if (!value.IsAppDefinedValue)
				{
					return context.CreateValue(CalcValueError.InvalidValue);
				}

				AppDefinedValue appDefinedValue = value.ActualValue<AppDefinedValue>();
				if (appDefinedValue.AppTypeNum != ConversionFunctions.AppDefinedCase)
				{
					return context.CreateValue(CalcValueError.InvalidValue);
				}
			}

			// Cases are tried in order. The first whose criteria passes and whose action does not
			// itself return FailedMatch wins, and an action that fails lets the search continue
			// with the next case.
			foreach (Variant value in matchList)
			{
				AppDefinedValue appDefinedValue = value.ActualValue<AppDefinedValue>();
				EnhancedValue appDefinedCaseValue = appDefinedValue.Value.ActualValue<EnhancedValue>();
				Variant criteria = appDefinedCaseValue.ExtraData;
				Variant action = appDefinedCaseValue.Value;
				Variant workArg = TestCriteria(context, criteria, argument);
				if (!workArg.IsFailedMatch)
				{
					Variant result = ApplyAction(context, action, workArg);
					if (!result.IsFailedMatch)
					{
						return result;
					}
				}
			}

			return Variant.FailedMatch;
		}

		public static Variant TestCriteria(IRuntimeFunctionContext context, Variant criteria, Variant value)
		{
			value = context.DeepResolveToValue(value);
			criteria = context.DeepResolveToValue(criteria);

			Variant result;
			if (criteria.IsLambda())
			{
				bool gotError = false;
				bool match = true;
				RuntimeLambda lambda = criteria.ActualValue<RuntimeLambda>();
				// A match lambda first checks the value against the type code string held as its
				// first argument name, so a type mismatch fails before the lambda body runs.
				if (lambda.IsMatchLambda)
				{
					string alias = lambda.Arguments[0];
					match = RuntimeValueProxy.Proxy.MatchesTypeCodeString(value, alias, ref gotError);
				}

				if (match)
				{
					result = lambda.Call(context, value);
					// A boolean result acts as a test: true passes the original value on and false
					// fails. An error also fails. Any other result replaces the value, so a lambda
					// criteria can transform what the action receives.
					if (result.IsBool)
					{
						if (result.ActualValue<bool>())
						{
							result = value;
						}
						else
						{
							result = Variant.FailedMatch;
						}
					}
					else if (result.IsError())
					{
						result = Variant.FailedMatch;
					}
				}
				else
				{
					result = Variant.FailedMatch;
				}
			}
			else if (criteria.IsAppDefinedValue)
			{
				AppDefinedValue appDefinedValue = criteria.ActualValue<AppDefinedValue>();
				bool gotError = false;
				switch (appDefinedValue.AppTypeNum)
				{
					case ConversionFunctions.AppDefinedRegularExpression:
						Variant regexResult =
							EvaluateRegularExpression(context, appDefinedValue, value);
						// A boolean regex result passes or fails the value, and any other result,
						// such as a replacement string or an error, is returned in its place.
						if (regexResult.IsBool)
						{
							if (regexResult.ActualValue<bool>())
							{
								result = value;
							}
							else
							{
								result = Variant.FailedMatch;
							}
						}
						else
						{
							result = regexResult;
						}

						break;
					case ConversionFunctions.AppDefinedText:
						// Text criteria hold a type code string, so the value passes when its type
						// matches that string.
						string text = context.ResolveToString(appDefinedValue.Value, ref gotError);
						if (RuntimeValueProxy.Proxy.MatchesTypeCodeString(value, text, ref gotError))
						{
							result = value;
						}
						else
						{
							result = Variant.FailedMatch;
						}

						break;
					case ConversionFunctions.AppDefinedCase:
						EnhancedValue appDefinedCaseValue = appDefinedValue.Value.ActualValue<EnhancedValue>();
						Variant criteria2 = appDefinedCaseValue.ExtraData;
						Variant action = appDefinedCaseValue.Value;
						// A nested case used as criteria runs its own criteria and action, and its
						// action result becomes the value passed on.
						Variant workArg = TestCriteria(context, criteria2, value);
						if (workArg.IsFailedMatch)
						{
							result = workArg;
						}
						else
						{
							result = ApplyAction(context, action, workArg);
						}

						break;
					case ConversionFunctions.AppDefinedFormatString:
						Variant resolvedValue = context.DeepResolveToValue(value);
						string expr = RuntimeValueProxy.Proxy.ConvertToString(appDefinedValue.Value, ref gotError);
						result = ApplyFormatString(context, resolvedValue, expr);
						if (gotError)
						{
							result = RuntimeValueProxy.RuntimeErrorInvalidValue;
						}

						break;
					default:
						throw new InvalidOperationException();
				}
			}
			else if (IsMatchList(criteria))
			{
				result = CallMatch(context, criteria, value);
			}
			else
			{
				// Any other criteria is a literal compared with IsEqualTo, so criteria 3 passes
				// the value 3 through and fails the value 4.
				result = RuntimeValueProxy.Proxy.IsEqualTo(criteria, value) ? value : Variant.FailedMatch;
			}

			return result;
		}

		public static bool IsMatchList(IEnumerable<Variant> list)
		{
			// Only the first element is inspected. A list that starts with a case counts as a
			// match list whatever follows, and CallMatch then rejects any non-case entries. An
			// empty list yields null here and returns false.
			Variant possibleMatch = list.FirstOrDefault();
			if (possibleMatch != null && possibleMatch.IsAppDefinedValue)
			{
				return possibleMatch.ActualValue<AppDefinedValue>().AppTypeNum ==
				       ConversionFunctions.AppDefinedCase;
			}

			return false;
		}

		/// <summary>
		/// isMatchList is false for a single case value and true for a list whose first item is
		/// app-defined, even when that item is not a case and the method returns false.
		/// </summary>
		public static bool IsMatchOrMatchList(Variant value, out bool isMatchList)
		{
			if (value.IsAppDefinedValue)
			{
				isMatchList = false;
				return value.ActualValue<AppDefinedValue>().AppTypeNum == ConversionFunctions.AppDefinedCase;
			}

			if (value.IsValueList)
			{
				Variant firstValue = value.ActualValue<IEnumerable<Variant>>().FirstOrDefault();
				if ((firstValue != null) && firstValue.IsAppDefinedValue)
				{
					isMatchList = true;
					return firstValue.ActualValue<AppDefinedValue>().AppTypeNum ==
					       ConversionFunctions.AppDefinedCase;
				}
			}

			isMatchList = false;
			return false;
		}

		public static bool IsMatch(Variant value)
		{
			if (value.IsAppDefinedValue)
			{
				return value.ActualValue<AppDefinedValue>().AppTypeNum == ConversionFunctions.AppDefinedCase;
			}

			return false;
		}

		public static bool IsMatchList(Variant value)
		{
			if (value.IsValueList)
			{
				Variant firstValue = value.ActualValue<IEnumerable<Variant>>().FirstOrDefault();
				if ((firstValue != null) && firstValue.IsAppDefinedValue)
				{
					return firstValue.ActualValue<AppDefinedValue>().AppTypeNum ==
					       ConversionFunctions.AppDefinedCase;
				}
			}

			return false;
		}

		static Variant ApplyAction(IRuntimeFunctionContext context, Variant action, Variant value)
		{
			Variant result;
			if (action.IsLambda())
			{
				RuntimeLambda lambda = action.ActualValue<RuntimeLambda>();
				result = lambda.Call(context, value);
			}
			else if (action.IsAppDefinedValue)
			{
				AppDefinedValue appDefinedValue = action.ActualValue<AppDefinedValue>();
				bool gotError = false;
				switch (appDefinedValue.AppTypeNum)
				{
					case ConversionFunctions.AppDefinedRegularExpression:
						// Unlike in TestCriteria, the regex result is returned directly rather
						// than mapped from a boolean back to the value.
						result = EvaluateRegularExpression(context, appDefinedValue, value);
						break;
					case ConversionFunctions.AppDefinedCase:
						EnhancedValue appDefinedCaseValue = appDefinedValue.Value.ActualValue<EnhancedValue>();
						Variant criteria = appDefinedCaseValue.ExtraData;
						Variant subAction = appDefinedCaseValue.Value;
						Variant workArg = TestCriteria(context, criteria, value);
						if (workArg.IsFailedMatch)
						{
							result = workArg;
						}
						else
						{
							result = ApplyAction(context, subAction, workArg);
						}

						break;
					case ConversionFunctions.AppDefinedFormatString:
						Variant resolvedValue = context.DeepResolveToValue(value);
						string formatString = RuntimeValueProxy.Proxy.ConvertToString(appDefinedValue.Value, ref gotError);
						result = ApplyFormatString(context, resolvedValue, formatString);
						if (gotError)
						{
							result = RuntimeValueProxy.RuntimeErrorInvalidValue;
						}

						break;
					// Text values work only as criteria; used as an action they throw.
					case ConversionFunctions.AppDefinedText:
						throw new InvalidOperationException();
					default:
						throw new InvalidOperationException();
				}
			}
			else if (IsMatchList(action))
			{
				result = CallMatch(context, action, value);
			}
			else
			{
				// A non-callable action is a constant result, so a case whose action is 10 returns
				// 10 for any matching value.
				result = action;
			}

			return result;
		}

		public static Variant TestRegularExpression(IRuntimeVariantTypeServices typeServices,
			AppDefinedValue regex,
			Variant value)
		{
			bool gotError = false;
			bool test = TestRegularExpression(typeServices, regex, value, ref gotError);
			if (gotError)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return typeServices.CreateValue(test);
		}

		/// <summary>
		/// A conversion error skips building the regex and returns false with gotError set. An
		/// invalid pattern makes the Regex constructor throw ArgumentException, which is turned
		/// into gotError. Constants.RegexTimeout bounds how long matching can run.
		/// </summary>
		public static bool TestRegularExpression(IRuntimeVariantTypeServices typeServices,
			AppDefinedValue regex,
			Variant value, ref bool gotError)
		{
			try
			{
				string regexExpression = typeServices.ConvertToString(regex.Value, ref gotError);
				string matchValue = typeServices.ConvertToString(value, ref gotError);
				if (!gotError)
				{
					System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex(
						regexExpression, System.Text.RegularExpressions.RegexOptions.None,
						Constants.RegexTimeout);
					return rex.IsMatch(matchValue);
				}
			}
			catch (ArgumentException)
			{
				gotError = true;
				// fall through
			}

			return false;
		}

		public static Variant EvaluateRegularExpression(IRuntimeFunctionContext context,
			AppDefinedValue regex, Variant value)
		{
			bool gotError = false;
			RegexParameters parameters = new RegexParameters();
			parameters.ReturnFailedMatchOnFailedMatch = true;
			// An enhanced value carries the pattern in Value and a list of options in ExtraData,
			// while a plain value is the pattern string itself.
			if (regex.Value.IsEnhancedValue)
			{
				EnhancedValue enhanced = regex.Value.ActualValue<EnhancedValue>();
				parameters.Pattern = enhanced.Value.ActualValue<string>();
				IEnumerable<Variant> paramsList = enhanced.ExtraData.ActualValue<IEnumerable<Variant>>();
				foreach (Variant param in paramsList)
				{
					bool ex = false;
					string paramStr =
						RuntimeValueProxy.Proxy.ConvertToString(param, ref ex);
					// An option that starts with a double quote is a replacement string, with the
					// leading quote dropped; any other option goes to SetParam. A rejected option
					// sets gotError, which makes the whole call return InvalidValue once the input
					// has been converted.
					if (paramStr.StartsWith("\""))
					{
						if (!parameters.SetReplaceString(paramStr.Substring(1)))
						{
							gotError = true;
						}
					}
					else if (!parameters.SetParam(paramStr))
					{
						gotError = true;
					}
				}
			}
			else
			{
				parameters.Pattern = regex.Value.ActualValue<string>();
			}

			string regexInput = context.ResolveAndConvertToString(value, ref gotError);
			if (gotError)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return parameters.ProcessRegularExpression(regexInput);
		}

		public static Variant CallIndexer(IRuntimeFunctionContext context, Variant indexable, IEnumerable<Variant> indexArgs)
		{
			// Each index argument becomes an ISlice lazily as the enumerator advances. Slice is
			// given the enumerator positioned on the current slice, and its result becomes the
			// value the next slice applies to, so successive indexes narrow the value step by
			// step.
			IEnumerator<ISlice> slices = indexArgs.Select(ConvertToSliceVisitor.Create).GetEnumerator();
			while (slices.MoveNext())
			{
				indexable = SlicerVisitor.Slice(context, slices, indexable);
			}

			return indexable;
		}
	}
}
