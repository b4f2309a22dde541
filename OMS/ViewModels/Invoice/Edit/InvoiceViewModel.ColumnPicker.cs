/*
 * Builds the item and expense column selectors for the invoice editor, collects non-empty item and
 * expense models for saving, and keeps derived invoice state (due date, tax item and tax codes,
 * write-off amount) in step with edits. Item column visibility mostly comes from lambdas over the
 * form-builder invoice settings, combined with flags such as ShowTax, UseBrands or a user role.
 * GetItems flattens the OrderItems grid back into models, folding each group's sub-items into its
 * header's ChildItems and dropping footers. QuickSave checks the payment model, saves, and then
 * re-runs the init manager on this view model so the editor reflects the saved invoice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.CashRegister;
using OMS.Core;
using OMS.Domain.Base;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Payment.EventArgs;
using OMS.Measurements;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Taxes;
using OMS.Reports.Client;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Helpers;
using OMS.UserControls;
using OMS.View.Core.Controls;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Orders.Currency;

namespace OMS.ViewModels.Invoice.Edit
{
    public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>, ICustomerPaymentBasedViewModel, IInvoiceDetailedPanelParent, IHandleEscOrder, IAskAndQuickSaveViewModel<InvoiceModel>, ICalculateOrderTotal
    {
        protected override async Task<bool> InitColumnPicker()
        {
            var viewModels = new List<ColumnSelectorItemViewModel>();

            // The comparison with true turns a null from missing Invoice settings or a missing
            // LineNumber entry into false. This column passes no display-name lambda.
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Line #", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.LineNumber?.DisplayOnUi == true));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Area", true, ShowAreaColumn, () => AreaDictionaryName));
            // Visibility here depends on the current user's roles rather than on form-builder
            // settings.
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Item Quick View", true, () => _securityManager.CurrentUser.Roles.Contains(UserRoles.ItemQuickView)));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("MP #", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.ManufacturePartNumber?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.ManufacturePartNumber?.DisplayName));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Description", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Description?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Description?.DisplayName));
            // ShowBrandColumn needs both UseBrands and the Brand form setting.
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Brand", true, ShowBrandColumn, () =>
            {
                return _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Brand?.DisplayName;
            }));

            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Category", true, ShowCategoryColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Category?.DisplayName));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("UOM", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.UOM?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.UOM?.DisplayName));
            // The case and pallet labels come from the Item section of the settings rather than
            // the Invoice section, and are read without null-conditional operators.
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Unit Per Case", true, ShowUnitPerCaseColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.UnitsPerCase.DisplayName));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Num. of Cases", true, ShowNumOfCasesColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.NumOfCases.DisplayName));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Case Per Pallet", true, ShowCasePerPalletColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.CasePerPallet.DisplayName));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Num. of Pallets", true, ShowNumOfPalletsColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.NumOfPallets.DisplayName));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Returned Qty", true, ShowReturnedQtyColumnInColumnSelector, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.ReturnedQty?.DisplayName));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Ordered", true, ShowOrderedColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Ordered?.DisplayName));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Shipped", true, ShowShippedColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Shipped?.DisplayName));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Item Cost", true, ShowItemCostColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.ItemCost?.DisplayName));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Total Cost", true, ShowTotalCostColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.TotalCost?.DisplayName));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Price", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Price?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Price?.DisplayName));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Discount", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Discount?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Discount?.DisplayName));
            // Tax and Tax Amount need both their own DisplayOnUi setting and ShowTax, so turning
            // tax off hides both columns whatever the form settings say.
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Tax", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Tax?.DisplayOnUi == true && ShowTax, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Tax?.DisplayName));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Tax Amount", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.TaxAmount?.DisplayOnUi == true && ShowTax, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.TaxAmount?.DisplayName));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Sale Order Number", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.SaleOrderNumber?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.SaleOrderNumber?.DisplayName));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Consignment", true, ShowConsignmentColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Consignment?.DisplayName));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("User Tasks", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.UserTasks?.DisplayOnUi == true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.UserTasks?.DisplayName));

            // The string names this column layout for the selector, and the selector's Init result
            // is returned as this method's result.
            return await ColumnSelector.Init(viewModels, "InvoiceEditColumns", true);
        }

        private async Task<bool> InitExpensesColumnPicker()
        {
            var viewModels = new List<ColumnSelectorItemViewModel>();

            // Expense columns are plain name and flag pairs with no visibility or label lambdas.
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Description", true));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Ordered", true));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Shipped", true));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("UOM", true));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Tax", true));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Include in Total", true));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Include in PDF", true));
            viewModels.Add(DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Excluded from Landed Cost", true));

            return await ExpensesColumnSelector.Init(viewModels, "Ship Order Edit Expenses", true);
        }

        /// <summary>
        /// With no invoice date the method returns and leaves DueDate as it was.
        /// </summary>
        private void UpdateDueDate()
        {
            if (InvoiceDate == null)
                return;

            // Without a payment term the due date equals the invoice date; otherwise
            // PaymentTermHelper derives it from the term and the invoice date.
            DueDate = PaymentTerm == null ? InvoiceDate : PaymentTermHelper.GetDueDate(PaymentTerm, InvoiceDate.Value);
        }

        /// <summary>
        /// Only top-level rows are returned, in grid order: group headers carry their sub-items in
        /// ChildItems, so footers and grouped sub-items are skipped to avoid adding them twice.
        /// </summary>
        private IList<InvoiceItemModel> GetItems()
        {
            var items = new List<InvoiceItemModel>();

            var salesOrderItems = OrderItems.Where(x => !x.IsEmptyItem).ToList();

            foreach (var item in salesOrderItems)
            {
                // Custom order data is copied from each view model onto its model before the model
                // is collected, so the returned models reflect the current grid values.
                CustomOrderDataManager.MapCustomOrderDataToModel(item.Model, item);

                if (item is InvoiceGroupItemViewModel header && header.TempGroupId != Guid.Empty)
                {
                    // Sub-items are matched by TempGroupId across all of OrderItems, in list
                    // order.
                    var subItems = OrderItems.Where(x => x is InvoiceGroupSubItemViewModel subItem && subItem.TempGroupId == header.TempGroupId).ToList();

                    var childItems = new List<InvoiceItemModel>();

                    foreach (var subItem in subItems)
                    {
                        var gooModel = subItem.Model;
                        CustomOrderDataManager.MapCustomOrderDataToModel(gooModel, subItem);

                        childItems.Add(gooModel);
                    }

                    // ChildItems is replaced with a new list on each call, so repeated calls do
                    // not accumulate children.
                    header.Model.ChildItems = childItems;
                    items.Add(header.Model);
                }
                else if (item is InvoiceGroupFooterItemViewModel)
                {
                    // ignore footers
                    continue;
                }
                else if (item is InvoiceGroupSubItemViewModel itemViewModel && itemViewModel.TempGroupId != Guid.Empty)
                {
                    // ignore sub items
                    continue;
                }
                else
                {
                    items.Add(item.Model);
                }
            }

            // No rows gives null rather than an empty list; GetExpenses, by contrast, returns an
            // empty list.
            return items.Count == 0 ? null : items;
        }

        private IList<InvoiceItemModel> GetExpenses()
        {
            var items = new List<InvoiceItemModel>();

            var expenses = Expenses.Where(x => !x.IsEmptyItem).ToList();

            foreach (var expense in expenses)
            {
                // The flag is set on the view model's own model, so collecting expenses also marks
                // those models.
                expense.Model.IsExpenseItem = true;

                items.Add(expense.Model);
            }

            return items;
        }

        private bool ValidateShippingAddress()
        {
            // Validation is delegated to the address manager with the current rule and the two
            // address-popup flags.
            return _addressManager.ValidateAddress(AddressValidationSettingsRule, OrderShippingAddress, HideCustomerNameOnShipToAddress, ContactCardRequiredOnAddressPopup);
        }

        private async Task<bool> CheckOverpayment()
        {
            // A negative PaymentDue shows the overpayment dialog; a false reply fails the check,
            // and every other case passes.
            if (PaymentPanel.PaymentViewModel.PaymentDue < 0)
            {
                if (!await PaymentPanel.ShowOverpaymentDialogAsync(0.0m, true, false, false))
                {
                    return false;
                }
            }

            return true;
        }

        private void TotalChanged(object sender, PaymentTotalChangedEventArgs model)
        {
            if (Type != InvoiceType.CreditMemo)
            {
                var paymentViewModel = PaymentPanel.PaymentViewModel;
                // For non-credit-memo invoices the write-off follows the amount due clamped at
                // zero: AmountDue 25.50 gives 25.50, and AmountDue -10 gives 0. Credit memos leave
                // the write-off unchanged.
                paymentViewModel.WriteOffAmount = paymentViewModel.AmountDue > 0 ? paymentViewModel.AmountDue : 0;
            }

            // Command availability is re-evaluated after every total change, credit memos
            // included.
            this.RaiseCanExecuteChanged();
        }

        private async Task UpdateTaxByCustomer(CustomerShortDto customer)
        {
            if (customer == null)
                return;

            var companySettings = await _companySettingsProvider.Get();
            // If the company does not support tax, TaxItem and all row tax codes stay as they are.
            if (!companySettings.SupportTax)
                return;

            // A tax item on the customer always wins. The company default applies only when the
            // customer has none and no TaxItem is set yet, so an existing choice survives a
            // customer change.
            if (customer.AdditionalInfo?.TaxItem != null)
            {
                TaxItem = customer.AdditionalInfo?.TaxItem;
            }
            else if (_companySettings.DefaultTaxItem != null && TaxItem == null)
            {
                // The default is read from the _companySettings field, not from the
                // companySettings value fetched above.
                TaxItem = _companySettings.DefaultTaxItem;
            }

            // Tax codes are reapplied only to non-empty rows whose quantity can change, skipping
            // group headers and footers; ToList takes a snapshot before SetTaxCode runs.
            foreach (var orderItem in OrderItems.Where(x => !x.IsEmptyItem && x.CanChangeQty && !(x is InvoiceGroupItemViewModel) && !(x is InvoiceGroupFooterItemViewModel)).ToList())
            {
                orderItem.SetTaxCode();
            }

            foreach (var expense in Expenses.Where(x => !x.IsEmptyItem && x.CanChangeQty).ToList())
            {
                expense.SetTaxCode();
            }
        }

        private async Task RefreshView()
        {
            // Awaiting the delay yields before the refresh, so the views and selectors refresh
            // after the current caller has continued.
            await Task.Delay(50);
            OrderItemsView.Refresh();
            ColumnSelector.Refresh();
            ExpensesColumnSelector.Refresh();
        }

        private async Task RefreshExpenseView()
        {
            await Task.Delay(50);
            ExpensesView.Refresh();
        }

        public long? GetWarehouseId()
        {
            return Warehouse?.Id;
        }

        /// <summary>
        /// Fills the merchant payment request from the saved Model rather than from edited
        /// view-model fields. The null-forgiving Value throws if the customer has no Id, and the
        /// task completes synchronously.
        /// </summary>
        public Task InitMerchantPaymentModel(OMS.Domain.Models.MerchantPayments.MerchantPaymentInitModel model)
        {
            model.OrderId = Model.Id;
            model.OrderNumber = Model.Number;
            model.BusinessObjectType = BusinessObjectType.Invoice;
            model.CustomerId = Model.Customer.Id!.Value;
            model.WarehouseId = Model.Warehouse?.Id;

            return Task.CompletedTask;
        }

        private void ApplyAmount(ApplyAmountActionParam param)
        {
            // Only the first row with a matching InternalUniqueId is updated; if none matches,
            // nothing changes.
            var warehouseItemsViewModel = OrderItems.FirstOrDefault(x => x.Model.InternalUniqueId == param.UniqueNumber);
            if (warehouseItemsViewModel != null)
            {
                warehouseItemsViewModel.TotalAmount = param.Amount;
            }
        }

        private async Task SetNonTax()
        {
            // Every non-empty item row gets the same first non-taxable code; expenses are not
            // touched.
            var taxCodeDto = await _taxCodeService.GetFirstNonTaxable();
            foreach (var orderItem in OrderItems.Where(x => !x.IsEmptyItem).ToList())
            {
                orderItem.SelectedTaxCode = taxCodeDto;
            }
        }

        private async Task ShowContractLockRefusal(string message)
        {
            var dialogControl = new DialogControl<object>(typeof(ValidationInfoDialog));
            // The single message is wrapped in a list for the dialog.
            await dialogControl.ShowDialog<object>(new List<string> { message }.ToList(), OMS.Resources.Dictionary.t_Attention);
        }

        private async Task<bool> QuickSave(BaseChildControl window = null)
        {
            // When the payment model signals Break, nothing is saved, and Wait(false) is not
            // called on this path.
            if (GetPaymentModel().Break)
            {
                return false;
            }

            var result = await SaveBase(true, true);
            if (result)
            {
                // After a successful save the init manager re-runs on this view model, so the
                // editor reloads from the saved state.
                await _invoiceInitManager.Init(this);
            }

            // Wait(false) runs after SaveBase whether the save succeeded or failed.
            Wait(false);
            // Returns the outcome of SaveBase; the payment break also returns false.
            return result;
        }

        private void InvoiceActionsManagerPanelViewModel_Saved(object sender, EventArgs e)
        {
            // The async handler is started without awaiting, so the event returns before the
            // post-save work finishes.
            InvoiceActionsManagerPanelSaved().Forget();
        }

        /// <summary>
        /// Both the ShowArea flag and the Area form setting must be on for the column to show.
        /// </summary>
        private bool ShowAreaColumn()
        {
            return ShowArea && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Area?.DisplayOnUi == true;
        }

        private bool ShowBrandColumn()
        {
            return UseBrands && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Invoice?.Brand?.DisplayOnUi == true;
        }
    }
}
