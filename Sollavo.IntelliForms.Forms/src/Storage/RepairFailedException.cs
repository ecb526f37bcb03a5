using System;

namespace Sollavo.IntelliForms.Forms.Storage
{
	/// <summary>
	/// Thrown when a stored form could not be read and was set aside (renamed to .bad) instead of
	/// repaired; the message tells the user what became of it.
	/// </summary>
	public class RepairFailedException : Exception
	{
		public RepairFailedException(string message) : base(message) { }
	}
}
