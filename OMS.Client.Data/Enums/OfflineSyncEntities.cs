/*
 * Names the kinds of data the client keeps for offline sync, numbered 1 to 17, with None as 0.
 * Each member carries a Description label. Each member except None has a repository interface of
 * similar name alongside, such as ICashRegisterRepository or IGiftCardRepository.
 */
using System.ComponentModel;

namespace OMS.Client.Data.Enums;

public enum OfflineSyncEntities
{
	/// <summary>
	/// None (0) is the default for an unset value.
	/// </summary>
	[Description("None")]
	None = 0,

	[Description("Customer")]
	Customer = 1,

	[Description("Customer Price Level")]
	CustomerPriceLevel = 2,

	[Description("Selling Item")]
	SellingItem = 3,

	[Description("Item Barcode")]
	ItemBarcode = 4,

	[Description("Sales Representative")]
	SalesRepresentative = 5,

	[Description("Tax Code")]
	TaxCode = 6,

	[Description("Tax Item")]
	TaxItem = 7,

	[Description("Warehouse")]
	Warehouse = 8,

	[Description("User")]
	User = 9,

	[Description("Sale Order")]
	SaleOrder = 10,

	[Description("Company Settings")]
	CompanySettings = 11,

	[Description("Module Settings")]
	ModuleSettings = 12,

	[Description("Cash Register")]
	CashRegister = 13,

	[Description("Merchant Settings")]
	MerchantSettings = 14,

	[Description("Merchant Provider Settings")]
	MerchantProviderSettings = 15,

	[Description("Gift Card")]
	GiftCard = 16,
	/// <summary>
	/// ChartOfAccount (17) has no trailing comma, so appending a member means adding one here.
	/// </summary>
	[Description("Chart Of Account")]
	ChartOfAccount = 17
}
