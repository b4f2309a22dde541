/*
 * Part of the invoice editor view model that decides which optional grid columns to show from
 * form-builder settings, loads customer terms, sets up the cost panel, drives item- and
 * order-level tax recalculation, and turns an order-level discount into per-line rates. Column
 * checks combine an order condition with the Invoice form-builder entry, so both must hold. Tax
 * recalculation goes through `_taxSelector`. `CheckRecalculateTax` may trigger the item-level
 * command after asking the user. `ReOrganizeDiscount` removes the order discount first and then
 * spreads its amount back over eligible lines before totals are recomputed.
 */
#region

using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.Discount;
using OMS.Domain.Models.Invoice;
using OMS.Helpers;
using OMS.Measurements;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Reports.Base;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.Tax.Interfaces;
using OMS.Utils;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

#endregion

namespace OMS.ViewModels.Invoice.Edit;

using Models;
using SaleOrder.Edit;
using Settings;
using Shared;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Cost;
using Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.ViewModels.SaleOrder.Edit.DialogModels.ChangeCustomerWithRate;
using OMS.UserControls.Orders.SaleOrder.Dialogs;

public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>,
    ICustomerPaymentBasedViewModel, ISyncEntityViewModel, IInvoiceDetailedPanelParent

{
    #region private methods

    /// <summary>
    /// Shown only when categories are used and the Invoice form-builder category entry has
    /// DisplayOnUi set; a missing settings entry counts as hidden.
    /// </summary>
    private bool ShowCategoryColumn()
    {
        if (UseCategories)
        {
            return _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Category?.DisplayOnUi == true;
        }

        return false;
    }

    private bool ShowReturnedQtyColumnInColumnSelector()
    {
        if (ShowReturnedQtyColumn)
        {
            return _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.ReturnedQty?.DisplayOnUi == true;
        }

        return false;
    }

    /// <summary>
    /// Ordered and Shipped columns apply only to invoice types other than a plain Invoice.
    /// </summary>
    private bool ShowOrderedColumn()
    {
        if (Type != InvoiceType.Invoice)
        {
            return _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Ordered?.DisplayOnUi == true;
        }

        return false;
    }

    private bool ShowShippedColumn()
    {
        if (Type != InvoiceType.Invoice)
        {
            return _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Shipped?.DisplayOnUi == true;
        }

        return false;
    }

    /// <summary>
    /// Cost columns are offered only for orders whose inventory is not tracked.
    /// </summary>
    private bool ShowItemCostColumn()
    {
        if (NotTrackableInventoryOrder)
        {
            return _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.ItemCost?.DisplayOnUi == true;
        }

        return false;
    }

    private bool ShowTotalCostColumn()
    {
        if (NotTrackableInventoryOrder)
        {
            return _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.TotalCost?.DisplayOnUi == true;
        }

        return false;
    }

    private bool ShowConsignmentColumn()
    {
        if (ConsignmentOrder)
        {
            return _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Consignment
                ?.DisplayOnUi == true;
        }

        return false;
    }

    private async Task UpdateTermsAndConditions()
    {
        // Without a customer id there is nothing to load terms for, so the current terms stay
        // unchanged.
        if (SelectedCustomer?.Id == null)
        {
            return;
        }

        var companySettingsDto = await _companySettingsProvider.LoadCompanyDataByCustomer((long)SelectedCustomer.Id, SalesRepresentative?.Id, BusinessObjectType.Invoice);
        // Terms are replaced only by non-empty text, so empty company terms never clear what the
        // user already has.
        if (companySettingsDto != null && !string.IsNullOrEmpty(companySettingsDto.TermsAndConditions))
        {
            TermsAndConditions = companySettingsDto.TermsAndConditions;
        }
    }

    /// <summary>
    /// Returns null when the dialog gives no result, so callers can tell a dismissed dialog from a
    /// Yes or No choice.
    /// </summary>
    private async Task<bool?> ShowChangeCustomerWithRateDialog(string oldCustomerName, string newCustomerName)
    {
        var changeCustomerWithRateInputParam = new ChangeCustomerWithRateInputParam()
        {
            OldCustomerName = oldCustomerName,
            NewCustomerName = newCustomerName,
        };

        var changeCustomerWithRateDialog =
            new DialogControl<ChangeCustomerWithRateOutputParam>(typeof(ChangeCustomerWithRateControl));

        var result = await changeCustomerWithRateDialog.ShowDialog(changeCustomerWithRateInputParam);

        return result?.ChangeRate;
    }

    private void TryInitInvoiceCostViewModel()
    {
        // Users without the ShowCostDetails role never get a cost view model, so InvoiceCost stays
        // null for them.
        if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.ShowCostDetails))
        {
            return;
        }

        // Created only once; later calls leave the existing cost view model untouched.
        if (InvoiceCost == null)
        {
            ViewParams["Id"] = Id;
            InvoiceCost = DependencyLocatorBase.DependencyContainer.Resolve<InvoiceCostViewModel>();
            InvoiceCost.ParentViewModel = this;
            // Initialization is fire-and-forget, so this method returns before cost data has
            // finished loading.
            InvoiceCost.Initialize().Forget();
            RaisePropertyChanged(nameof(InvoiceCost));
        }
    }

    /// <summary>
    /// True when no real line is the sales tax item; a null item list gives false.
    /// </summary>
    private bool CheckSameTaxItems()
    {
        if (OrderItems == null)
        {
            return false;
        }

        return !OrderItems.Where(x => !x.IsEmptyItem).Any(x => x.IsSalesTax(TaxItem));
    }

    /// <summary>
    /// Passes when either warehouse is unset; otherwise the allocation warehouse must differ from
    /// the order warehouse.
    /// </summary>
    private bool ValidateAllocationStore()
    {
        if (AllocationWarehouse?.Id == null)
        {
            return true;
        }

        if (Warehouse?.Id == null)
        {
            return true;
        }

        return AllocationWarehouse.Id != Warehouse.Id;
    }

    /// <summary>
    /// Maps each saved line id to a one-element list holding that same id, and skips unsaved lines.
    /// ToDictionary needs unique ids and throws on a repeated one.
    /// </summary>
    private Task<IDictionary<long, IList<string>>> SerialNumbersSource()
    {
        var itemIds = (OrderItems ?? [])
            .Where(i => i.Model.Id.HasValue)
            .ToDictionary(
                i => i.Model.Id!.Value,
                i => (IList<long>)new List<long> {i.Model.Id!.Value});
        return _invoiceItemService.LoadSerialNumbers(itemIds);
    }

    private async Task RecalculateTaxItemLevel()
    {
        // Warehouses set to ignore custom item tax codes skip item-level recalculation entirely; a
        // null warehouse does not block it.
        if (Warehouse != null && Warehouse.IgnoreCustomItemTaxCodes)
        {
            return;
        }

        await _taxSelector.RecalculateItemLevel(TaxableItems());
    }

    private async Task RecalculateTaxOrderLevel()
    {
        await _taxSelector.RecalculateOrderLevel();
    }

    private bool CanRecalculateTaxItemLevel()
    {
        var taxItems = OrderItems;
        if (taxItems == null)
        {
            return false;
        }

        // Enabled only when at least one non-empty line exists.
        return taxItems.Count(x => !x.IsEmptyItem) > 0;
    }

    /// <summary>
    /// Collects order lines and expense lines, with empty rows dropped from both, as one taxable
    /// list. Union also removes entries that compare equal.
    /// </summary>
    private IList<ITaxableOrderItem> TaxableItems()
        => OrderItems.Where(item => !item.IsEmptyItem)
            .Select(item => item.Taxable())
            .Union(Expenses
                .Where(item => !item.IsEmptyItem)
                .Select(item => item.Taxable()))
            .ToList();

    /// <summary>
    /// Returns true only when the dialog result is Cancel, so the caller can stop. If the user
    /// answers Yes, item-level tax is recalculated. In every other case, including when the prompt
    /// is not shown, it returns false.
    /// </summary>
    private async Task<bool> CheckRecalculateTax()
    {
        bool canRecalculateTaxCode = _securityManager.CurrentUser.Roles.Contains(UserRoles.TaxCodeReCalculateButton);
        var companySetting = await _companySettingsProvider.Get();
        bool hasTaxCodeSettings = false;
        // The tax code settings lookup runs only for users with the recalculate role when the
        // company supports tax.
        if (canRecalculateTaxCode && companySetting.SupportTax)
        {
            hasTaxCodeSettings = await
                _taxCodeSettingService.HasSettingsAsync(Warehouse?.Id, TaxSettingType.TaxSetting);
        }

        // The prompt appears only when the user has the role, tax code settings exist for the
        // warehouse, and the warehouse is set and does not ignore custom item tax codes.
        if (canRecalculateTaxCode && hasTaxCodeSettings
            && Warehouse != null
            && !Warehouse.IgnoreCustomItemTaxCodes)
        {
            var messageBoxControl = new DialogControl<MessageBoxResult>(typeof(CustomMessageBoxControl));
            var result =
                await messageBoxControl.ShowDialog(MessageBoxButton.YesNo, "BradeRo",
                    Resources.Dictionary.m_DoYouWantRecalculateItemTaxCode);
            if (result == MessageBoxResult.Cancel)
            {
                return true;
            }

            if (result == MessageBoxResult.Yes)
            {
                await RecalculateTaxItemLevelCommand.ExecuteAsync();
            }
        }

        return false;
    }

    private bool IsAltSalesRepValid()
    {
        return SalesRepValidationHelper.IsSalesRepValid(SalesRepresentative, SelectedAltSalesReps);
    }

    private void OnUserTasksPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Forwards the user-task count changes as this view model's own notifications so bindings
        // to these counts refresh.
        if (e.PropertyName == nameof(OpenUserTasksCount))
        {
            RaisePropertyChanged(nameof(OpenUserTasksCount));
            return;
        }

        if (e.PropertyName == nameof(CompletedUserTasksCount))
        {
            RaisePropertyChanged(nameof(CompletedUserTasksCount));
        }
    }
    #endregion

    #region ICommand

    /// <summary>
    /// Each discount command pairs its action with a can-execute check; CheckItemsHasDiscount
    /// re-raises those checks after recomputing the discount state.
    /// </summary>
    public DelegateCommand AddDiscountCommand =>
        GetCommand(() => AddDiscountCommand, AddDiscount, CanAddDiscount);

    public DelegateCommand RemoveDiscountCommand =>
        GetCommand(() => RemoveDiscountCommand, RemoveDiscount, CanRemoveDiscount);

    public DelegateCommand ApplyDiscountToOrderCommand =>
        GetCommand(() => ApplyDiscountToOrderCommand, ApplyDiscountToOrder, CanApplyDiscountToOrder);
    #endregion

    public void CheckItemsHasDiscount()
    {
        // True when every real line either ignores discounts or has a positive rate. With no real
        // lines All returns true.
        _hasItemDiscount = OrderItems
            .Where(x => !x.IsEmptyItem && !x.IsHeader && x.SelectedItem != null)
            .All(x => x.SelectedItem.IgnoreDiscount ||
                      x.DiscountRate is > 0);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Asks the user whether to move the order-level discount onto line rates, and stops unless the
    /// answer is Yes.
    /// </summary>
    public void ReOrganizeDiscount()
    {
        var dialogResult = _messageDialog.Show(
            "This order has a discount at the order level, would you like to upgrade it?", MessageType.Question,
            MessageBoxButton.YesNo);
        if (dialogResult != MessageBoxResult.Yes)
        {
            return;
        }

        // With a zero total over the lines that can take a share once RemoveDiscount has run,
        // nothing can be shared, so the order-level discount is kept as it is.
        var anySelected = OrderItems.Any(x => x.Selected);
        if (OrderItems.Where(x => !x.IsEmptyItem && !x.IsHeader && !x.SelectedItem.IgnoreDiscount
                && (x.DiscountRate is null or 0 || x.IsDiscountApplied && (!anySelected || x.Selected)))
            .Sum(x => x.Amount).GetValueOrDefault(0) == 0)
        {
            return;
        }

        // Amount and taxable flag are read before RemoveDiscount runs, so the values from before
        // the removal are the ones spread over the lines.
        var totalDiscountAmount = DiscountAmount.GetValueOrDefault(0);
        var discountTaxable = DiscountTaxable;
        RemoveDiscount();
        // Eligible lines are real, non-header lines that accept discounts and have no rate of
        // their own after the removal.
        var filteredItems = OrderItems.Where(x =>
                !x.IsEmptyItem && !x.IsHeader && !x.SelectedItem.IgnoreDiscount && x.DiscountRate is null or 0)
            .ToList();
        var itemsAmount = filteredItems.Sum(x => x.Amount);
        // Converts the order-level amount into a rate over the eligible items, e.g. a 15 discount
        // on items totalling 300 gives 15 / 300 * 100 = 5, rounded away from zero.
        var calculatedDiscountRate = RoundHelper
            .RoundTotal(totalDiscountAmount / itemsAmount.GetValueOrDefault(0) * 100, MidpointRounding.AwayFromZero);

        // Applies the original amount, the derived rate and the taxable flag to the eligible lines
        // only. UpdateTotal then recomputes the order totals from them.
        SetDiscountOnOrder(filteredItems, new DiscountPriceResult()
        {
            DiscountAmount = totalDiscountAmount,
            DiscountRate = calculatedDiscountRate,
            DiscountTaxable = discountTaxable
        });
        UpdateTotal();
    }
}
