/*
 * Exposes a vendor credit's data to its editing view as bindable properties. Most properties read
 * and write the underlying Model through SetProperty. Expenses, the selected expense, custom
 * dictionaries and fields, and the IsView, IsNew and CanApprove flags live in backing fields
 * instead. A few setters cascade only when SetProperty reports a change: vendor, number, total and
 * shipping zone each update dependent state. Several read-only properties derive their value from
 * Model on each read.
 */
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.VendorCredit;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Mappers;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.JournalEntry;
using OMS.ViewModels.TransactionPanel;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models.Address;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.Shared.Common.Enums.Credits;
using OMS.ViewModels.Core.CustomDictionary;
using System.Collections.ObjectModel;

namespace OMS.ViewModels.VendorCredit.Edit;

public partial class VendorCreditViewModel : BaseOrderWithCustomDataViewModel<VendorCreditModel, VendorCreditItemModel, VendorCreditItemViewModel>, IHandleEscOrder, ISyncEntityViewModel, IAskAndQuickSaveViewModel<VendorCreditModel>
{
    #region Properties

    #region Drodpown dictionaries

    public ObservableRangeCollection<VendorCreditExpenseViewModel> Expences
    {
        get => _expences;
        // Stored in a backing field rather than on Model, so replacing the collection does not
        // touch the credit's own data.
        set => SetProperty(() => Expences, ref _expences, value);
    }

    public WarehouseDto Warehouse
    {
        get => Model.Warehouse;
        set => SetProperty(() => Warehouse, Model, value);
    }

    public OrderAddressDto OrderShippingAddress
    {
        get => Model.OrderShippingAddress;
        set => SetProperty(() => OrderShippingAddress, Model, value);
    }

    public OrderAddressDto OrderBillingAddress
    {
        get => Model.OrderBillingAddress;
        set => SetProperty(() => OrderBillingAddress, Model, value);
    }

    public List<OMS.Models.Shared.Dictionaries.Label.LabelDto> SelectedLabels
    {
        get => Model.Labels;
        // Passes Model.Labels explicitly, since the bound name SelectedLabels differs from the
        // model member it writes to.
        set => SetProperty(() => SelectedLabels, () => Model.Labels, Model, value);
    }





    /// <summary>
    /// Selected vendor
    /// </summary>
    [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsView))]
    public VendorListDto SelectedVendor
    {
        get => Model.Vendor;
        set
        {
            // The dependent updates below run only when SetProperty returns true, so re-selecting
            // the same vendor triggers none of them.
            if (SetProperty(() => SelectedVendor, () => Model.Vendor, Model, value))
            {
                // PaymentTerms has no setter and is computed from SelectedVendor, so its change
                // must be raised by hand here.
                RaisePropertyChanged(() => PaymentTerms);
                // A cleared vendor passes a null Id to the transaction panel.
                TransactionPanel.VendorId = SelectedVendor?.Id;
                // Forget starts the refresh without awaiting it, so the setter returns before the
                // panel has reloaded.
                TransactionPanel.RefreshData().Forget();
                // Replaces the billing address with one copied from the new vendor on every vendor
                // change, overwriting any address already entered.
                OrderBillingAddress = _addressMapper.CopyFromVendor(SelectedVendor, BusinessObjectType.VendorCredit);
                UpdateTermsAndConditions();
            }
        }
    }

    public string PaymentTerms
    {
        get => SelectedVendor?.PaymentTerm?.Name;
    }


    /// <summary>
    /// Gets linked landed cost orders Document Ids
    /// </summary>
    public IList<LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments => Model.LandedOrderLinkedToDocuments;

    /// <summary>
    /// Read-only pass-through with no change notification of its own.
    /// </summary>
    public bool AppliedAsLandedCost => Model.AppliedAsLandedCost;

    /// <summary>
    /// Plain auto-property with no change notification; it starts false.
    /// </summary>
    public bool HasUnlinkedLandedCost { get; set; } = false;


    #endregion

    #region Custom data

    public ObservableCollection<ICustomDictionaryOrderSelectorViewModel> CustomDictionaries { get => _customDictionaries; set => SetProperty(() => CustomDictionaries, ref _customDictionaries, value); }

    public ObservableCollection<ICustomFieldOrderSelectorViewModel> CustomFields { get => _customFields; set => SetProperty(() => CustomFields, ref _customFields, value); }

    #endregion

    #region Expence Selection logic

    public VendorCreditExpenseViewModel SelectedExpence
    {
        get => _selectedExpence;
        // Only the reference is stored; nothing here checks that the value belongs to Expences.
        set => SetProperty(() => SelectedExpence, ref _selectedExpence, value);
    }

    #endregion

    /// <summary>
    /// Credit memo number
    /// </summary>
    [StringLengthRule(255, Order = 0)]
    public string Number
    {
        get => Model.Number;
        set
        {
            if (SetProperty(() => Number, Model, value))
            {
                // An empty or whitespace number falls back to the VendorCredit enum name as the
                // caption; a number such as "VC-100" becomes the caption itself.
                string caption = string.IsNullOrWhiteSpace(Number) ? BusinessObjectType.VendorCredit.GetEnumName() : Number;

                // Runs only after a real change, so an unchanged number leaves the title as it
                // was.
                ChangeTitle(caption);
            }
        }
    }

    /// <summary>
    /// Reference number
    /// </summary>
    [StringLengthRule(20)]
    public string ReferenceNumber
    {
        get => Model.ReferenceNumber;
        set => SetProperty(() => ReferenceNumber, Model, value);
    }

    /// <summary>
    /// Return date
    /// </summary>
    [RequiredRule]
    public DateTime? ReturnDate
    {
        get => Model.ReturnDate;
        set => SetProperty(() => ReturnDate, Model, value);
    }

    /// <summary>
    /// Terms and Conditions
    /// </summary>
    [StringLengthRule(5000, Order = 1)]
    public string TermsAndConditions
    {
        get => Model.TermsAndConditions;
        set => SetProperty(() => TermsAndConditions, Model, value);
    }

    /// <summary>
    /// Notes
    /// </summary>
    public ObservableCollection<OrderNoteModel> Notes
    {
        get => Model.Notes;
        set => SetProperty(() => Notes, Model, value);
    }



    /// <summary>
    /// Total
    /// </summary>
    public decimal Total
    {
        get => Model.Total;
        set
        {
            if (SetProperty(() => Total, Model, value))
            {
                // CurrencyTotal is computed from Model.Total, so bindings to it are refreshed
                // whenever Total changes.
                RaisePropertyChanged(() => CurrencyTotal);
            }
        }
    }

    /// <summary>
    /// True only for totals below zero; a zero total gives false.
    /// </summary>
    public bool IsNegativeTotal => Model.Total < 0;

    /// <summary>
    /// Total amount in a currency other than the default
    /// </summary>
    public decimal? CurrencyTotal
    {
        get
        {
            decimal total = Model.Total;
            // Converts the total with the model's exchange rate; for example a total of 100 with a
            // rate of 1.25 yields 125.
            return Model?.ExchangeRate * total;
        }
    }


    /// <summary>
    /// Currency on which the vendor credit is made
    /// </summary>
    public CurrencyDto Currency
    {
        get => Model.Currency;
        set => SetProperty(() => Currency, Model, value);
    }

    /// <summary>
    /// Status of the vendor credit
    /// </summary>
    public VendorCreditStatus Status
    {
        get => Model.Status;
        set => SetProperty(() => Status, Model, value);
    }

    /// <summary>
    /// Substatus of the vendor credit
    /// </summary>
    public VendorCreditSubStatus SubStatus
    {
        get => Model.SubStatus;
        set => SetProperty(() => SubStatus, Model, value);
    }

    /// <summary>
    /// Hide some fields for read
    /// </summary>
    public bool IsView
    {
        // Besides hiding fields, IsView turns off the required-vendor validation, because that
        // rule names this property as its disabling flag.
        get => _isView;
        set => SetProperty(() => IsView, ref _isView, value);
    }

    /// <summary>
    /// Model state
    /// </summary>
    public bool IsNew
    {
        get => _isNew;
        set => SetProperty(() => IsNew, ref _isNew, value);
    }

    /// <summary>
    /// Flag for can approve button
    /// </summary>
    public bool CanApprove
    {
        get => _canApprove;
        set => SetProperty(() => CanApprove, ref _canApprove, value);
    }




    /// <summary>
    /// shipping zone
    /// </summary>
    public NameDto ShippingZone
    {
        get => Model.ShippingZone;
        set
        {
            if (SetProperty(() => ShippingZone, Model, value))
            {
                // Marks the zone as manually chosen when a non-null zone is assigned, and clears
                // the mark when the zone is set to null; both happen only on an actual change.
                Model.ShippingZoneManuallySet = value != null;
            }
        }
    }

    /// <summary>
    /// Requested pickup date
    /// </summary>
    public DateTime? RequestedPickupDate
    {
        get => Model.RequestedPickupDate;
        set => SetProperty(() => RequestedPickupDate, Model, value);
    }


    #endregion

    public bool CanChangeShipTo
    {
        get => Model.CanChangeShipTo;
        // Also feeds IsSelectedWarehouseDisabled, which reads this flag.
        set => SetProperty(() => CanChangeShipTo, Model, value);
    }

    /// <summary>
    /// Skip for VIM sync
    /// </summary>
    public bool SkipSync
    {
        get => Model.SkipSync;
        set => SetProperty(() => SkipSync, Model, value);
    }

    /// <summary>
    /// Read-only pass-through of the model flag with no change notification.
    /// </summary>
    public bool NotTrackableInventoryOrder => Model.NotTrackableInventoryOrder;

    /// <summary>
    /// True only for an unsaved credit that cannot change its ship-to: with Id null and
    /// CanChangeShipTo false the result is true, and once the credit has an Id it is false whatever
    /// the flag says.
    /// </summary>
    public bool IsSelectedWarehouseDisabled => !Model.Id.HasValue && !CanChangeShipTo;

}
