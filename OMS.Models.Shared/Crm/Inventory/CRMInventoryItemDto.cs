/*
 * An inventory item row for CRM offer sheets, carrying image, lot, pricing, quantity and catalog
 * data along with computed quantity and margin figures. Properties marked JsonIgnore hold flat
 * strings, streams or dates used while building exports and are never serialized. The offer sheet
 * quantity helper fills OfferedQuantity and EffectiveQuantity, which TotalNetValue then reads, so
 * those values depend on that helper having run first.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using System.ComponentModel;
using System.IO;

namespace OMS.Models.Shared.Crm.Inventory;

public class CRMInventoryItemDto : BaseDto
{
	public long? ImageId { get; set; }

	/// <summary>
	/// The stream is excluded from JSON, and the image travels by ImageId and its dimensions
	/// instead.
	/// </summary>
	[JsonIgnore]
	public Stream ImageStream { get; set; }

	[JsonIgnore]
	public string ImageUrl { get; set; }

	public int? ImageWidth { get; set; }

	public int? ImageHeight { get; set; }

	public string Name { get; set; }

	public string Description { get; set; }

	public decimal? CasePack { get; set; }

	[JsonIgnore]
	public string ExpirationLotsStr { get; set; }

	[JsonIgnore]
	public string LotsJSON { get; set; }

	public IList<NameDto> ExpirationLots { get; set; }

	public IList<LotLineDto> Lots { get; set; }

	[JsonIgnore]
	public string LotColumnDisplay { get; set; }

	[JsonIgnore]
	public string ExpirationColumnDisplay { get; set; }

	[JsonIgnore]
	public IList<DateTime> ExpirationLotDates { get; set; }

	public decimal? CasePrice { get; set; }

	public decimal? UnitPrice { get; set; }

	public decimal? Margin { get; set; }

	/// <summary>
	/// Null when either CasePack or Available is null; for example, CasePack 12 and Available 3
	/// give 36 units.
	/// </summary>
	public decimal? UnitsAvailable => CasePack * Available;

	public decimal? Available { get; set; }

	public decimal? InStock { get; set; }

	public decimal? QuantityOnPo { get; set; }

	/// <summary>
	/// Null parts count as zero, so this is never null: Available 8 and a null QuantityOnPo give 8.
	/// </summary>
	public decimal? TotalQuantity => Available.GetValueOrDefault() + QuantityOnPo.GetValueOrDefault();

	public decimal? OfferedQuantity { get; set; }

	public string MPNumber { get; set; }

	public string UPC { get; set; }

	public decimal? Cost { get; set; }

	public decimal? MSRP { get; set; }

	public decimal? LandedCost { get; set; }

	public DateTime DateCreated { get; set; }

	public DateTime? LastReceiveDate { get; set; }

	[JsonIgnore]
	public string BrandsStr { get; set; }

	public IList<NameDto> Brands { get; set; }

	[JsonIgnore]
	public string CategoriesStr { get; set; }

	public IList<NameDto> Categories { get; set; }

	public string UnitOfMeasureAbbreviation { get; set; }

	public decimal? SuggestedPrice { get; set; }

	public decimal? SuggestedQty { get; set; }

	public decimal? EffectiveQuantity { get; set; }

	public decimal? RatePerPiece { get; set; }

	public decimal? LastCustomerPrice { get; set; }

	/// <summary>
	/// Per-unit margin in currency, with a missing cost or price treated as zero; for example,
	/// price 10 and cost 4 give 6.
	/// </summary>
	public decimal NetValue
	{
		get
		{
			var cost = Cost.HasValue ? Cost.Value : 0;
			return (SuggestedPrice.GetValueOrDefault() - cost).RoundTotal();
		}
	}

	public decimal NetPercent
	{
		get
		{
			// A missing SuggestedQty and a zero SuggestedQty both fall back to 1, which keeps the
			// division below from dividing by zero.
			var quantity = SuggestedQty.GetValueOrDefault(1);
			if (quantity == 0)
				quantity = 1;

			// The extended total is rounded before dividing back, so the margin matches the
			// rounded line total; dividing by the signed quantity keeps the unit price's sign.
			return (new decimal?((quantity * SuggestedPrice.GetValueOrDefault()).RoundTotal() / quantity).CalculateMargin(Cost)).RoundTotal();
		}
	}

	public decimal TotalNetValue
	{
		get
		{
			// Uses EffectiveQuantity first, then SuggestedQty, then 1. Unlike NetPercent, a zero
			// quantity is kept here and yields 0. For example, quantity 3, price 10 and cost 4
			// give 30 − 12 = 18.
			var quantity = EffectiveQuantity ?? SuggestedQty.GetValueOrDefault(1);
			var cost = Cost ?? 0;

			return ((quantity * SuggestedPrice.GetValueOrDefault()).RoundTotal() - cost * quantity)
				.RoundTotal();
		}
	}
}
