/*
 * Represents one vendor credit row in a list and copies its values from a VendorCreditListItemDto
 * when constructed. Most properties are plain settable copies. A few are derived on read, such as
 * the attention-needed flags and the route aliases. Sync status, last sync date and selection have
 * read-only public getters. Their setters are explicit interface implementations that raise change
 * notifications. The owning list view model is held only through a weak reference.
 */
using MireDex.Client.ViewModels;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.VendorCredit;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.VendorCredit;

public class VendorCreditListItemViewModel : NotificationObject,
    IBaseListItemModel,
    ISyncEntityViewModel,
    ISelectableItemViewModel
{
    private bool _selected;
    private EntitySyncStatus _syncStatus;
    private DateTime? _lastSyncDate;
    /// <summary>
    /// Weak, so a row does not keep its list view model alive.
    /// </summary>
    private WeakReferenceEx<VendorCreditListViewModel>? _parentViewModel;

    public VendorCreditListItemViewModel(VendorCreditListItemDto item)
    {
        Id = item.Id;
        Number = item.Number;
        Total = item.Total;
        VendorId = item.VendorId;
        VendorName = item.VendorName;
        ReturnDate = item.ReturnDate;
        Status = item.Status;
        Brands = item.Brands;
        Categories = item.Categories;
        Labels = item.Labels;
        HaveCurrency = item.HaveCurrency;
        NegativeInventorySubStatus = item.NegativeInventorySubStatus;
        // Copies into a new list; a null source stays null.
        LinkedExpenses = item.LinkedExpenses?.ToList();
        LastEmailDate = item.LastEmailDate;
        EmailScheduleDate = item.EmailScheduleDate;
        IsFailedEmail = item.IsFailedEmail;
        ReferenceNumber = item.ReferenceNumber;
        TagId = item.TagId;
        TagName = item.TagName;
        TagColor = item.TagColor;
        TagHighlightColor = item.TagHighlightColor;
        AttentionNeededReason = item.AttentionNeededReason;
        AttentionNeededCreatedDate = item.AttentionNeededCreatedDate;
        AttentionNeededUserName = item.AttentionNeededUserName;
        CreatedFromShippingRouteId = item.CreatedFromShippingRouteId;
        CreatedFromShippingRouteNumber = item.CreatedFromShippingRouteNumber;
        HasLineAttentionNeeded = item.HasLineAttentionNeeded;
        LineAttentionDetails = item.LineAttentionDetails;
        OpenUserTasksCount = item.OpenUserTasksCount;
        OpenUserTasks = item.OpenUserTasks;
        // HasLinkedExpenses stays false when LinkedExpenses is null or empty; it is computed once
        // and does not follow later changes to LinkedExpenses.
        if (item.LinkedExpenses != null)
        {
            HasLinkedExpenses = item.LinkedExpenses.Any();
        }
    }

    public VendorCreditListViewModel? ParentViewModel
    {
        // Null when never set or when the parent has already been collected.
        get => _parentViewModel?.Target;
        // Each assignment wraps a new weak reference, including for a null value.
        set => _parentViewModel = new WeakReferenceEx<VendorCreditListViewModel>(value);
    }

    public long? Id { get; set; }

    public BusinessObjectType BusinessObjectType => BusinessObjectType.CreditVendor;

    public EntitySyncStatus SyncStatus => _syncStatus;
    /// <summary>
    /// Only callers using ISyncEntityViewModel can change the status; they raise the notification
    /// for the public SyncStatus property.
    /// </summary>
    EntitySyncStatus ISyncEntityViewModel.SyncStatus { get => _syncStatus; set { _syncStatus = value; RaisePropertyChanged(() => SyncStatus); } }

    public DateTime? LastSyncDate => _lastSyncDate;
    /// <summary>
    /// Same pattern as SyncStatus: the setter is reachable only through the interface and notifies
    /// LastSyncDate.
    /// </summary>
    DateTime? ISyncEntityViewModel.LastSyncDate { get => _lastSyncDate; set { _lastSyncDate = value; RaisePropertyChanged(() => LastSyncDate); } }

    public string Number { get; set; }

    public decimal Total { get; set; }

    public long? VendorId { get; set; }

    public VendorCreditStatus Status { get; set; }

    public string VendorName { get; set; }
    
    public string? ReferenceNumber { get; set; }
    
    public DateTime? ReturnDate { get; set; }

    public NegativeInventorySubStatus NegativeInventorySubStatus { get; set; }

    public bool HasLinkedExpenses { get; set; }

    public List<string> LinkedExpenses { get; set; }

    public List<Models.Shared.Dictionaries.Brand.BrandDto> Brands { get; set; }

    public List<Models.Shared.Base.NameDescriptionDto> Categories { get; set; }

    public List<Models.Shared.Dictionaries.Label.LabelDto> Labels { get; set; }

    public bool HaveCurrency { get; set; }

    public DateTime? LastEmailDate { get; set; }
    public
        DateTime? EmailScheduleDate { get; set; }
    public bool IsFailedEmail { get; set; }

    public long? TagId { get; set; }

    public string? TagName { get; set; }

    public string? TagColor { get; set; }

    public string? TagHighlightColor { get; set; }

    public AttentionNeededReasonDto? AttentionNeededReason { get; set; }

    public DateTime? AttentionNeededCreatedDate { get; set; }

    public string? AttentionNeededUserName { get; set; }

    public long? CreatedFromShippingRouteId { get; set; }

    public string? CreatedFromShippingRouteNumber { get; set; }

    /// <summary>
    /// Aliases of the shipping route fields, read live on each access.
    /// </summary>
    public long? AttentionRouteId => CreatedFromShippingRouteId;

    public string? AttentionRouteNumber => CreatedFromShippingRouteNumber;

    /// <summary>
    /// Covers only the header-level reason; line-level attention is tracked separately by
    /// HasLineAttentionNeeded.
    /// </summary>
    public bool HasAttentionNeeded => AttentionNeededReason != null;

    /// <summary>
    /// Null whenever no attention reason is set.
    /// </summary>
    public long? AttentionNeededReasonId => AttentionNeededReason?.Id;

    public string? AttentionNeededReasonDescription => AttentionNeededReason?.Description;

    public bool HasLineAttentionNeeded { get; set; }

    public IList<DocumentItemAttentionLineModel>? LineAttentionDetails { get; set; }

    /// <summary>
    /// True if either the credit itself or any of its lines needs attention.
    /// </summary>
    public bool HasAnyAttentionNeeded => HasAttentionNeeded || HasLineAttentionNeeded;

    public int OpenUserTasksCount { get; set; }

    public IList<Models.Shared.Base.NameDto>? OpenUserTasks { get; set; }


    public bool Selected => _selected;
    /// <summary>
    /// The interface setter goes through SetSelection, so both paths notify the same way.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }

    /// <summary>
    /// Public, so code holding the concrete type can also change selection. It raises the
    /// notification even when the value is unchanged.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;

        RaisePropertyChanged(() => Selected, false);
    }
}
