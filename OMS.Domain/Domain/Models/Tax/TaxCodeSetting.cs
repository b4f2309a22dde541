/*
 * A tax setting that pairs a tax code and a tax item with optional per-unit price bounds, a set of
 * warehouses and a zip code range. Callers test a candidate against it through MatchStore, using a
 * warehouse id, and through MatchZipCode, using an address's zip.
 */
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Address;

namespace OMS.Domain.Models.Tax
{
	public class TaxCodeSetting : BaseDto
	{
		/// <summary>
		/// Warehouses starts as an empty list, so MatchStore returns false until stores are added.
		/// </summary>
		public TaxCodeSetting()
		{
			Warehouses = new List<WarehouseDto>();
		}

		#region Minimum Price Per Unit

		public decimal? MinPrice { get; set; }

		#endregion

		#region Maximum Price Per Unit

		public decimal? MaxPrice { get; set; }

		#endregion

		#region Tax Code

		public TaxCodeDto TaxCode { get; set; }

		#endregion

		#region Tax Item

		public TaxItemDto TaxItem { get; set; }

		#endregion

		#region Warehouses

		/// <summary>
		/// Gets or sets stores for a tax.
		/// </summary>
		public IList<WarehouseDto> Warehouses { get; set; }

		/// <summary>
		/// The one store of the setting; null when it has none or more than one.
		/// </summary>
		public WarehouseDto Warehouse => Warehouses?.Count == 1 ? Warehouses[0] : null;

		#endregion

		#region Zip Code

		public string ZipCodeFrom { get; set; }
		public string ZipCodeTo { get; set; }

		#endregion

		public TaxSettingType Type { get; set; }

		/// <summary>
		/// Both ends must be non-empty, so a range with only one end set counts as having no zip
		/// code.
		/// </summary>
		public bool HasZipCode() => !string.IsNullOrEmpty(ZipCodeFrom) && !string.IsNullOrEmpty(ZipCodeTo);

		/// <summary>
		/// A null id or a null list gives false. Otherwise the result is true when any warehouse
		/// has that id; for example, id 5 checked against stores 3 and 5 matches.
		/// </summary>
		public bool MatchStore(long? warehouseId)
		{
			if (warehouseId == null)
			{
				return false;
			}

			if (this.Warehouses == null)
			{
				return false;
			}

			return this.Warehouses.Any(x => x.Id == warehouseId);
		}

		/// <summary>
		/// A null address passes a null zip on, and ZipCodeHelper decides the outcome from the
		/// range ends.
		/// </summary>
		public bool MatchZipCode(OrderAddressDto? address)
		{
			return ZipCodeHelper.MatchZipCode(address?.Zip, ZipCodeFrom, ZipCodeTo);
		}
	}
}
