/*
 * Exposes the bindable state of the customer credit edit screen: fields held on the view model
 * itself plus properties that read and write straight through to the underlying credit model.
 * Setters that go through SetProperty raise change notification, and several act only when
 * SetProperty returns true: the search query refreshes the item view, a new item view renumbers
 * rows and updates units, a new shipping address looks up a zone, and a new tax item resets the
 * tax rate and totals. Validation attributes tie properties to the "Info Tab" and "Items Tab" rule
 * groups, whose results feed the two tab error flags.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Models.Address;
using OMS.Utils;
using OMS.ViewModels.Commission.DetailedPanels;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice;
using OMS.ViewModels.CustomerCredit.Edit.Panels;
using OMS.ViewModels.CustomerCredit.Edit.Panels.CreateVendorCreditPanel;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.SaleOrder.Edit.CustomerLastSold;
using Microsoft.VisualStudio.Threading;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Orders.Currency;

namespace OMS.ViewModels.CustomerCredit.Edit
{
    public partial class CustomerCreditViewModel
    {
        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }

        #region IsSettingValidation

        /// <summary>
        /// Set when validation in the "Info Tab" rule group fails, so the view can mark that tab.
        /// </summary>
        public bool InfoTabHasErrors
        {
            get => _infoTabHasErrors;
            set => this.SetProperty(() => InfoTabHasErrors, ref _infoTabHasErrors, value);
        }

        /// <summary>
        /// Same as InfoTabHasErrors but for the "Items Tab" group, which includes the TaxItem rule.
        /// </summary>
        public bool ItemsTabHasErrors
        {
            get => _itemsTabHasErrors;
            set => this.SetProperty(() => ItemsTabHasErrors, ref _itemsTabHasErrors, value);
        }

        #endregion

        /// <summary>
        /// Read-only access to the injected form builder settings manager, exposed so bindings and
        /// panels can reach it.
        /// </summary>
        public IFormBuilderSettingsManager IFormBuilderSettingsManager => _formBuilderSettingsManager;

        public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; } // using in Customer Credit Edit

        public EntitySyncStatus SyncStatus
        {
            get => _syncStatus;
            set => this.SetProperty(() => SyncStatus, ref _syncStatus, value);
        }

        public DateTime? LastSyncDate
        {
            get => _lastSyncDate;
            set => this.SetProperty(() => LastSyncDate, ref _lastSyncDate, value);
        }
        
        /// <summary>
        /// Each change that SetProperty accepts starts an asynchronous refresh of the item list
        /// without awaiting it, so the setter returns before filtering finishes.
        /// </summary>
        public string SearchQuery
        {
            get => _searchQuery;
            set
            {
                if (this.SetProperty(() => SearchQuery, ref _searchQuery, value))
                {
                    RefreshView().Forget();
                }
            }
        }
        
        public ICollectionView OrderItemsView
        {
            get => _orderItemsView;
            set
            {
                // Row numbers and units of measure are recomputed only when a different view is
                // assigned; reassigning the same view does nothing.
                if (this.SetProperty(() => OrderItemsView, ref _orderItemsView, value))
                {
                    UpdateRowNumbers();
                    UpdateUom();
                }
            }
        }

        public bool SelectedAll
        {
            get => _selectedAll;
            set => this.SetProperty(() => SelectedAll, ref _selectedAll, value);
        }
        
        public bool HasLinkedInvoiceItems
        {
            get => _hasLinkedInvoiceItems;
            set => this.SetProperty(() => HasLinkedInvoiceItems, ref _hasLinkedInvoiceItems, value);
        }

        public bool IsCashRefund
        {
            get => _isCashRefund;
            set => this.SetProperty(() => IsCashRefund, ref _isCashRefund, value);
        }

        public bool IsCreditRefund
        {
            get => _isCreditRefund;
            set => this.SetProperty(() => IsCreditRefund, ref _isCreditRefund, value);
        }
        
        public string MaskedCardNumbers
        {
            get => _maskedCardNumbers;
            set => this.SetProperty(() => MaskedCardNumbers, ref _maskedCardNumbers, value);
        }
        
        public bool NoRefund
        {
            get => _noRefund;
            set => this.SetProperty(() => NoRefund, ref _noRefund, value);
        }

        /// <summary>
        /// The order number is checked by a length rule with limit 11 in the "Info Tab" group, and
        /// both accessors go to Model.Number rather than a local field.
        /// </summary>
        [OrderNumberLengthRule(11, RuleGroup = "Info Tab")]
        public override string Number
        {
            get => base.Model.Number;
            set => this.SetProperty(() => Number, () => Model.Number, base.Model, value);
        }

        #region Other related ViewModels

        /// <summary>
        /// The panel view models below have private setters, so only this class can replace them.
        /// </summary>
        public InvoiceItemHistoryDetailedPanelViewModel InvoiceItemHistoryDetailedPanelViewModel { get; private set; }
        
        public CustomerLastSoldDetailedPanelViewModel CustomerLastSoldDetailedPanelViewModel { get; private set; }
        
        public AddFromInvoiceDetailedPanelViewModel AddFromInvoiceDetailedPanelViewModel { get; private set; }
        
        public CompanySettingsDto CompanySettings { get; set; }
        
        public CustomerCreditApplyViewModel CreditApplyViewModel { get; private set; }

        public OrderCurrencyViewModel<CustomerCreditModel> OrderCurrencyViewModel { get; private set; }
        
        public CreateVendorCreditPanelViewModel CreateVendorCreditPanelViewModel { get; private set; }

        public ItemVendorPriceHistoryDetailedViewModel PriceHistoryDetailedPanelViewModel { get; set; }
        
        public SaleOrderCommissionsDetailedPanelViewModel SaleOrderCommissionsDetailedPanel { get; private set; }
        #endregion

        #region Init properties
        public bool IsNew
        {
            get => _isNew;
            set => this.SetProperty(() => IsNew, ref _isNew, value);
        }

        public bool ShowTax
        {
            get => _showTax;
            set => this.SetProperty(() => ShowTax, ref _showTax, value);
        }
        
        public CustomerShortDto InitCustomerModel { get; set; }
        #endregion

        #region View Properties

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set => this.SetProperty(() => Customers, ref _customers, value);
        }

        public ObservableRangeCollection<TaxItemDto> TaxItems
        {
            get => _taxItems;
            set => this.SetProperty(() => TaxItems, ref _taxItems, value);
        }

        #endregion

        #region Model Properties
        /// <summary>
        /// A customer is required before the "Info Tab" group is valid.
        /// </summary>
        [RequiredRule(Order = 0, RuleGroup = "Info Tab")]
        public CustomerShortDto SelectedCustomer
        {
            get => base.Model.Customer;
            // Assignment does not store the value here; it starts SetCustomer without awaiting it,
            // so reading the getter right afterwards returns whatever Model.Customer holds at that
            // moment.
            set => SetCustomer(value).Forget();
        }

        /// <summary>
        /// Derived from the selected customer and null when no customer is set; it has no setter
        /// and raises no notification of its own.
        /// </summary>
        public long? CustomerId => SelectedCustomer?.Id;

        public OrderAddressDto OrderBillingAddress
        {
            get => base.Model.OrderBillingAddress;
            set => this.SetProperty(() => OrderBillingAddress, () => Model.OrderBillingAddress, base.Model, value);
        }
        
        public bool HideCustomerNameOnShipToAddress { get; set; }
        
        public AddressValidationSettingsRuleDto AddressValidationSettingsRule { get; set; }

        /// <summary>
        /// Besides storing the address, validation runs ValidateShippingAddress as part of the
        /// "Info Tab" group.
        /// </summary>
        [ActionRule(Order = 0, Action = nameof(ValidateShippingAddress), RuleGroup = "Info Tab")]
        public OrderAddressDto OrderShippingAddress
        {
            get => base.Model.OrderShippingAddress;
            set
            {
                if (this.SetProperty(() => OrderShippingAddress, () => Model.OrderShippingAddress, base.Model, value))
                {
                    // A zone lookup starts only when the address actually changed, and it runs in
                    // the background without blocking the setter.
                    TrySetZoneFromShippingAddress().Forget();
                }
            }
        }
        
        /// <summary>
        /// Read straight from the model, so it reflects whatever the loaded credit allows and
        /// cannot be changed here.
        /// </summary>
        public bool CanDelete => base.Model.CanDelete;
        
        public bool AutomaticEmailConfirmation
        {
            get => base.Model.AutomaticEmailConfirmation;
            set => this.SetProperty(() => AutomaticEmailConfirmation, () => Model.AutomaticEmailConfirmation, base.Model, value);
        }

        #region BaseOrder Properties

        /// <summary>
        /// The return date is required for the "Info Tab" group to be valid.
        /// </summary>
        [RequiredRule(RuleGroup = "Info Tab")]
        public DateTime? ReturnDate
        {
            get => base.Model.ReturnDate;
            set => this.SetProperty(() => ReturnDate, () => Model.ReturnDate, base.Model, value);
        }

        /// <summary>
        /// Terms are limited to 5000 characters.
        /// </summary>
        [StringLengthRule(5000, null, Order = 1, RuleGroup = "Info Tab")]
        public string TermsAndConditions
        {
            get => base.Model.TermsAndConditions;
            set => this.SetProperty(() => TermsAndConditions, () => Model.TermsAndConditions, base.Model, value);
        }

        public ObservableCollection<OrderNoteModel> Notes
        {
            get => base.Model.Notes;
            set => this.SetProperty(() => this.Notes, () => Model.Notes, base.Model, value);
        }

        public decimal SubTotal
        {
            get => base.Model.SubTotal;
            set => this.SetProperty(() => SubTotal, () => Model.SubTotal, base.Model, value);
        }
        
        /// <summary>
        /// Multiplies the model total by its exchange rate; for example a total of 100 and a rate
        /// of 1.25 gives 125. The result is nullable and is null when the exchange rate is null.
        /// </summary>
        public decimal? CurrencyTotal => Model.Total * Model?.ExchangeRate;
        public CurrencyDto Currency
        {
            get => base.Model.Currency;
            set => this.SetProperty(() => Currency, () => Model.Currency, base.Model, value);
        }

        public decimal OriginalTotal
        {
            get => base.Model.OriginalTotal;
            set => this.SetProperty(() => OriginalTotal, () => Model.OriginalTotal, base.Model, value);
        }

        public decimal TaxAmount
        {
            get => base.Model.TaxAmount;
            set => this.SetProperty(() => TaxAmount, () => Model.TaxAmount, base.Model, value);
        }

        /// <summary>
        /// The required rule is active only while SupportTax is true, so credits without tax
        /// support pass with no tax item.
        /// </summary>
        [RequiredRule(Order = 0, IsEnableValidationProperty  = nameof(SupportTax), RuleGroup = "Items Tab")]
        public TaxItemDto TaxItem
        {
            get => base.Model.TaxItem;
            set
            {
                if (this.SetProperty(() => TaxItem, () => Model.TaxItem, base.Model, value))
                {
                    // A null tax item gives a rate of zero before totals are recalculated, so
                    // totals never use a stale rate.
                    TaxRate = TaxItem?.TaxRate ?? decimal.Zero;
                    UpdateTotal();

                    TaxRate = TaxItem?.TaxRate ?? decimal.Zero;
                    // Choosing an item marked as a non-tax option starts SetNonTax in the
                    // background after the totals update.
                    if (TaxItem is { IsNonTaxOption: true })
                        SetNonTax().Forget();
                }
            }
        }

        /// <summary>
        /// The credit type is stored on the model and written through SetProperty like the other
        /// model properties.
        /// </summary>
        public CustomerCreditType Type
        {
            get => base.Model.Type;
            set => this.SetProperty(() => Type, () => Model.Type, base.Model, value);
        }

        #endregion

        #endregion
    }
}
