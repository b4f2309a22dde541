using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Bill;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.TransactionPanel;
using System;
using System.Collections.Generic;

namespace OMS.ViewModels.Bill.Edit
{
    public partial class BillViewModel
    {
        /// <summary>
        /// The setter only stores the selection and either writes it to the model or hands it to a
        /// confirmation dialog. Which path it takes depends on
        /// _suppressAttentionNeededReasonAssign.
        /// </summary>
        public AttentionNeededReasonListItemDto SelectedAttentionNeededReason
        {
            get => _selectedAttentionNeededReason;
            set
            {
                // This is captured before SetProperty overwrites the field, so the dialog still
                // gets the previous selection.
                var old = _selectedAttentionNeededReason;

                // SetProperty returns false when the value is unchanged. Re-selecting the current
                // reason therefore neither opens the dialog nor touches the model.
                if (!SetProperty(() => SelectedAttentionNeededReason, ref _selectedAttentionNeededReason, value))
                    return;

                // When the flag is set, the model follows the new value directly. A null selection
                // clears the id, name and description together.
                if (_suppressAttentionNeededReasonAssign)
                {
                    Model.AttentionNeededReasonId = value?.Id;
                    Model.AttentionNeededReasonName = value?.Name;
                    Model.AttentionNeededReasonDescription = value?.Description;
                    // These properties read from Model rather than from the selection field, so
                    // they have to be raised explicitly after the model is written.
                    RaisePropertyChanged(() => AttentionNeededReasonId);
                    RaisePropertyChanged(() => AttentionNeededReasonName);
                    RaisePropertyChanged(() => AttentionNeededReasonDescription);
                    RaisePropertyChanged(() => HasAttentionNeededReason);
                }
                else
                {
                    // This is not awaited, so the setter returns before the dialog finishes. On
                    // this path the model is left unchanged here, and the field already holds the
                    // new value.
                    ConfirmAttentionNeededSelectionViaDialog(value, old).Forget();
                }
            }
        }

        [RequiredRule(RuleGroup = "Info Tab")]
        public DateTime? BillDate
        {
            get => Model.BillDate;
            set
            {
                // The due date and the discount-date properties are refreshed only on an actual
                // change, so setting the same date again recalculates nothing.
                if (SetProperty(() => BillDate, () => Model.BillDate, Model, value))
                {
                    UpdateDueDate();
                    RaisePropertyChanged(() => PaymentTermsDiscountDate);
                    RaisePropertyChanged(() => ShowPaymentTermsDiscountDateWarning);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the bill has been merged or not.
        /// </summary>
        public bool Merged => Model.Merged;

        /// <summary>
        /// Gets a value indicating whether the bill is a drop ship bill.
        /// </summary>
        public bool IsDropShip => Model.IsDropShip;

        /// <summary>
        /// Gets a value indicating whether this bill is recurring template or not.
        /// </summary>
        public bool RecurringTemplate => Model.RecurringTemplate;

        /// <summary>
        /// Required only while IsProforma enables the rule. The 20-character length rule applies to
        /// every bill type.
        /// </summary>
        [RequiredRule(Order = 1, IsEnableValidationProperty = nameof(IsProforma), RuleGroup = "Info Tab")]
        [OrderNumberLengthRule(20, Order = 1, RuleGroup = "Info Tab")]
        public override string Number
        {
            get => Model.Number;
            set
            {
                if (SetProperty(() => Number, () => Model.Number, Model, value))
                {
                    // A blank or whitespace number makes the title fall back to the bill type's
                    // enum name instead of showing an empty title.
                    var title = string.IsNullOrWhiteSpace(Number) ? BusinessObjectType.Bill.GetEnumName() : Number;

                    ChangeTitle(title);

                    // The uniqueness check runs unawaited, so Validate below runs before that
                    // check has finished.
                    CheckBillNumber(value).Forget();

                    Validate();
                }
            }
        }

        [StringLengthRule(20, RuleGroup = "Info Tab")]
        public string ReferenceNumber
        {
            get => Model.ReferenceNumber;
            set => SetProperty(() => ReferenceNumber, () => Model.ReferenceNumber, Model, value);
        }

        /// <summary>
        /// This holds the list of carrier codes to choose from on the view model. The chosen code
        /// itself is stored on the model through SCACNumber.
        /// </summary>
        public ObservableRangeCollection<OMS.Models.Shared.Dictionaries.DynamicDictionary.DynamicDictionaryItemDto> SCACNumbers
        {
            get => _scacNumbers;
            set => SetProperty(() => SCACNumbers, ref _scacNumbers, value);
        }

        /// <summary>
        /// Gets or sets the SCAC
        /// </summary>
        public OMS.Models.Shared.Dictionaries.DynamicDictionary.DynamicDictionaryItemDto SCACNumber
        {
            get => Model.SCACNumber;
            set => SetProperty(() => SCACNumber, () => Model.SCACNumber, Model, value);
        }

        /// <summary>
        /// The range rule compares against Model.BillDate. This setter never recalculates anything;
        /// the BillDate setter is what calls UpdateDueDate.
        /// </summary>
        [RequiredRule(Order = 0, RuleGroup = "Info Tab")]
        [OMS.Attributes.DateRangeRule(Order = 1, ErrorMessage = "Due Date must be equal or greater than Bill Date", StartDate = nameof(Model.BillDate), RuleGroup =
            "Info Tab")]
        public DateTime? DueDate
        {
            get => Model.DueDate;
            set => SetProperty(() => DueDate, () => Model.DueDate, Model, value);
        }

        /// <summary>
        /// Gets or sets the model sub total.
        /// </summary>
        public decimal SubTotal
        {
            get => Model.SubTotal;
            set => SetProperty(() => SubTotal, () => Model.SubTotal, Model, value);
        }

        /// <summary>
        /// Gets current exchange rate and calcaulted total amount in the currency
        /// </summary>
        public decimal? CurrencyTotal
        {
            get
            {
                // With a null ExchangeRate the lifted multiplication yields null. For example, a
                // Total of 100 and a rate of 1.25 give 125.
                var total = Model.Total;
                var currencyRate = Model?.ExchangeRate;

                return total * currencyRate;
            }
        }

        public OMS.Models.Shared.Dictionaries.Currency.CurrencyDto Currency
        {
            get => Model.Currency;
            set => SetProperty(() => Currency, () => Model.Currency, Model, value);
        }

        /// <summary>
        /// Gets or sets the expence total.
        /// </summary>
        public decimal ExpenceTotal
        {
            get => Model.ExpenceTotal;
            set => SetProperty(() => ExpenceTotal, () => Model.ExpenceTotal, Model, value);
        }

        /// <summary>
        /// Gets or sets the selected bill expense.
        /// </summary>
        public BillExpenseViewModel SelectedExpence
        {
            get => _selectedExpence;
            set => SetProperty(() => SelectedExpence, ref _selectedExpence, value);
        }

        /// <summary>
        /// Gets the model LinkedToQuoteRequests.
        /// </summary>
        public bool LinkedToQuoteRequests => Model.LinkedToQuoteRequests;

        public TransactionPanelViewModel TransactionPanel
        {
            get => _transactionPanel;
            set => SetProperty(() => TransactionPanel, ref _transactionPanel, value);
        }

        #region UserTasks

        public int OpenUserTasksCount
        {
            get => Model.OpenUserTasksCount;
            set => SetProperty(() => OpenUserTasksCount, () => Model.OpenUserTasksCount, Model, value);
        }

        /// <summary>
        /// This has no setter and raises no notification, so replacing the list on Model is not
        /// reported to bindings.
        /// </summary>
        public IList<OMS.Domain.Models.UserTask.UserTaskListItemModel> OpenUserTasks =>
            Model.OpenUserTasks;

        public bool IsOpenTasksWebPopupOpen
        {
            get => _isOpenTasksWebPopupOpen;
            set => SetProperty(() => IsOpenTasksWebPopupOpen, ref _isOpenTasksWebPopupOpen, value);
        }

        public int CompletedUserTasksCount
        {
            get => Model.CompletedUserTasksCount;
            set => SetProperty(() => CompletedUserTasksCount, () => Model.CompletedUserTasksCount, Model, value);
        }
        #endregion

        /// <summary>
        /// Gets or sets the user available warehouses.
        /// </summary>
        public ObservableRangeCollection<OMS.Models.Shared.Warehouse.WarehouseDto> Warehouses
        {
            get => _warehouses;
            set => SetProperty(() => Warehouses, ref _warehouses, value);
        }

        /// <summary>
        /// Gets or sets the warehouse.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsSelectedWarehouseDisabled), RuleGroup = "Info Tab")]
        public OMS.Models.Shared.Warehouse.WarehouseDto Warehouse
        {
            // Validation requires a warehouse unless IsSelectedWarehouseDisabled turns the rule
            // off.
            get => Model.Warehouse;
            set
            {
                if (SetProperty(() => Warehouse, () => Model.Warehouse, Model, value))
                {
                    // The warehouse address is copied over the current shipping address. It is
                    // assigned through the property so that the change is raised. A warehouse
                    // change therefore replaces any manually edited ship-to address.
                    OrderShippingAddress = _addressMapper.CopyFromWarehouse(value, BusinessObjectType.Bill, OrderShippingAddress);
                    // The inventory location refresh is not awaited, so the setter returns before
                    // the locations reload.
                    UpdateInventoryLocations().Forget();
                }
            }
        }

        /// <summary>
        /// Gets or sets the bill shipping to address.
        /// </summary>
        public OMS.Shared.Common.Models.Address.OrderAddressDto OrderShippingAddress
        {
            get => Model.OrderShippingAddress;
            set => SetProperty(() => OrderShippingAddress, () => Model.OrderShippingAddress, Model, value);
        }

        /// <summary>
        /// Gets or sets the bill billing to address.
        /// </summary>
        public OMS.Shared.Common.Models.Address.OrderAddressDto OrderBillingAddress
        {
            get => Model.OrderBillingAddress;
            set => SetProperty(() => OrderBillingAddress, () => Model.OrderBillingAddress, Model, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the ship to address is editable or not.
        /// </summary>
        public bool CanChangeShipTo
        {
            get => Model.CanChangeShipTo;
            set => SetProperty(() => CanChangeShipTo, () => Model.CanChangeShipTo, Model, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the warehouse is editable or not.
        /// </summary>
        public bool CanChangeWarehouse
        {
            get => Model.CanChangeWarehouse;
            set => SetProperty(() => CanChangeWarehouse, () => Model.CanChangeWarehouse, Model, value);
        }

        /// <summary>
        /// Read by the warehouse required rule: the rule is off while the warehouse cannot be changed.
        /// </summary>
        public bool IsSelectedWarehouseDisabled => !CanChangeWarehouse;

        /// <summary>
        /// Gets or sets the brands.
        /// </summary>
        public List<OMS.Models.Shared.Dictionaries.Brand.BrandDto> Brands
        {
            get => _brands;
            set => SetProperty(() => Brands, ref _brands, value);
        }

        /// <summary>
        /// Gets or sets the categories.
        /// </summary>
        public List<OMS.Models.Shared.Base.NameDescriptionDto> Categories
        {
            get => _categories;
            set => SetProperty(() => Categories, ref _categories, value);
        }
    }
}
