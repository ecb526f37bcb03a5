/*
 * Implements DATEADIF by currying integer start and end serials and a text unit into a tuple.
 * Implementation rejects non-positive serials and years outside 1900 to 9999, then computes the
 * difference for unit Y, M, D, MD, YM or YD, matched with EqualsIgnoreCase; any other unit gives
 * 0.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using System;

namespace Sollavo.Runtime.Calculation.Functions
{
	//Parer DATEADIF((StartDate As Date), (EndDate As Date), (Unit As Text))
	[FunctionMetadata(447)]
	public class RuntimeFunctionDateadif : CurryIntSpecial<Tuple<int, int, string>>, IRuntimeFunction
	{
		private static readonly ICurryingVisitor<Tuple<int, int, string>> _arg3Visitor = new CurryTextSpecial<Tuple<int, int, string>>(CurryArgument.Assign3Of3, CurryResult.InvalidValue, CurryVisitor.CalculatedReturn<Tuple<int, int, string>>(Implementation));

		private static readonly ICurryingVisitor<Tuple<int, int, string>> _arg2Visitor = new CurryIntSpecial<Tuple<int, int, string>>(CurryArgument.Assign2Of3, CurryResult.InvalidValue, _arg3Visitor);

		public RuntimeFunctionDateadif()
			 : base(CurryArgument.Assign1Of3, CurryResult.InvalidValue, _arg2Visitor)
		{
		}

		public static Variant Implementation(IRuntimeFunctionContext context, Tuple<int, int, string> args)
		{
			var start = args.Item1;
			var end = args.Item2;
			var mode = args.Item3;
			if (start <= 0 || end <= 0)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			var sDate = ((double)start).ToDateTimeFromExcelSerialDate();
			var eDate = ((double)end).ToDateTimeFromExcelSerialDate();
			if (sDate.Year < 1900 || sDate.Year > 9999 || eDate.Year < 1900 || eDate.Year > 9999)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			if (mode.EqualsIgnoreCase("Y"))
			{
				var val = eDate.Year - sDate.Year;
				// A year is lost when the end's month and day come before the start's, so 15 June
				// 2020 to 14 June 2023 gives 3 - 1 = 2.
				if (sDate.Month > eDate.Month)
					return (Variant)(val - 1);
				else if (sDate.Month == eDate.Month && sDate.Day > eDate.Day)
					return (Variant)(val - 1);
				else
					return (Variant)(val);
			}
			else if (mode.EqualsIgnoreCase("M"))
				return (Variant)(((eDate.Year - sDate.Year) * 12) + eDate.Month - sDate.Month - ((sDate.Day > eDate.Day) ? 1 : 0));
			else if (mode.EqualsIgnoreCase("D"))
			{
				var diff = 0;
				// Crossing serial 61 in either direction shifts the day count by one, while both
				// serials on the same side leave the plain difference.
				if (start < 61 && end >= 61)
				{
					diff = 1;
				}
				else if (start >= 61 && end < 61)
				{
					diff = -1;
				}
				return (Variant)((int)eDate.Subtract(sDate).TotalDays + diff);
			}
			else if (mode.EqualsIgnoreCase("MD"))
			{
				if (eDate.Day >= sDate.Day)
					return (Variant)(eDate.Day - sDate.Day);
				// When the end day is smaller, days are counted from the start's day clamped into
				// the previous month, so 31 January to 5 March 2023 uses 28 February and gives 5.
				var prev = eDate.AddMonths(-1);
				return (Variant)(int)eDate.Subtract(DateWithDayClamped(prev.Year, prev.Month, sDate.Day)).TotalDays;
			}
			else if (mode.EqualsIgnoreCase("YM"))
			{
				// Months ignoring years are wrapped into 0 to 11, so 20 November to 10 February
				// gives 2 - 11 - 1 = -10, then 2.
				var months = eDate.Month - sDate.Month - ((sDate.Day > eDate.Day) ? 1 : 0);
				return (Variant)(months < 0 ? months + 12 : months);
			}
			else if (mode.EqualsIgnoreCase("YD"))
			{
				// The anniversary falls in the end year, or the year before if it is later than
				// the end, so 10 March to 1 February 2024 uses 10 March 2023 and gives 328.
				var anniv = DateWithDayClamped(eDate.Year, sDate.Month, sDate.Day);
				if (anniv > eDate)
					anniv = DateWithDayClamped(eDate.Year - 1, sDate.Month, sDate.Day);
				return (Variant)(int)eDate.Subtract(anniv).TotalDays;
			}
			return (Variant)0;
		}

		/// <summary>
		/// A day past the end of the month is moved back to its last day, so day 31 in April
		/// gives 30 April.
		/// </summary>
		private static DateTime DateWithDayClamped(int year, int month, int day)
		{
			// Without the clamp, the DateTime constructor would throw for days such as 29 February
			// in a non-leap year.
			return new DateTime(year, month, Math.Min(day, DateTime.DaysInMonth(year, month)));
		}
	}
}
