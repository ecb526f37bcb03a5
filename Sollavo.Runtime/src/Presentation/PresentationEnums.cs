namespace Sollavo.Runtime.Presentation
{
	/// <summary>
	/// State of a batch update.
	/// </summary>
	public enum BatchUpdateState
	{
		/// <summary>
		/// Start and Finish are expected to come in pairs around a set of changes.
		/// </summary>
		Start,
		Finish
	}

	/// <summary>
	/// Kinds of drop tables.
	/// </summary>
	public enum DropTableType
	{
		Standard,
		Array,
		Distributed,
		Cascaded
	}

	/// <summary>
	/// Agency level of a form.
	/// </summary>
	public enum FormAgencyLevel
	{
		/// <summary>
		/// None is the default for forms with no agency level.
		/// </summary>
		None,
		Federal,
		State,
		Local,
		Agency,
		Misc,
		National,
		FederalAgency,
		NotApplicable,
		Unknown,
		All
	}
}
