/*
 * Holds the single choice offered when a sale order item's quantity increases.
 */
using System.ComponentModel;

namespace OMS.Core.ActionsManagers.SaleOrderItem.Enums;

public enum IncreaseSoItemQtyActions
{
	[Description("Update Sale Order")]
	UpdateSaleOrder
}
