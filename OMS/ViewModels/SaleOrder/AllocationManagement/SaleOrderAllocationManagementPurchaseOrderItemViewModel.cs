/*
 * A row for a purchase order line that can be reserved against a sale order allocation. Read-only
 * properties expose the order's date, vendor, expected date, quantity and SLT list from the model.
 * ReservedQty is stored on the model and is validated to stay at or below Qty. FillRemainingQty
 * fills the reservation from the parent's RemainingQty, and ClearReservation empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MireDex.Client.Commands;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.SaleOrder.AllocationManagement;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.SaleOrder.AllocationManagement;

public class SaleOrderAllocationManagementPurchaseOrderItemViewModel : EditViewModel<SaleOrderAllocationManagementPurchaseOrderItemModel>
{
    private WeakReferenceEx<SaleOrderAllocationManagementItemViewModel> _parentViewModel;

    public SaleOrderAllocationManagementPurchaseOrderItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public DelegateCommand FillRemainingQtyCommand
    {
        get { return GetCommand(() => FillRemainingQtyCommand, FillRemainingQty); }
    }

    public SaleOrderAllocationManagementItemViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<SaleOrderAllocationManagementItemViewModel>(value);
    }

    public bool Selected { get; set; }
    public DateTime Date { get => Model.Date; }
    /// <summary>
    /// The explicit cast requires the model to be a NameDto at runtime; otherwise reading Name
    /// throws.
    /// </summary>
    public string Name { get => ((NameDto)Model).Name; }
    public string Description
    {
        get
        {
            // Either null-conditional step yields null, whether Descriptions is missing or no
            // entry has the Common type.
            string descriptionText = Model.Descriptions
                ?.FirstOrDefault(x => x.DescriptionType == DefaultItemDescriptionType.Common)
                ?.Description;

            // Blank or whitespace-only common text also falls back to the model's own Description.
            return string.IsNullOrWhiteSpace(descriptionText) ? Model.Description : descriptionText;
        }
    }

    public string Vendor { get => Model.Vendor; }
    public DateTime? ExpectedDate { get => Model.ExpectedDate; }
    public decimal Qty { get => Model.Qty; }
    public IList<NameDateDto> SltList { get => Model.SltList; }

    [LessThanOrEqualsNumericRule(OppositeProperty = "Qty")]
    public decimal? ReservedQty { get => Model.ReservedQty; set => SetProperty(() => ReservedQty, () => Model.ReservedQty, Model, value); }

    public string Store { get => Model.Store; }

    /// <summary>
    /// Writes the model directly and raises the notification by hand, so the value reaches the
    /// model without going through SetProperty.
    /// </summary>
    public void ClearReservation()
    {
        Model.ReservedQty = null;
        RaisePropertyChanged(() => ReservedQty);
    }

    private void FillRemainingQty()
    {
        // Without a positive remaining quantity on the parent, the reservation is left unchanged.
        if (ParentViewModel.RemainingQty <= 0)
        {
            return;
        }

        // Reserves whichever is smaller: Qty 20 with 6 remaining gives 6, and Qty 2 with 6
        // remaining gives 2.
        if (Qty >= ParentViewModel.RemainingQty)
        {
            ReservedQty = ParentViewModel.RemainingQty;
        }
        else
        {
            ReservedQty = Qty;
        }
    }
}
