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
		// The categories the Tax Manager (023) asks about: no print area (None), any category
		// (All), the main form's pages and the pages aligned to a suspense form.
		None,
		All,
		MainForm,
		SuspenseAligned,
		// A form page ("Print" print areas).
		Form = Page,
		ProSeriesDocument = SuspenseAligned + 1,
		CPADocument,
		CorplinkPwd,
		CorplinkDocument,
		CyclingLine,
		CyclingProcedure,
		CyclingBody,
		Notice,
		Bill,
		Summary,
		Pay,
		FinancialInstitution,
		SignaturePage,
		UserCopy,
		Legal,
		Confidential,
		BusinessReport,
		Adjustment,
		Attachment,
		Preview,
		PrintToServer = Page,
		PrintToClient = ClientDoc,
	}
}
