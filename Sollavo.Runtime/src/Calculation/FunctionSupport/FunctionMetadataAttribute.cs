/*
 * Tags a class, once and not inherited, with an integer id exposed through Id.
 */
using System;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class FunctionMetadataAttribute : Attribute
	{
		public FunctionMetadataAttribute(int id)
		{
			Id = id;
		}

		public int Id { get; private set; }
	}
}
