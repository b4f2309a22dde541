namespace OMS.ViewModels.Customer.AccountLock.Enums
{
	/// <summary>
	/// User decision for the shipping-detail override prompt.
	/// </summary>
	public enum ShippingOverrideDecision
	{
		/// <summary>
		/// None means the prompt was dismissed without choosing Save or Ship.
		/// </summary>
		None = 0,
		Save = 1,
		Ship = 2,

		/// <summary>
		/// The override was refused: the order stays blocked.
		/// </summary>
		Blocked = 3
	}
}
