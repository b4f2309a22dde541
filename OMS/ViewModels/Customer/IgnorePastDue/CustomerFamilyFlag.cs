namespace OMS.ViewModels.Customer.IgnorePastDue
{
	/// <summary>
	/// Flags that can be shared across the customer hierarchy family.
	/// </summary>
	public enum CustomerFamilyFlag
	{
		/// <summary>
		/// Explicit values keep stored flags stable if members are reordered.
		/// </summary>
		IgnorePastDue = 0,
		IgnoreCompanyDepositTerms = 1
	}
}
