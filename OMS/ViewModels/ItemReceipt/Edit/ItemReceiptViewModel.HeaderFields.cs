/*
 * Exposes the header fields of an item receipt edit view model, mostly as properties that read and
 * write straight through to Model. Editable fields go through SetProperty and set IsChanged only
 * when the value really changed, which marks the receipt as modified. SubTotal, Type and Status
 * update Model without marking it changed. A few flags live in backing fields on the view model
 * instead, and IsWorkOrder cascades into the transaction panel and vendor validation. The totals
 * are computed on each read from Items.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using OMS.Domain;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.TransactionPanel;

namespace OMS.ViewModels.ItemReceipt.Edit;

public partial class ItemReceiptViewModel : BaseOrderWithCustomDataViewModel<Domain.Models.ItemReceipt.ItemReceiptModel, Domain.Models.ItemReceipt.ItemReceiptItemModel, ItemReceiptItemViewModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<Domain.Models.ItemReceipt.ItemReceiptModel>, IContainsMarkerDetailedPanel
{



    [OrderNumberLengthRule(20)]
    public override string Number
    {
        get => Model.Number;
        set
        {
            if (SetProperty(() => Number, () => Model.Number, Model, value))
            {
                IsChanged = true;

                // The Number getter already returns the new model value here. A blank or
                // whitespace number falls back to the ItemReceipt type's display name, so the
                // title is never empty: "" gives the type name, "R-7" gives "R-7".
                var title = string.IsNullOrWhiteSpace(Number) ? BusinessObjectType.ItemReceipt.GetEnumName() : Number;
                
                ChangeTitle(title);
            }
        }
    }

    [StringLengthRule(20)]
    public string ReferenceNumber
    {
        get => Model.ReferenceNumber;
        set
        {
            if (SetProperty(() => ReferenceNumber, () => Model.ReferenceNumber, Model, value))
            {
                IsChanged = true;
            }
        }
    }

    public string TruckingInfo
    {
        get => Model.TruckingInfo;
        set
        {
            if (SetProperty(() => TruckingInfo, () => Model.TruckingInfo, Model, value))
            {
                IsChanged = true;
            }
        }
    }

    public string UniqueId => Model.UniqueId;
    public string UniqueIdInt => Model.UniqueIdInt;

    [RequiredRule(Order = 0)]
    public DateTime? ReceiptReturnDate
    {
        get => Model.ReceiptReturnDate;
        set
        {
            if (SetProperty(() => ReceiptReturnDate, () => Model.ReceiptReturnDate, Model, value))
            {
                IsChanged = true;
            }
        }
    }





    public Shared.Common.Models.OrderDateModel DeliveryDate
    {
        get => Model.DeliveryDate;
        set
        {
            if (SetProperty(() => DeliveryDate, () => Model.DeliveryDate, Model, value))
            {
                IsChanged = true;
            }
        }
    }


    [StringLengthRule(5000, Order = 1)]
    public string TermsAndConditions
    {
        get => Model.TermsAndConditions;
        set
        {
            if (SetProperty(() => TermsAndConditions, () => Model.TermsAndConditions, Model, value))
            {
                IsChanged = true;
            }
        }
    }

    public ObservableCollection<Domain.Models.Note.OrderNoteModel> Notes
    {
        get => Model.Notes;
        set
        {
            if (SetProperty(() => Notes, () => Model.Notes, Model, value))
            {
                IsChanged = true;
            }
        }
    }

    public decimal SubTotal
    {
        get => Model.SubTotal;
        // Unlike the editable fields, assigning SubTotal never sets IsChanged, so recalculating it
        // does not mark the receipt as modified.
        set => SetProperty(() => SubTotal, () => Model.SubTotal, Model, value);
    }

    public ItemReceiptType Type
    {
        get => Model.Type;
        set
        {
            // Setting Type does not flag IsChanged.
            SetProperty(() => Type, () => Model.Type, Model, value);
        }
    }

    public ItemReceiptStatus Status
    {
        get => Model.Status;
        set
        {
            // Setting Status does not flag IsChanged either.
            SetProperty(() => Status, () => Model.Status, Model, value);
        }
    }





    public bool IsUpdateAllowed
    {
        get
        {
            // Model is read once into a local, so the null check and the FromTransfer test use the
            // same instance.
            var model = Model;

            // All three conditions must hold: a model exists, it came from a transfer, and Status
            // is Pending. A null model yields false rather than throwing.
            return model != null && model.FromTransfer && Status == ItemReceiptStatus.Pending;
        }
    }


    public bool IsWorkOrder
    {
        get => _isWorkOrder;
        set
        {
            if (SetProperty(() => IsWorkOrder, ref _isWorkOrder, value))
            {
                // The panel is null-checked. Work orders hide the vendor info.
                if (TransactionPanel != null)
                    TransactionPanel.HideVendorInfo = IsWorkOrder;

                // This goes through the DisableVendorValidation setter, so a change here also
                // revalidates SelectedVendor.
                DisableVendorValidation = IsWorkOrder;
            }
        }
    }

    public bool DisableVendorValidation
    {
        get => _disableVendorValidation;
        set
        {
            // Revalidating only on an actual change makes the vendor error appear or clear as soon
            // as the flag flips.
            if (SetProperty(() => DisableVendorValidation, ref _disableVendorValidation, value))
                Validate(() => SelectedVendor);
        }
    }

    public bool СanDeleteItems
    {
        get => _canDeleteItems;
        set
        {
            SetProperty(() => СanDeleteItems, ref _canDeleteItems, value);
        }
    }


    public bool СanChangeVendor
    {
        get => _canChangeVendor;
        set
        {
            SetProperty(() => СanChangeVendor, ref _canChangeVendor, value);
        }
    }


    public decimal? OriginalQtyTotal
    {
        get
        {
            var items = Items;

            // Returns null when Items is null. Lines without a selected item, or whose item is
            // hidden on receipts, are skipped, and a missing OriginalQty counts as 0. For example,
            // visible lines with 5 and null plus a hidden line with 3 give 5.
            return items?.Where(x => x.SelectedItem != null && !x.SelectedItem.IsHideOnItemReceipt()).Sum(x => x.OriginalQty ?? 0);
        }
    }
    
    public decimal? CartonTotal
    {
        get
        {
            var items = Items;

            // Uses the same filter as OriginalQtyTotal but sums CasePack, with null as 0. It
            // returns null only when Items is null.
            return items?.Where(x => x.SelectedItem != null && !x.SelectedItem.IsHideOnItemReceipt()).Sum(x => x.CasePack ?? 0);
        }
    }
}
