namespace OMS.ViewModels.Bill.Edit
{
	/// <summary>
	/// The flag, what where to save report.
	/// </summary>
	public enum CheckChangedSource
	{
		/// <summary>
		/// Records which action started the changed-data check.
		/// </summary>
		Closing = 0,

		Printing = 1,

		Emailing = 2
	}
}
