/*
 * Loads the selected selling item's additional info (stock and price levels) and uses it to set
 * this order line's rate, price level and discount. The service request is scoped by the parent
 * order's warehouse, customer, allocation warehouse and stock-allocation options. The price level
 * is the item's preferred level if it has one, otherwise the customer's level, otherwise level A.
 */
#region Using Directives

using System;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using OMS.Core.Base;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.Quoting.Models;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Packing;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.ViewModels.Core.PriceLevels;

#endregion

namespace OMS.ViewModels.SaleOrder.Edit
{
	public partial class SaleOrderItemViewModel : BaseOrderItemWithCustomDataViewModel<SaleOrderItemModel, SaleOrderViewModel>,
		IDiscountableItemModel, ITaxableItemViewModel, ICalculateSubtotalWithDimensionHeader
	{
		/// <summary>
		/// Returns false only when no item is selected; otherwise returns true even if no price
		/// level matched.
		/// </summary>
		public async Task<bool> LoadSellingItemAdditionalInfo(bool updateAdditionalInfo = false)
		{
			if (SelectedItemShortModel != null)
			{
				// Because && binds tighter than ||, passing updateAdditionalInfo forces a reload
				// even when Id is null, in which case id 0 is requested.
				if (SelectedItemShortModel.Id is not null && SelectedItemShortModel.AdditionalInfo is null ||
				    updateAdditionalInfo)
				{
					var itemModel = SelectedItemShortModel;

					itemModel.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new()
					{
						Ids = [SelectedItemShortModel.Id ?? 0],
						UomType = UnitOfMeasureBusinessObjectType.OrderItem,
						WarehouseId = ParentViewModel?.Warehouse?.Id,
						CheckOtherStock = ParentViewModel?.CheckOtherStores ?? false,
						CustomerId = ParentViewModel?.SelectedCustomer?.Id,
						AllocationWarehouseId = ParentViewModel?.AllocationWarehouse?.Id,
						ExcludeStorageLocations =  ParentViewModel?.DontAutomaticallyAllocateFromStorageLocation == true,
						LoadAllPriceLevels = true
					});
				}

				if (SelectedItemShortModel?.AdditionalInfo is not null)
				{
					// Runs on every call that has info, including info already cached on the item.
					await MapPriceLevels(SelectedItemShortModel.AdditionalInfo);
				}

				var priceLevelType = PriceLevelType.PriceLevelA;

				if(SelectedItemShortModel?.AdditionalInfo?.PreferredPriceLevelType is not null){
					// The preferred level is stored as a number and cast to the enum here.
					priceLevelType = (PriceLevelType)SelectedItemShortModel.AdditionalInfo.PreferredPriceLevelType.Value;
                } 
				else if (ParentViewModel?.SelectedCustomer?.AdditionalInfo?.PriceLevelType is not null) 
				{
					priceLevelType = ParentViewModel.SelectedCustomer.AdditionalInfo.PriceLevelType;
				}

				// Only levels whose Taxable flag matches the company's tax support are considered;
				// with no match, Rate becomes null and no discount is applied.
				var isCompanyTaxable = (await _companySettingsProvider.Get()).SupportTax;
				var priceLevel = SelectedItemShortModel?.AdditionalInfo?.PriceLevels?
					.Where(x => x.Taxable == isCompanyTaxable).FirstOrDefault(pp =>
						pp.PriceLevelType == priceLevelType);

				// Rate is overwritten even when no level matched, so it becomes null in that case.
				Rate = priceLevel?.SalesPrice;
				var discountRate = priceLevel?.DiscountRate;
				PriceLevelType = priceLevelType;

				if (discountRate.HasValue && discountRate > 0)
				{
					// DiscountAmount is copied to a local because a property cannot be passed by
					// ref.
					var discOut = DiscountAmount;
					ApplyDiscount(discountRate.Value, ref discOut, DiscountTaxable, null);
				}

				return true;
			}

			return false;
		}

	}
}
