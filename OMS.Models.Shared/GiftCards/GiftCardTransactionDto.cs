/*
 * One gift card transaction: its date, type and amounts, and links to a receive payment, a sale
 * order or a refill sale order item.
 */
using System;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.GiftCards;

public class GiftCardTransactionDto : BaseDto
{
	public DateTime Date { get; set; }

	public GiftCardTransactionType Type { get; set; }

	public decimal Amount { get; set; }

	public long? ReceivePaymentId { get; set; }

	/// <summary>
	/// Left out of JSON, so clients see the sale order only through the SaleOrder name model.
	/// </summary>
	[JsonIgnore]
	public long? SaleOrderId { get; set; }

	public NameDto SaleOrder { get; set; }

	public decimal OriginalAmount { get; set; }

	/// <summary>
	/// Computed and read-only. For example, an Amount of 25 and an OriginalAmount of 100 give 125.
	/// </summary>
	public decimal Total => Amount + OriginalAmount;

	public long GiftCardId { get; set; }

	public long? RefillSaleOrderItemId { get; set; }

	public string SoldAtWarehouseName { get; set; }
}
