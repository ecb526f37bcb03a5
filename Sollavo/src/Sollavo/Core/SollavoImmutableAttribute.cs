using System;
namespace Sollavo.Core
{
	/// <summary>
	/// This attribute is for documentation only - it carries no semantics
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public class SollavoImmutableAttribute : Attribute
	{
	}
}
