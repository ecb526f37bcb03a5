namespace Sollavo.Runtime.Presentation {
	/// <summary>
	/// Unknown = 0 is the default for an unset category. The later members count up by one from
	/// there.
	/// </summary>
	public enum PageCategory {
		Unknown = 0,
		ClientDoc,
		Page,
		Worksheet,
		Statement,
		Report,
		ClientLetter,
		VoucherLetter,
		ReturnCoverSheet,
		EstVoucherCoverSheet,
		ReturnMailingSlip,
		Detail,
	}
}
