/*
 * Changes the unit of measure on a purchase order line. ChooseUnitOfMeasure opens a selector
 * dialog seeded with the item, its unit set, the vendor and the current unit, then hands the
 * chosen unit to SetUnitOfMeasure. That method stores the unit on the model, recosts the line,
 * marks the parent order changed and refreshes the case, volume and warning state.
 */
using System;
using System.Threading.Tasks;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.PurchaseOrder;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.UnitOfMeasure;
using OMS.Models.Shared;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public partial class PurchaseOrderItemViewModel : BaseOrderItemWithCustomDataViewModel<PurchaseOrderItemShortModel, PurchaseOrderViewModel>, ICalculateSubtotalWithDimensionHeader
    {
        public async Task<UomPurchaseOrderLineItemEx> SetUnitOfMeasure(UnitOfMeasureDto value, bool doNotUpdateQty = false)
        {

            // Captured before SetProperty overwrites Model.UnitOfMeasure, so UpdateItemCost still
            // receives the previous unit.
            var oldValue = Model.UnitOfMeasure;
            UpdateDescription(value);

            // When SetProperty reports no change, null is returned without recosting or marking
            // the order changed; UpdateDescription has already run by then.
            if (!SetProperty(() => SelectedUnitOfMeasure, () => Model.UnitOfMeasure, Model, value, false, false))
                return null;

            // Runs after the new unit is stored, so SelectedUnitOfMeasure already holds the new
            // value here.
            var res = await UpdateItemCost(oldValue, SelectedUnitOfMeasure, doNotUpdateQty);

            ParentViewModel.IsChanged = true;

            RaisePropertyChanged(() => IsCasedUom, false, true);
            CalculateCasesByQty();
            CalculateCbm();
            RaisePropertyChanged(() => WarningsCasePack, false, true);
            RaisePropertyChanged(() => WarningsPallet, false, true);
            RaisePropertyChanged(() => IsUomBasedCase, false, true);
            RevalidateCases();

            return res;
        }

        public async Task ChooseUnitOfMeasure()
        {
            // The selector needs both the item id and its unit set id, so without them the method
            // returns without showing anything.
            if (SelectedItem == null || SelectedItem.Id == null ||
                SelectedItem.AdditionalInfo?.UnitOfMeasureSetId == null)
                return;

            var model = new UnitOfMeasureSelectorNavigationModel
            {
                ItemId = SelectedItem.Id.Value,
                UnitOfMeasureSetId = SelectedItem.AdditionalInfo.UnitOfMeasureSetId.Value,
                BusinessObjectType = BusinessObjectType.PurchaseOrder,
                CustomerId = ParentViewModel.SelectedVendor?.Id,
                SelectedUnitOfMeasure = SelectedUnitOfMeasure ?? SelectedItem?.AdditionalInfo?.UnitOfMeasure
            };

            // The dialog takes its input from this entry, so it must be set before the dialog is
            // shown.
            ViewParams["InputParameter"] = model;

            var dialogResult = _navigationExplorer.ShowUnitOfMeasureSelectorEditDialog();

            if (dialogResult.Result == true)
            {
                var selectorResult = dialogResult.GetOutputResult<UnitOfMeasureSelectorResult>();

                if (selectorResult.UnitOfMeasure != null)
                {                    
                    // The quantity flag is inverted: when the user does not ask to convert the
                    // quantity, doNotUpdateQty is true.
                    await SetUnitOfMeasure(selectorResult.UnitOfMeasure, !selectorResult.ConvertQty);

                    // Rounding runs after the unit change, so a quantity of 2.3 becomes 3.
                    if (selectorResult.ConvertQty && selectorResult.RoundUpQty && Qty != null)
                        Qty = Math.Ceiling(Qty.Value);

                    RaisePropertyChanged(() => UnitOfMeasureAbbreviation, false, true);
                    ParentViewModel.IsChanged = true;
                }
            }
        }
    }
}
