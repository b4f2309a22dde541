/*
 * The request raised to refill an item's stock: none, a transfer request, or a PO request.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Item;

public enum FillItemStockAction
{
	[Name("No Request")]
	[Description("No Request")]
	None = 0,

	[Name("Create Transfer Request")]
	[Description("Create Transfer Request")]
	CreateTransferRequest = 1,

	[Name("Create PO request")]
	[Description("Create PO request")]
	CreatePORequest = 2
}
