/*
 * Row for gift card lists, showing the amount beside the open balance and the warehouse name.
 */
using System;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.GiftCards;

public class GiftCardListDto : NumberDto
{
	public DateTime CreateDate { get; set; }

	public decimal Amount { get; set; }

	public decimal OpenBalance { get; set; }

	public string WarehouseName { get; set; }

	public bool Active { get; set; }
}
