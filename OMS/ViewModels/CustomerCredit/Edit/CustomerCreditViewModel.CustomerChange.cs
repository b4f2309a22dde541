/*
 * Handles a change of customer on the customer credit being edited. It confirms the change and
 * drops any invoice-linked items, then writes the new customer into the model and loads the
 * customer's additional info. From that info it sets the warehouse, addresses, transaction panel,
 * rep, tax, sync flag and terms. _savedCustomer holds the last accepted customer, so a later
 * prompt can either re-rate the items or restore that customer. Re-rating goes through
 * UpdatePriceBasedOnCustomer.
 */
using OMS.Domain.Models.CustomerCredit;
using OMS.Models.Shared.Customer;
using OMS.Resources;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;
using OMS.ViewModels.Core.Base.Order;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.CustomerCredit.Edit;

public partial class CustomerCreditViewModel : BaseOrderWithCustomDataViewModel<CustomerCreditModel, CustomerCreditItemModel, CustomerCreditItemViewModel>, IDiscountableOrderModel
{
    private async Task SelectCustomer(CustomerShortDto value)
    {
        if (HasLinkedInvoiceItems)
        {
            // Customers are compared by Id, so two customers that both lack an Id count as the
            // same. Answering No here leaves the credit unchanged.
            if (value?.Id != SelectedCustomer?.Id)
            {
                if (_messageDialog.Show(Resources.Dictionary.m_customerCreditChangeRemovesInvoiceLinkedItems, MessageType.Warning,
                        MessageBoxButton.YesNo) == MessageBoxResult.No) return;
                RemoveInvoiceLinkedItems();
            }
        }

        // This is set only once, so it keeps the customer that was on the model before the first
        // change.
        if (Model.Customer != null && _savedCustomer == null) _savedCustomer = Model.Customer;

        // The rest of the block runs only when SetProperty reports a real change. PaymentTermsType
        // is raised in either case.
        if (SetProperty(() => SelectedCustomer, () => Model.Customer, Model, value, false, false))
        {
            RaisePropertyChanged(() => CustomerId);

            var settings = await _companySettingsProvider.Get();
            // Additional info is loaded only for customers with an Id and is stored on the
            // selected instance, so a later reselection reuses it.
            if (SelectedCustomer != null && SelectedCustomer.Id != null && SelectedCustomer.AdditionalInfo == null)
            {
                var customer = SelectedCustomer;
                customer.AdditionalInfo =
                    await _customerService.LoadAdditionalInfo(SelectedCustomer.Id.Value);
            }

            if (SelectedCustomer?.AdditionalInfo?.Warehouse != null)
                Warehouse = SelectedCustomer?.AdditionalInfo?.Warehouse;

            // A customer without an Id resets both addresses to empty ones before any mapping.
            if (SelectedCustomer?.Id == null)
            {
                OrderBillingAddress = new OrderAddressDto();
                OrderShippingAddress = new OrderAddressDto();
            }

            var customerBillingAddress = SelectedCustomer?.AdditionalInfo?.BillingAddress;
            if (customerBillingAddress != null)
                OrderBillingAddress =
                    _addressMapper.Map(customerBillingAddress, SelectedCustomer.Name, AddressType.Billing);

            var customerShippingAddress = SelectedCustomer?.AdditionalInfo?.DefaultShippingAddressModel;

            // Unlike the billing address, the shipping address is mapped even when the customer
            // has no default shipping address.
            OrderShippingAddress = _addressMapper.Map(customerShippingAddress, null, null, value?.Name,
                AddressType.ShippingAddress);

            TransactionPanel.Customer = SelectedCustomer;
            await TransactionPanel.RefreshData(false);

            var clearEditInfo = true;
            // With linked invoice items, the user chooses whether the rep and tax follow the new
            // customer. Answering No also skips the re-rate prompt below.
            if (HasLinkedInvoiceItems)
            {
                if (_messageDialog.Show("Do you want to change Rep and Pricing details?", MessageType.Warning,
                        MessageBoxButton.YesNo) == MessageBoxResult.No)
                    clearEditInfo = false;
            }

            if (clearEditInfo)
            {
                SalesRepresentative = SelectedCustomer?.AdditionalInfo?.SalesRepresentative;
                // When the customer has no tax item, the company default is used. Each non-empty
                // item then recomputes its tax code against the new tax item.
                if (CanChangeTax && settings.SupportTax)
                {
                    if (SelectedCustomer?.AdditionalInfo?.TaxItem != null)
                        TaxItem = SelectedCustomer.AdditionalInfo.TaxItem;
                    else
                        TaxItem = CompanySettings.DefaultTaxItem;
                    foreach (var item in OrderItems.Where(x => !x.IsEmptyItem).ToList())
                        item.SetTaxCode();
                }

                if (SelectedCustomer?.AdditionalInfo?.AltSalesReps?.Count > 0)
                    SelectedAltSalesReps = SelectedCustomer.AdditionalInfo.AltSalesReps.ToList();
            }

            // Uses the customer's flag when it is known and otherwise keeps the current value.
            SkipSync = SelectedCustomer?.AdditionalInfo?.DoNotSyncDocumentsToQb ?? SkipSync;

            await UpdateTermsAndConditions();

            var isCustomerPriceChanged = false;
            // Fields set above, such as addresses, tax and reps, are set again from the previous
            // customer if this prompt is cancelled.
            if (_savedCustomer != null && _savedCustomer != SelectedCustomer && clearEditInfo &&
                SelectedCustomer != null)
            {
                await Task.Delay(50);

                var result = await ShowChangeCustomerWithRateDialog(
                    _savedCustomer.Name, SelectedCustomer.Name);

                // A null result means the dialog was cancelled: the previous customer is selected
                // again, with its details, and re-validated.
                if (result == null)
                {
                    await SelectCustomer(_savedCustomer);
                    RaisePropertyChanged(() => SelectedCustomer);
                    Validate(() => SelectedCustomer);
                    return;
                }

                _savedCustomer = SelectedCustomer;
                if (result.Value) isCustomerPriceChanged = true;
            }
            else if (_savedCustomer == null && SelectedCustomer != null)
            {
                _savedCustomer = SelectedCustomer;
                isCustomerPriceChanged = true;
            }

            if (isCustomerPriceChanged)
                await UpdatePriceBasedOnCustomer();
        }

        RaisePropertyChanged(() => PaymentTermsType);
    }

    private async Task UpdatePriceBasedOnCustomer()
    {
        // Items flagged DontOverrideRateOnCustomerChange and empty rows keep their current rate.
        foreach (var item in OrderItems.Where(x => !x.IsEmptyItem && !x.DontOverrideRateOnCustomerChange).ToList())
        {
            if (item.SelectedItem == null)
                continue;

            await item.UpdatePriceLevelInfo(true);

            // When the selected unit differs from the item's base unit, ItemCost is converted
            // between the two units after the price level refresh.
            if (item.SelectedItem?.AdditionalInfo?.UnitOfMeasure?.Id !=
                item.SelectedUnitOfMeasure?.Id)
            {
                var selected = item;
                var newRate = await _unitOfMeasureManager.RecalculateItemRate(item.ItemCost,
                    item.SelectedItem?.AdditionalInfo?.UnitOfMeasure, item.SelectedUnitOfMeasure);
                selected.ItemCost = newRate.Rate;
            }
        }
    }
}
