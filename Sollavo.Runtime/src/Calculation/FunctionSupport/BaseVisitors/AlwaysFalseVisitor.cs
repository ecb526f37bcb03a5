/*
 * A stateless value visitor that answers false for every kind of runtime value, from plain scalars
 * and errors to references, lambdas and arrays, without reading the context or the value.
 */
using System;
using System.Collections.Generic;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
	public class AlwaysFalseVisitor : IRuntimeValueVisitor<IRuntimeFunctionContext, bool>
	{
		/// <summary>
		/// Because no method reads the context or the value, this one shared instance can serve
		/// every caller that needs a false answer for whatever value it visits.
		/// </summary>
		public static IRuntimeValueVisitor<IRuntimeFunctionContext, bool> Visitor = new AlwaysFalseVisitor();
		public bool VisitSpecial(IRuntimeFunctionContext context, VariantTypeCode specialType) => false;
		public bool Visit(IRuntimeFunctionContext context, double value) => false;
		public bool Visit(IRuntimeFunctionContext context, int value) => false;
		public bool Visit(IRuntimeFunctionContext context, string value) => false;
		public bool Visit(IRuntimeFunctionContext context, bool value) => false;
		public bool Visit(IRuntimeFunctionContext context, Guid value) => false;
		public bool Visit(IRuntimeFunctionContext context, DateTime value) => false;
		public bool Visit(IRuntimeFunctionContext context, byte[] value) => false;
		public bool Visit(IRuntimeFunctionContext context, decimal value) => false;
		public bool Visit(IRuntimeFunctionContext context, EnhancedValue value) => false;
		public bool Visit(IRuntimeFunctionContext context, AppDefinedValue value) => false;
		public bool Visit(IRuntimeFunctionContext context, IEnumerable<Variant> valueList) => false;
		public bool Visit(IRuntimeFunctionContext context, CalcValueError value) => false;
		public bool Visit(IRuntimeFunctionContext context, IReference value) => false;
		public bool Visit(IRuntimeFunctionContext context, RuntimeLambda value) => false;
		public bool Visit(IRuntimeFunctionContext context, IValueArray value) => false;
		public bool Visit(IRuntimeFunctionContext context, ICellDataArray value) => false;
		public bool Visit(IRuntimeFunctionContext context, IValueArrayRef value) => false;
	}
}
