/*
 * Handles unit-of-measure changes and expense-template expansion for one sale order line. Setting
 * a unit stores it on the model, and only when it actually changes does it run case checks,
 * convert existing measures, refresh case and pallet warnings and recompute the parent's payment
 * term amounts. The selector dialog path converts the ordered quantity before assigning the new
 * unit. Template expansion loads all referenced selling items in one call, then fills the parent's
 * empty expense lines one template entry at a time.
 */
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.UnitOfMeasure;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using System;
using System.Linq;
using System.Threading.Tasks;


namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderItemViewModel : BaseOrderItemWithCustomDataViewModel<SaleOrderItemModel, SaleOrderViewModel>,
	IDiscountableItemModel, IDiscountableItem, IDiscountable, ITaxableItemViewModel,
	ICalculateSubtotalWithDimensionHeader, ICalculateSubtotal, ICalculateSubtotalBase
{
    private async Task<SaleOrderItemUomModel> SetUnitOfMeasure(UnitOfMeasureDto value)
    {
	    // Captured before SetProperty overwrites Model.UnitOfMeasure, so ConvertMeasures can
	    // convert from the previous unit.
	    var oldMeasurement = Model.UnitOfMeasure;
	    UpdateDescription(value);

	    // SetProperty returns false when the value equals the current unit; nothing is
	    // recalculated and null is returned.
	    if (SetProperty(() => SelectedUnitOfMeasure, () => Model.UnitOfMeasure, value))
	    {
		    await CheckCasedUnitOfMeasure();
		    var data = await ConvertMeasures(oldMeasurement, SelectedUnitOfMeasure);
		    
		    RaisePropertyChanged(() => UnitOfMeasureAbbreviation);
		    ParentViewModel.IsChanged = true;
		    UpdateIsCasedUom();
		    CalculateCasesByQty();
		    RaisePropertyChanged(() => WarningsCasePack);
		    RaisePropertyChanged(() => WarningsPallet);
		    RevalidateCases();

		    // Runs after the case and warning updates above, so payment term amounts see the
		    // recalculated line.
		    ParentViewModel.ChangePaymentTermAmounts(false, this);
		    return data;
	    }
	    
	    return null;
    }

	public async Task OnChangeUOMActionClicked()
    {
	    UnitOfMeasureSelectorNavigationModel Data = new ();
	    // The dialog opens only when the item has an id and a unit set id; otherwise the click
	    // does nothing.
	    if(SelectedItemShortModel != null && 
	       SelectedItemShortModel.Id != null && 
	       SelectedItemShortModel.AdditionalInfo != null &&
	       SelectedItemShortModel.AdditionalInfo.UnitOfMeasureSetId != null)
	    {
		    Data.ItemId = (long) SelectedItemShortModel.Id;
		    Data.UnitOfMeasureSetId = (long) SelectedItemShortModel.AdditionalInfo.UnitOfMeasureSetId;
            Data.BusinessObjectType = BusinessObjectType.SaleOrder;
            Data.CustomerId = ParentViewModel.SelectedCustomer?.Id;

            // Falls back to the item's default unit when the line has no unit selected yet.
            Data.SelectedUnitOfMeasure = SelectedUnitOfMeasure ?? SelectedItemShortModel?.AdditionalInfo?.UnitOfMeasure;
	        
	        ViewParams["InputParameter"] = Data;
	        var result = _navigationExplorer.ShowUnitOfMeasureSelectorEditDialog();
	 
	        var selectValue = result.Result;
	 
	        // Result is a nullable bool; only true counts as confirmation, so false or null leaves
	        // the line unchanged.
	        if (selectValue != null && selectValue.Value == true)
	        {
		        var unitOfMeasureResult = result.GetOutputResult<UnitOfMeasureSelectorResult>();

		        if (unitOfMeasureResult.UnitOfMeasure != null)
		        {
			        if (unitOfMeasureResult.ConvertQty)
			        {
				        // Model.UnitOfMeasure still holds the old unit here because the new one is
				        // assigned afterwards. With RoundUpQty, a converted 2.4 becomes 3.
				        decimal convertedQty = await _unitOfMeasureManager.ConvertQty(Ordered.GetValueOrDefault(),
					        Model.UnitOfMeasure?.Id, unitOfMeasureResult.UnitOfMeasure?.Id
				        );
				        Ordered = unitOfMeasureResult.RoundUpQty ? Math.Ceiling(convertedQty) : convertedQty;
			        }
			        
			        SelectedUnitOfMeasure = unitOfMeasureResult.UnitOfMeasure;
			        RaisePropertyChanged(() => UnitOfMeasureAbbreviation);
			        ParentViewModel.IsChanged = true;
		        }
	        }
	    }
    }

	public async Task AddExpenseTemplateItemsAsync(long? templateId)
	{
		if (!templateId.HasValue)
			return;

		var template = await _itemExpenseTemplateService.Get(templateId.Value);
		// Entries without an item id are left out of the batch load.
		var itemIds = template.ExpenseTemplateItems
			.Where(x => x.Item?.Id != null)
			.Select(x => x.Item.Id.Value)
			.ToList();

		var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
		{
			Ids = itemIds,
			UomType = UnitOfMeasureBusinessObjectType.SalesOrder,
			CustomerId = ParentViewModel.SelectedCustomer?.Id,
			WarehouseId = ParentViewModel.Warehouse?.Id,
			AllocationWarehouseId = ParentViewModel?.AllocationWarehouse?.Id,
			CheckOtherStock = ParentViewModel?.CheckOtherStores ?? false,
			ExcludeStorageLocations = ParentViewModel?.DontAutomaticallyAllocateFromStorageLocation ?? false,
			LoadAllPriceLevels = true
		});

		foreach (var templateItem in template.ExpenseTemplateItems)
		{
			// Reuses an empty expense line; if none exists the parent is asked to add one, and if
			// there is still none the entry is skipped.
			var expenseItem = ParentViewModel.Expenses?.FirstOrDefault(x => x.IsEmptyItem);
			if (expenseItem == null)
			{
				ParentViewModel.CheckAddNewEmptyOrderItem();
				expenseItem = ParentViewModel.Expenses?.FirstOrDefault(x => x.IsEmptyItem);
			}

			// Null when the entry has no item or the load returned no match; it is passed on as
			// is.
			var item = items.FirstOrDefault(x => x.Id == templateItem.Item?.Id);
			if (expenseItem == null)
				continue;

			await expenseItem.SetItemAsync(item, templateItem.Qty, false, this);
		}
	}
}
