using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Base;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.SaleOrder.Lots.Models;

namespace OMS.ViewModels.PickOrder.Edit;

/// <summary>
/// The outcome of a line step that can fail, such as allocating to a location or recalculating the
/// quantity from the cases.
/// </summary>
public class PickOrderItemActionResult
{
    public bool Success { get; set; }

    public string Message { get; set; }
}

public partial class PickOrderItemViewModel
{
    /// <summary>
    /// Shows the lot history of the line's item for its warehouse, customer and sale orders.
    /// </summary>
    private void ShowLotsHistory()
    {
        if (ItemId == null)
        {
            return;
        }

        var inputModel = new LotsHistoryInputModel
        {
            WarehouseId = ParentViewModel?.Warehouse?.Id,
            CustomerId = Model.CustomerNames?.FirstOrDefault()?.Id,
            CurrentItemId = ItemId,
            SaleOrderIds = Model.SourceOrders?
                .Where(x => x.Id.HasValue && x.BusinessObjectType == OMS.Shared.Common.Enums.BusinessObjectType.SaleOrder)
                .Select(x => x.Id.Value)
                .ToList() ?? new List<long>(),
            UnitOfMeasureId = SelectedUnitOfMeasure?.Id
        };

        // The history view takes its input through the shared ViewParams under this key.
        ViewParams["InputModel"] = inputModel;

        _navigationExplorer.ShowLotHistory();
    }

    /// <summary>
    /// Releases what the line holds at its location, so nothing stays allocated there when the item
    /// changes.
    /// </summary>
    private Task RemoveAllocationToLocation()
    {
        if (Model.InventoryLocation == null && Model.AllocatedQty == 0)
        {
            return Task.CompletedTask;
        }

        Model.InventoryLocation = null;
        Model.AllocatedQty = 0;
        Model.AllocatedQtyInBaseUom = 0;
        InventoryLocationIsValid = false;

        RaisePropertyChanged(() => InventoryLocation);
        RaisePropertyChanged(() => AllocatedQty);
        RaisePropertyChanged(() => AvailableQtyInLocation);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Takes the line's editability from its pick order: a line can change while the order may be
    /// updated.
    /// </summary>
    private Task UpdateEditStateFromParent()
    {
        if (ParentViewModel != null)
        {
            Model.CanChange = ParentViewModel.IsAllowUpdate;
        }

        RaisePropertyChanged(() => DisableValidation);
        RaisePropertyChanged(() => DisableLocationValidation);
        RaisePropertyChanged(() => DisableQtyValidation);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Allocates the line's quantity at its location: it succeeds when the location has that much
    /// available in stock, and then holds it there.
    /// </summary>
    private Task<PickOrderItemActionResult> TryAllocateToLocation()
    {
        var location = Model.InventoryLocation;
        var qty = Model.Qty ?? 0;

        if (location == null)
        {
            return Task.FromResult(new PickOrderItemActionResult { Success = false, Message = "No location is chosen." });
        }

        if (IsNotReservedItem || location.IsUseFromStock || location.AvailableInStock + location.AllocatedQty >= qty)
        {
            Model.AllocatedQty = IsNotReservedItem ? 0 : qty;
            Model.AvailableQtyInStock = location.AvailableInStock;
            InventoryLocationIsValid = true;

            RaisePropertyChanged(() => AllocatedQty);
            RaisePropertyChanged(() => AvailableQtyInStock);
            RaisePropertyChanged(() => AvailableQtyInLocation);

            return Task.FromResult(new PickOrderItemActionResult { Success = true });
        }

        InventoryLocationIsValid = false;

        return Task.FromResult(new PickOrderItemActionResult
        {
            Success = false,
            Message = $"{location.Name} has {location.AvailableInStock + location.AllocatedQty:#,0.#####} available, {qty:#,0.#####} is needed."
        });
    }

    /// <summary>
    /// Tells the user when the line is picked from another location than the item's default pick
    /// location.
    /// </summary>
    private void ShowLocationChangedNotification()
    {
        if (InventoryLocation?.Id == null || DefaultPickLocation?.Id == null || InventoryLocation.Id == DefaultPickLocation.Id)
        {
            return;
        }

        DependencyLocatorBase.Resolve<ISendNotificationManager>()
            .Info($"{ItemName}: picked from {InventoryLocation.Name} instead of the default location {DefaultPickLocation.Name}.");
    }

    /// <summary>
    /// When the company picks in cases and the line's cased unit gives a case size, a line without a
    /// case pack takes that size.
    /// </summary>
    private void AddCompanyDefaultCasePackIfNeeded()
    {
        if (ParentViewModel == null || !ParentViewModel.UseCases || !ParentViewModel.PickOrderEnableCases)
        {
            return;
        }

        if (Model.CasePack != null || !IsCasedUom || SelectedUnitOfMeasure?.Coef == null)
        {
            return;
        }

        Model.CasePack = SelectedUnitOfMeasure.Coef;
        RaisePropertyChanged(() => CasePack);
    }

    /// <summary>
    /// Puts the item's default selling carton rule (or its first selling rule) on the line when cases
    /// are used.
    /// </summary>
    private void AddDefaultCartonCBMRuleIfExists(long itemId, bool useCases)
    {
        if (!useCases || SelectedItem?.Id != itemId)
        {
            return;
        }

        var rule = SelectedItem.AdditionalInfo?.DefaultSellingCartonCBMRule
                   ?? SelectedItem.AdditionalInfo?.SellingCartonCBMRules?.FirstOrDefault();

        if (rule != null)
        {
            SelectedCartonCBMRule = rule;
        }
    }

    /// <summary>
    /// Works the picked quantity out of the case pack, cases per pallet and pallets; it fails when
    /// they give no quantity.
    /// </summary>
    private Task<PickOrderItemActionResult> TryRecalculateQty()
    {
        var result = _cartonCaseManager.CalculateByCasePack(GetCartonCaseManagerModel(), false);

        if (result?.OrderItemQty == null)
        {
            return Task.FromResult(new PickOrderItemActionResult { Success = false, Message = "The quantity cannot be worked out from the cases." });
        }

        ApplyCartonCaseManagerResult(result);

        return Task.FromResult(new PickOrderItemActionResult { Success = true });
    }
}
