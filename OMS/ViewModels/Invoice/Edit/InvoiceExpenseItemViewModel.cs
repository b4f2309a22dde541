/*
 * Backs one expense line on an invoice editor, layering expense rules over the shared invoice line
 * behaviour it inherits. Choosing an item replaces the selection, loads extra item data when
 * absent, seeds the actual cost from the average cost, defaults quantity and rate, and then
 * refreshes tax code, notes, descriptions and the parent's row numbers. Discount overrides are
 * left empty, so discount requests have no effect on this line. Validation group state changes are
 * forwarded to the parent editor between AttachEvents and DestroyInternal.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Core.Base.Events;
using OMS.Core.Managers;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Managers.Calculator;

namespace OMS.ViewModels.Invoice.Edit;

public class InvoiceExpenseItemViewModel : InvoiceItemViewModel
{
    public InvoiceExpenseItemViewModel(IValidationManager validationManager, NavigationExplorer navigationExplorer,
        NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, TaxCodeService taxCodeService,
        UnitOfMeasureManager unitOfMeasureManager, ItemService itemService, InvoiceService invoiceService,
        IDiscountManager discountManager, MessageDialog messageDialog, ITransactionNavigationHelper transactionNavigationHelper,
        IArchiveItemManager archiveItemManager, ICartonCaseManager cartonCaseManager, IFormBuilderSettingsManager formBuilderSettingsManager,
        CustomDictionaryService customDictionaryService, DynamicDictionaryService dynamicDictionaryService,
        ICalculatorManager calculatorManager) : base(validationManager, navigationExplorer, navigationManager, messenger, viewParams, taxCodeService, unitOfMeasureManager, itemService,
        invoiceService, discountManager, messageDialog, transactionNavigationHelper, archiveItemManager, cartonCaseManager, formBuilderSettingsManager, customDictionaryService, dynamicDictionaryService, calculatorManager)
    {
    }

    public bool IncludeInSOTotal => Model.IncludeInTotal;

    public bool IncludeInPDF => Model.IncludeInPDF;

    public bool ExcludedFromLandedCost => Model.ExcludedFromLandedCost;

    public decimal? ExpenseActualCostByLinkedDocuments => Model.ExpenseActualCostByLinkedDocuments;

    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmptyItem), RuleGroup = "Items Tab")]
    [NotNegativeRule(Order = 1, RuleGroup = "Items Tab")]
    public decimal? ActualCost
    {
        get => Model.ActualCost;
        set => SetProperty(() => ActualCost, () => Model.ActualCost, Model, value);
    }

    public bool ActualCostManuallyEntered => Model.ActualCostManuallyEntered;

    /// <summary>
    /// Editable only on a non-empty line whose model has no Id.
    /// </summary>
    public bool CanChangeActualCost => !IsEmptyItem && !Model.Id.HasValue;

    /// <summary>
    /// Tax code validation is always switched off for expense lines.
    /// </summary>
    public override bool IsDisableValidationSelectedTaxCode => true;

    public override async Task SetSelectedItemBase(SellingItemModel value, bool dontCheckStock = false)
    {
        // Captured before the selection below is replaced; it is false on a first selection, so
        // then the rate is only looked up when Rate is empty.
        var needRecalculateRate = SelectedItem != null && SelectedItem.Id != value?.Id;
        // The body runs only when the selection actually changed; reselecting the same item falls
        // to the else branch.
        if (SetProperty(() => SelectedItem, () => Model.Item, Model, value))
        {
            Notes = null;
            Descriptions = null;
            if (value != null)
            {
                IsEmptyItem = false;
                SetDisableQtyCheckByItemType();

                // Extra item data is fetched once and kept on the item, using the parent's
                // customer, warehouses and storage-location setting; an item without Id is
                // requested as 0.
                if (value.AdditionalInfo == null)
                {
                    value.AdditionalInfo = await ItemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel
                    {
                        Ids = new List<long>
                        {
                            value.Id ?? 0
                        },
                        UomType = UnitOfMeasureBusinessObjectType.Item,
                        CustomerId = ParentViewModel?.SelectedCustomer?.Id,
                        WarehouseId = ParentViewModel?.Warehouse?.Id,
                        AllocationWarehouseId = ParentViewModel?.AllocationWarehouse?.Id,
                        ExcludeStorageLocations = ParentViewModel?.DontAutomaticallyAllocateFromStorageLocation ?? false
                    });
                }

                DiscountTaxable = SelectedTaxCode?.Type == Shared.Common.Enums.Dictionaries.TaxCodeType.Full;

                await MapPriceLevels(value.AdditionalInfo);

                // Written to the model directly rather than through the ActualCost setter; the
                // cost becomes the average cost, or 0 when no extra data came back.
                Model.IsExpenseItem = true;
                Model.ActualCost = value.AdditionalInfo?.AvgCost ?? 0;

                if (!Qty.HasValue)
                {
                    Qty = 1;
                }

                // A new rate is looked up when none is set or a different item replaced an earlier
                // one.
                if (!Rate.HasValue || needRecalculateRate)
                {
                    await UpdatePriceLevelInfo(false);
                }

                RateInfoMessage = string.Format(Resources.Dictionary.m_saleOrderItemRateInfoMessage, value.ItemCost, Environment.NewLine,
                    value.AdditionalInfo?.AvgCost, Environment.NewLine,
                    value.AdditionalInfo?.ListCost);

                CanUseUnitsOfMeasure = value.AdditionalInfo?.UnitOfMeasure != null;
                SelectedUnitOfMeasure = value.AdditionalInfo?.UnitOfMeasure;

                // With stock checking off, availability never drops below the quantity: InStock 5
                // and Qty 8 gives 8, InStock 10 and Qty 8 gives 10.
                if (dontCheckStock)
                {
                    RealAvailableQty = value.InStock > Qty ? value.InStock : Qty.GetValueOrDefault();
                }
                else
                {
                    RealAvailableQty = value.InStock;
                }
            }

            if (Model.Item != null)
            {
                IsHeader = Model.Item.IsHeader;
            }

            SetTaxCode();
            Model.TryInitOrderNotes(BusinessObjectType.Invoice, SelectedItem?.InternalNote);
            RaisePropertyChanged(nameof(Notes));
            TryCreateDescriptions();
            // Any change of item renumbers the parent's rows and clears its
            // landed-cost-not-fully-applied flag.
            ParentViewModel.UpdateRowNumbers();
            ParentViewModel.LandedCostNotFullyApplied = false;
        }
        else
        {
            // Same item chosen again: only the availability floor is recomputed, when stock
            // checking is off.
            if (dontCheckStock && value != null)
            {
                RealAvailableQty = value.InStock > Qty ? value.InStock : Qty.GetValueOrDefault();
            }
        }
    }

    public override void ApplyDiscount(decimal rate, ref decimal? original, bool taxable, decimal? discountAmount = default)
    {
        // Not Apply Discount For ExpenseItem
    }

    public override void RecalculateDiscount(bool useSavedAmount = true)
    {
        // Not Apply Discount For ExpenseItem
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();
        // Paired with the removal in DestroyInternal so the handler does not stay registered after
        // the line is destroyed.
        ValidationManager.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
    }

    protected override void DestroyInternal()
    {
        ValidationManager.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);
    }

    private void GroupValidationStateChanged(object sender, GenericEventArgs<KeyValuePair<string, bool>> e)
    {
        // Passes the validation group state on to the parent editor, which can be absent.
        ParentViewModel?.GroupValidationStateChanged(sender, e);
    }
}
