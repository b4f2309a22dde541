/*
 * Exposes the invoice being edited to the edit screen as bindable properties. Most properties read
 * from Model and write through SetProperty(() => X, Model, value), which stores the value on the
 * model and raises change notification. Lookup lists, selection flags, weight and pallet totals
 * and similar screen state live in private backing fields instead. A few setters run follow-up
 * work only when SetProperty reports a change, such as revalidating the info panel, recomputing
 * the due date, renumbering rows or notifying the currency total. The read-only flags pass the
 * model's permission and status values straight to the view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Note;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Invoice.Edit.ActionsManager;

namespace OMS.ViewModels.Invoice.Edit
{
    public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>, ICustomerPaymentBasedViewModel, IPaymentBasedViewModel, IDiscountableOrderModel, IDiscountableOrder, IDiscountable, ISyncEntityViewModel, IIdModel, IInvoiceDetailedPanelParent, IHandleEscOrder, IAskAndQuickSaveViewModel<InvoiceModel>, ICalculateOrderTotal
    {

        public bool SkipSync
        {
            get { return Model.SkipSync; }
            set { SetProperty(() => SkipSync, Model, value); }
        }

        public bool ShowOrderTotalOnWebAndPdf
        {
            get { return Model.ShowOrderTotalOnWebAndPdf; }
            set { SetProperty(() => ShowOrderTotalOnWebAndPdf, Model, value); }
        }

        public bool ShowItemAmountOnWebAndPdf
        {
            get { return Model.ShowItemAmountOnWebAndPdf; }
            set { SetProperty(() => ShowItemAmountOnWebAndPdf, Model, value); }
        }

        public bool HideItemNameOnPdf
        {
            get { return Model.HideItemNameOnPdf; }
            set { SetProperty(() => HideItemNameOnPdf, Model, value); }
        }

        public ObservableRangeCollection<Models.Shared.Customer.CustomerShortDto> Customers
        {
            get => _customers;
            set => SetProperty(ref _customers, value);
        }

        /// <summary>
        /// Editing needs both the model's own permission and the absence of a contract lock the
        /// user lacks edit rights for, so either one alone disables modification.
        /// </summary>
        public bool CanModify => Model.CanModify && !IsContractLockedWithoutEditRight;

        /// <summary>
        /// This is the plain inverse of Model.CanModify and ignores the contract lock, so it can be
        /// false while CanModify is also false.
        /// </summary>
        public bool IsBlockedByShipOrders => !Model.CanModify;

        public bool CanApprove => Model.CanApprove;

        public bool CanChangeWarehouse => Model.CanChangeWarehouse;

        public bool CanCreateAdvanceBillingSaleOrder => Model.CanCreateAdvanceBillingSaleOrder;
        public Models.Shared.PaymentTerm.PaymentTermDto PaymentTerm
        {
            get => Model.PaymentTerm;
            set
            {
                // The follow-up steps run only when SetProperty reports a change, so choosing the
                // same term again neither revalidates nor recomputes the due date.
                if (SetProperty(() => PaymentTerm, Model, value))
                {
                    ValidateInfoPanel();
                    // The due date depends on the payment term, so it is recomputed after every
                    // change of term.
                    UpdateDueDate();
                }
            }
        }

        public bool CanWriteOffPayment
        {
            get => _canWriteOffPayment;
            set => SetProperty(ref _canWriteOffPayment, value);
        }

        public bool IsView
        {
            get => _isView;
            set => SetProperty(ref _isView, value);
        }

        public ICollectionView OrderItemsView
        {
            get => _orderItemsView;
            set
            {
                // Row numbers are tied to the current view, so replacing the view renumbers the
                // rows. Assigning the same view again does not.
                if (SetProperty(ref _orderItemsView, value))
                    UpdateRowNumbers();
            }
        }

        /// <summary>
        /// This checks Model for null and returns false before reading Type, unlike most properties
        /// here, which read Model directly.
        /// </summary>
        public bool IsInReview => Model == null ? false : Model.Type == OMS.Shared.Common.Enums.Invoice.InvoiceType.InReview;

        public InvoiceSubStatus SubStatus => Model.SubStatus;

        public Shared.Common.Enums.NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;

        public InvoiceType Type
        {
            get { return Model.Type; }
            set { SetProperty(() => Type, Model, value); }
        }

        public bool CanDelete => Model.CanDelete;

        public bool IsDropShip => Model.IsDropShip;
        public bool LandedCostWasAdded => Model.LandedCostWasAdded;

        public IList<Models.Shared.LandedCost.LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments => Model.LandedOrderLinkedToDocuments;

        public bool ShowPaymentsPanel
        {
            get => _showPaymentsPanel;
            set => SetProperty(ref _showPaymentsPanel, value);
        }

        public bool SelectedAll
        {
            get => _selectedAll;
            set => SetProperty(ref _selectedAll, value);
        }

        public bool SelectedAllExpenses
        {
            get => _selectedAllExpenses;
            set => SetProperty(ref _selectedAllExpenses, value);
        }

        public decimal TaxAmount
        {
            get { return Model.TaxAmount; }
            set { SetProperty(() => TaxAmount, Model, value); }
        }

        public override decimal Total
        {
            get { return Model.Total; }
            set
            {
                // CurrencyTotal is computed from Total and has no setter of its own, so its change
                // is raised by hand whenever Total actually changes.
                if (SetProperty(() => Total, Model, value))
                    RaisePropertyChanged(() => CurrencyTotal);
            }
        }

        public decimal TotalWeight
        {
            get => _totalWeight;
            set => SetProperty(ref _totalWeight, value);
        }

        public decimal? TotalPallets
        {
            get => _totalPallets;
            set => SetProperty(ref _totalPallets, value);
        }

        public bool UsePallets
        {
            get => _usePallets;
            set => SetProperty(ref _usePallets, value);
        }

        public ObservableRangeCollection<Models.Shared.Dictionaries.SaleRep.SalesRepresentativeDto> SalesRepresentatives
        {
            get => _salesRepresentatives;
            set => SetProperty(ref _salesRepresentatives, value);
        }

        public Models.Shared.Dictionaries.SaleRep.SalesRepresentativeDto SalesRepresentative
        {
            get => Model.SalesRepresentative;
            set
            {
                // Changing the main representative revalidates the info panel and the
                // alternate-representative selection, because the validation of that selection can
                // depend on which main representative is chosen.
                if (SetProperty(() => SalesRepresentative, Model, value))
                {
                    ValidateInfoPanel();
                    Validate(() => SelectedAltSalesReps);
                }
            }
        }

        public ObservableRangeCollection<Models.Shared.PaymentTerm.PaymentTermDto> PaymentTerms
        {
            get => _paymentTerms;
            set => SetProperty(ref _paymentTerms, value);
        }

        public Models.Shared.Dictionaries.Currency.CurrencyDto Currency
        {
            get => Model.Currency;
            set { SetProperty(() => Currency, Model, value); }
        }
        public decimal SubTotal
        {
            get => Model.SubTotal;
            set { SetProperty(() => SubTotal, Model, value); }
        }

        /// <summary>
        /// Limits the text to 5000 characters. The rule belongs to the "Info Tab" rule group, and
        /// Order = 1 sets its position within that group.
        /// </summary>
        [StringLengthRule(5000, Order = 1, RuleGroup = "Info Tab")]
        public string TermsAndConditions
        {
            get => Model.TermsAndConditions;
            set { SetProperty(() => TermsAndConditions, Model, value); }
        }

        /// <summary>
        /// Returns the model's own collection, so notes added to or removed from it change the
        /// model directly, without going through the setter.
        /// </summary>
        public ObservableCollection<OrderNoteModel> Notes
        {
            get => Model.Notes;
            set => SetProperty(() => Notes, Model, value);
        }

        /// <summary>
        /// Uses lifted decimal multiplication: a Total of 100 with an ExchangeRate of 1.25 gives
        /// 125, and a null rate gives null. Because this property is only raised from the Total
        /// setter, a change of rate alone sends no notification for it.
        /// </summary>
        public decimal? CurrencyTotal => Total * Model?.ExchangeRate;
    }
}
