using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Tables;

namespace Sollavo.Runtime.Calculation.Values
{
	/// <summary>
	/// Extension helpers that adapt variants to tables and errors and build cell data arrays from
	/// values or strings.
	/// </summary>
	public static class VariantExtension
	{
		public static bool IsTable(this Variant variant)
		{
			return variant.IsCellDataArray();
		}

		public static ICellDataArray CellDataArray(this Variant variant)
		{
			return variant.ActualValue<ICellDataArray>();
		}

		/// <summary>
		/// Converts the value to a table or throws the exception.
		/// </summary>
		public static ITable AsTable(this Variant variant)
		{
			// Value arrays get their own adapter; every other value must convert to a cell data
			// array or InvalidCastException is thrown.
			if (variant.IsValueArray())
			{
				return new ValueArrayTableAdapter(ConvertOrThrow<IValueArray>(RuntimeValueProxy.ConvertToValueArray, variant));
			}
			return new TableAdapter(ConvertOrThrow<ICellDataArray>(RuntimeValueProxy.ConvertToCellDataArray, variant));
		}

		/// <summary>
		/// Converts the value to an error.
		/// </summary>
		public static CalcValueError AsError(this Variant variant)
		{
			return RuntimeValue.Create(variant).AsError;
		}

		/// <summary>
		/// Converts the value using a conversion function or throws the exception.
		/// </summary>
		static TResult ConvertOrThrow<TResult>(VariantConversionFunc<Variant, TResult> converter, Variant variant)
		{
			TResult result;
			// TryConvert reports failure through the conversion function's ref flag, not through
			// an exception.
			if (!TryConvert(converter, out result, variant)) {
				throw new InvalidCastException();
			}
			return result;
		}

		/// <summary>
		/// Attempts to convert a value using a conversion function. Returns false
		/// if the conversion fails.
		/// </summary>
		static bool TryConvert<TResult>(VariantConversionFunc<Variant, TResult> converter, out TResult result, Variant variant)
		{
			bool conversionError = false;
			result = converter(variant, ref conversionError);
			return !conversionError;
		}

		public static Variant VariantValueArray(params Variant[] value)
		{
			// Each overload wraps the items in a cell data array, so IsTable is true for the
			// result.
			return Variant.Create<ICellDataArray>(DataArray.Create(value, true));
		}

		public static Variant VariantValueArray(params string[] value)
		{
			return Variant.Create<ICellDataArray>(DataArray.Create(value.Select(Variant.Create), true));
		}

		public static IEnumerable<Variant> AsVariantValueList(params string[] values)
		{
	        return values.Select(Variant.Create);
		}

		public static Variant VariantValueArray(IEnumerable<string> value)
		{
			return Variant.Create<ICellDataArray>(DataArray.Create(value.Select(Variant.Create), true));
		}
	}
}
