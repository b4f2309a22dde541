/*
 * These members back the sale order edit screen. They set up the expenses grid's column picker and
 * wrap the save-with-status actions behind CheckOnAllShipOrderPrinted. They also update the
 * ship-to address, handle approve and reject, and decide when expenses can be deleted or voided.
 * Other members build the print configuration from order rows and decide which item grid columns
 * are visible from form builder settings. Most work is handed to managers held in fields:
 * _saleOrderSaveManager, _saleOrderUtilsManager, _saleOrderItemActionsManager and
 * _formBuilderSettingsManager.
 */
using DevExpress.Xpf.Core;
using JetBrains.Annotations;
using Microsoft.VisualStudio.Threading;
using OMS.Core;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums.FormBuilder;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.SaleOrder.Edit.ActionsManager;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.Tax;
using OMS.Shared.Common.Models.Address;
using OMS.Core.Base;
using OMS.Domain.Base;
using OMS.Domain.Enums.SaleOrder;
using OMS.Reports;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Address;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.Quoting.Models;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Shared.Common;
using OMS.Shared.Common.Interfaces;
using NameDto = OMS.Models.Shared.Base.NameDto;
using OMS.Domain.Models.Settings;
using OMS.Shared.Common.Enums.Payment;
using OMS.Models.Shared.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;
using OMS.Shared.Common.Helpers;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel,
        ICalculateOrderTotal,
        IInvoiceDetailedPanelParent,
        IAddFreightParentViewModel,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        #region Expenses

        /// <summary>
        /// Builds nine column selectors for the expenses grid and hands them to
        /// ExpensesColumnSelector.Init, returning whatever Init reports.
        /// </summary>
        private async Task<bool> InitExpensesColumnPicker()
        {
            // Each call resolves a fresh selector from the container, so no two columns share an
            // instance; every column is mapped with true as its second argument and no last
            // argument.
            ColumnSelectorItemViewModel CreateColumnSelector(string name, Func<bool> isVisible = null)
            {
                var columnSelector = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                columnSelector.Map(name, true, isVisible, null);
                return columnSelector;
            }

            // "Linked Items" is the only column with a visibility predicate. It is a lambda, so
            // IsNotProcessed is read each time the predicate runs, not once when the list is
            // built.
            var columnSelectors = new List<ColumnSelectorItemViewModel>
            {
                CreateColumnSelector("Description"),
                CreateColumnSelector("UOM"),
                CreateColumnSelector("Markup %"),
                CreateColumnSelector("Amount"),
                CreateColumnSelector("Avail"),
                CreateColumnSelector("Status"),
                CreateColumnSelector("Linked Items", () => IsNotProcessed),
                CreateColumnSelector("Include in SO Total"),
                CreateColumnSelector("Include in PDF")
            };

            // The table key string is passed exactly as written; any change to it gives Init a
            // different key for this grid.
            return await ExpensesColumnSelector.Init(columnSelectors, tableKey: "Sale Order Edit Expences", checkServerData: true);
        }

        /// <summary>
        /// When CheckOnAllShipOrderPrinted returns true the save is skipped and false is returned;
        /// showPopup is false here, so the check is asked not to show its popup.
        /// </summary>
        private async Task<bool> SaveAndNotReserved(BaseChildControl window)
        {
            if (CheckOnAllShipOrderPrinted(showPopup: false)) return false;

            return await _saleOrderSaveManager.SaveAndNotReserved(window);
        }

        /// <summary>
        /// Same guard as SaveAndNotReserved before the back-order save.
        /// </summary>
        private async Task<bool> SaveAndBackOrder(BaseChildControl window)
        {
            if (CheckOnAllShipOrderPrinted(showPopup: false)) return false;

            return await _saleOrderSaveManager.SaveAndBackOrder(window);
        }

        /// <summary>
        /// Same guard as SaveAndNotReserved before the pick order save.
        /// </summary>
        private async Task<bool> SaveAndCreatePickOrder(BaseChildControl window)
        {
            if (CheckOnAllShipOrderPrinted(showPopup: false)) return false;

            return await _saleOrderSaveManager.SaveAndCreatePickOrder(window);
        }

        /// <summary>
        /// Ships and invoices the order through the ship-and-invoice save; it returns false when
        /// the save is blocked or fails.
        /// </summary>
        private async Task<bool> ShipAndInvoice(BaseChildControl window)
        {
            // Totals are recalculated before the save so it sends current amounts.
            CalculateTotalAmount();

            // The result of SaveForShipAndInvoice is returned unchanged.
            return await SaveForShipAndInvoice(window);
        }

        /// <summary>
        /// Puts the given address on the order as its ship-to and refreshes the formatted text.
        /// Nothing happens when value or Model is null. The customer's own ship-to list is not
        /// changed here; SetShippingAddressAsync keeps the chosen customer address.
        /// </summary>
        private Task UpdateShippingAddressAsync(OrderAddressDto value, bool updateCustomerAddress = false)
        {
            if (value == null || Model == null)
                return Task.CompletedTask;

            // The formatted address and IsChanged are set only when SetProperty returns true, so
            // IsChanged is not set here when SetProperty returns false.
            if (SetProperty(() => OrderShippingAddress, () => Model.OrderShippingAddress, Model, value))
            {
                // HideCustomerNameOnShipToAddress is passed so the formatted text follows that
                // setting.
                FormattedShippingAddress = AddressHelper.FormatOrderAddressEx(OrderShippingAddress, HideCustomerNameOnShipToAddress);
                IsChanged = true;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Forwards to SetShippingAddressAsync with false as its third argument; updateOrderAddress
        /// defaults to true.
        /// </summary>
        private async Task UpdateSelectedShippingAddressAsync(CustomerAddressDto value, bool updateOrderAddress = true)
        {
            await SetShippingAddressAsync(value, updateOrderAddress, false);
        }

        #endregion

        #region Status

        /// <summary>
        /// Approval is handed entirely to the utils manager for the given id.
        /// </summary>
        private void ApproveSaleOrder(long id)
        {
            _saleOrderUtilsManager.ApproveSaleOrder(id);
        }

        /// <summary>
        /// Reloads the order via Refresh without awaiting it, so this method returns before the
        /// reload finishes.
        /// </summary>
        private void RejectByUserSaleOrder(long id)
        {
            Refresh(id).Forget();
        }

        #endregion

        #region Items

        /// <summary>
        /// Checked non-empty rows take priority; only when none are checked does the focused row
        /// count, and only if it is not the empty placeholder row. A null Expenses list gives null,
        /// which then falls back to the focused row. Example: nothing checked and SelectedExpense
        /// is the empty row gives false.
        /// </summary>
        private bool CanDeleteExpense()
        {
            var selectedItems = Expenses?.Where(x => !x.IsEmptyItem && x.Selected).ToList();

            if (selectedItems == null || selectedItems.Count == 0)
            {
                if (SelectedExpense?.IsEmptyItem == false)
                {
                    selectedItems = [SelectedExpense];
                }
            }

            return selectedItems is { Count: > 0 };
        }

        private void DeleteExpense()
        {
            // Uses the same selection rule as CanDeleteExpense: checked rows first, the focused
            // row as fallback.
            var selectedItems = Expenses.Where(x => !x.IsEmptyItem && x.Selected).ToList();

            if (selectedItems.Count == 0)
            {
                if (SelectedExpense?.IsEmptyItem == false) selectedItems.Add(SelectedExpense);
            }

            if (selectedItems.Count == 0) return;

            var items = new List<SaleOrderItemExpenseItemViewModel>();

            // Rows are de-duplicated by Id, keeping the first occurrence; two selected rows with
            // the same Id send only one to the manager.
            foreach (var selectedItem in selectedItems)
            {
                if (items.Any(x => x.Id == selectedItem.Id)) continue;

                items.Add(selectedItem);
            }

            // A non-empty result from the manager is shown in the actions panel, which is cast to
            // DetailedPanelViewModel for that.
            var data = _saleOrderItemActionsManager.DeleteExpense(this, items);

            if (data != null && data.Count > 0)
            {
                ((DetailedPanelViewModel)SaleOrderActionsManagerPanelViewModel).Show(data);
            }

            // Totals and counts are refreshed after every delete attempt that reaches the manager,
            // whether or not it returned data.
            CalculateTotalAmount();
            UpdateCounts();
        }

        /// <summary>
        /// Uses the same selection rule as DeleteExpense, then returns true if any selected row can
        /// be voided. Example: three rows checked with one voidable gives true.
        /// </summary>
        private bool CanVoidExpense()
        {
            var selectedItems = Expenses.Where(x => !x.IsEmptyItem && x.Selected).ToList();

            if (selectedItems.Count == 0)
            {
                if (SelectedExpense?.IsEmptyItem == false) selectedItems.Add(SelectedExpense);
            }

            if (selectedItems.Count == 0) return false;

            return selectedItems.Any(x => x.CanVoidItem);
        }

        #endregion

        #region SaleOrder print

        /// <summary>
        /// Skips empty rows, rows with no selected item, labour charge items and group sub-items;
        /// the remaining rows keep their grid order.
        /// </summary>
        private IList<PrintOrderItemConfigModel> MapPrintConfiguration()
        {
            return OrderItems.Where(x => !x.IsEmptyItem && x.SelectedItemShortModel != null && x.SelectedItemShortModel.Type != ItemType.LabourCharge && x is not SaleOrderGroupSubItemViewModel)
                .Select(MapPrintConfiguration).ToList();
        }

        /// <summary>
        /// SelectedItemShortModel is non-null here because of the filter above, and its Id is
        /// expected to have a value. PrintQty and OrderQty both start from Ordered, and Description
        /// takes the first description's text or null.
        /// </summary>
        private PrintOrderItemConfigModel MapPrintConfiguration(SaleOrderItemViewModel orderItemViewModel)
        {
            return new()
            {
                Id = orderItemViewModel.Model.Id,
                Index = orderItemViewModel.RowOrderNumber,
                ItemId = orderItemViewModel.SelectedItemShortModel.Id.Value,
                Name = orderItemViewModel.SelectedItemShortModel.Name,
                Description = orderItemViewModel.Descriptions?.FirstOrDefault()?.Text,
                PrintQty = orderItemViewModel.Ordered,
                OrderQty = orderItemViewModel.Ordered,
                Rate = orderItemViewModel.Rate,
                Amount = orderItemViewModel.Amount,
                UnitOfMeasure = orderItemViewModel.SelectedUnitOfMeasure,
                ItemType = orderItemViewModel.SelectedItemShortModel.Type,
                Status = orderItemViewModel.Status,
                DiscountRate = orderItemViewModel.DiscountRate,
                InternalUniqueId = orderItemViewModel.Model.InternalUniqueId
            };
        }

        #endregion

        #region ShowColumns
        /// <summary>
        /// Hidden when ShowArea is false or when the Area setting or any part of its path is null
        /// or not true.
        /// </summary>
        private bool ShowAreaColumn()
        {
            return ShowArea && _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Area?.DisplayOnUi is true;
        }

        /// <summary>
        /// The brand column needs UseBrands and DisplayOnUi set to true. With SplitShipping on, it
        /// is hidden only when HideOnSpecificCase is true. Example: SplitShipping true and
        /// HideOnSpecificCase null gives true.
        /// </summary>
        private bool ShowBrandColumn()
        {
            if (!UseBrands || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Brand?.DisplayOnUi is not true) return false;

            return !SplitShipping || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Brand?.HideOnSpecificCase is not true;
        }

        /// <summary>
        /// Follows the same rule as the brand column, using UseCategories and the Category setting.
        /// </summary>
        private bool ShowCategoryColumn()
        {
            if (!UseCategories || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Category?.DisplayOnUi is not true) return false;

            return !SplitShipping || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.Category?.HideOnSpecificCase is not true;
        }

        /// <summary>
        /// Visibility comes from the Item settings selector containing the SalesOrder type, while
        /// the split-shipping hide flag comes from the SaleOrder settings. UseCases must also be
        /// true.
        /// </summary>
        private bool ShowUnitPerCaseColumn()
        {
            bool show = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.SalesOrder) is true &&
                        (!SplitShipping || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.UnitsPerCase?.HideOnSpecificCase is not true);

            return UseCases && show;
        }

        /// <summary>
        /// Same rule as ShowUnitPerCaseColumn, applied to the NumOfCases settings.
        /// </summary>
        private bool ShowNumOfCasesColumn()
        {
            bool show = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.SalesOrder) is true &&
                        (!SplitShipping || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.NumOfCases?.HideOnSpecificCase is not true);

            return UseCases && show;
        }

        /// <summary>
        /// Same rule as ShowUnitPerCaseColumn, applied to the CasePerPallet settings.
        /// </summary>
        private bool ShowCasePerPalletColumn()
        {
            bool show = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.SalesOrder) is true &&
                        (!SplitShipping || _formBuilderSettingsManager.FormBuilderSettingsViewModel.SaleOrder?.CasePerPallet?.HideOnSpecificCase is not true);

            return UseCases && show;
        }
        #endregion
    }
}
