namespace OMS.ViewModels.Dictionary.Pallet.Overview
{
	/// <summary>
	/// Types of the pallet overview blocks.
	/// </summary>
	public enum PalletOverviewBlockType
	{
		/// <summary>
		/// Values are explicit; they may be used as block ids, so keep them stable.
		/// </summary>
		Header = 0,

		Inventory = 1,

		Received = 2,

		Purchase = 3,

		Customer = 4,

		PromisedToCustomer = 5,

		Production = 6,

		ShipAddress = 7,

		Schedule = 8,

		Available = 9,

		PromisedTo = 10,

		PalletItems = 11
	}
}
