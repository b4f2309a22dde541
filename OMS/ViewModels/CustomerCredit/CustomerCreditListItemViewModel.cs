/*
 * Row view model for a customer credit list. The constructor copies each display value from a
 * CustomerCreditListItemModel into plain auto-properties. Only sync status, last sync date and
 * selection raise change notifications, so the other values are fixed at construction as far as
 * bound views can tell. The owning list view model is held through a weak reference, which does
 * not keep it alive. Setting Selected notifies and asks that parent to re-evaluate its commands,
 * while SetSelection notifies without touching commands. The attention flags are derived from the
 * copied header reason and the line flag.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using MireDex.Client.ViewModels;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.CustomerCredit;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.CustomerCredit;

public class CustomerCreditListItemViewModel : NotificationObject, IBaseListItemModel, IIdModel, ISyncEntityViewModel, ISelectableItemViewModel
{
    private bool _selected;

    private EntitySyncStatus _syncStatus;

    private DateTime? _lastSyncDate;

    /// <summary>
    /// Read through ParentViewModel; the getter returns null both before any parent is assigned and
    /// through whatever Target yields once the parent is gone.
    /// </summary>
    private OMS.Shared.Common.WeakReferenceEx<CustomerCreditListViewModel> _parentViewModel;

    /// <summary>
    /// Takes a one-time snapshot; later changes to the item model do not reach this row. Brands,
    /// Categories, LineAttentionDetails and OpenUserTasks are assigned by reference, so they are
    /// the model's list instances, not copies.
    /// </summary>
    public CustomerCreditListItemViewModel(CustomerCreditListItemModel item)
    {
        Id = item.Id;
        Number = item.Number;
        Total = item.Total;
        CustomerId = item.CustomerId;
        CustomerName = item.CustomerName;
        CustomerDisplayName = item.CustomerDisplayName;
        ReturnDate = item.ReturnDate;
        Status = item.Status;
        Brands = item.Brands;
        Categories = item.Categories;
        HaveCurrency = item.HaveCurrency;
        CustomerPO = item.CustomerPO;
        LastEmailDate = item.LastEmailDate;
        EmailScheduleDate = item.EmailScheduleDate;
        IsFailedEmail = item.IsFailedEmail;
        TagId = item.TagId;
        TagName = item.TagName;
        TagColor = item.TagColor;
        TagHighlightColor = item.TagHighlightColor;
        AttentionNeededReason = item.AttentionNeededReason;
        AttentionNeededCreatedDate = item.AttentionNeededCreatedDate;
        AttentionNeededUserName = item.AttentionNeededUserName;
        HasLineAttentionNeeded = item.HasLineAttentionNeeded;
        LineAttentionDetails = item.LineAttentionDetails;
        OpenUserTasksCount = item.OpenUserTasksCount;
        OpenUserTasks = item.OpenUserTasks;
        CreatedFromShippingRouteId = item.CreatedFromShippingRouteId;
        CreatedFromShippingRouteNumber = item.CreatedFromShippingRouteNumber;
        AttentionRouteId = item.AttentionRouteId;
        AttentionRouteNumber = item.AttentionRouteNumber;
        RouteId = item.RouteId;
        RouteNumber = item.RouteNumber;
    }

    public CustomerCreditListViewModel ParentViewModel
    {
        get
        {
            return _parentViewModel?.Target;
        }
        set
        {
            // Each assignment wraps the value in a new weak reference and replaces any earlier
            // one.
            _parentViewModel = new OMS.Shared.Common.WeakReferenceEx<CustomerCreditListViewModel>(value);
        }
    }

    public long? Id
    {
        get;
        set;
    }

    /// <summary>
    /// Fixed for every row, so code that dispatches on business object type always sees a customer
    /// credit.
    /// </summary>
    public BusinessObjectType BusinessObjectType => BusinessObjectType.CustomerCredit;

    /// <summary>
    /// Goes through SetProperty so that sync updates made after construction reach bound views; the
    /// plain properties below never notify.
    /// </summary>
    public EntitySyncStatus SyncStatus { get => _syncStatus; set => SetProperty(() => SyncStatus, ref _syncStatus, value); }

    public DateTime? LastSyncDate { get => _lastSyncDate; set => SetProperty(() => LastSyncDate, ref _lastSyncDate, value); }

    public string Number
    {
        get;
        set;
    }

    public decimal Total
    {
        get;
        set;
    }

    public long? CustomerId
    {
        get;
        set;
    }

    public string CustomerName
    {
        get;
        set;
    }

    public string CustomerDisplayName
    {
        get;
        set;
    }

    public CustomerCreditStatus Status
    {
        get;
        set;
    }

    public DateTime? ReturnDate
    {
        get;
        set;
    }

    public List<BrandDto> Brands
    {
        get;
        set;
    }

    public List<NameDescriptionDto> Categories
    {
        get;
        set;
    }

    public bool HaveCurrency
    {
        get;
        set;
    }

    public string CustomerPO
    {
        get;
        set;
    }

    public DateTime? LastEmailDate
    {
        get;
        set;
    }

    public DateTime? EmailScheduleDate
    {
        get;
        set;
    }

    public bool IsFailedEmail
    {
        get;
        set;
    }

    public long? TagId
    {
        get;
        set;
    }

    public string TagName
    {
        get;
        set;
    }

    public string TagColor
    {
        get;
        set;
    }

    public string TagHighlightColor
    {
        get;
        set;
    }

    public AttentionNeededReasonDto AttentionNeededReason
    {
        get;
        set;
    }

    public DateTime? AttentionNeededCreatedDate
    {
        get;
        set;
    }

    public string AttentionNeededUserName
    {
        get;
        set;
    }

    /// <summary>
    /// Counts only the header-level reason; HasAnyAttentionNeeded also includes line-level
    /// attention.
    /// </summary>
    public bool HasAttentionNeeded => AttentionNeededReason != null;

    public long? AttentionNeededReasonId => AttentionNeededReason?.Id;

    public string AttentionNeededReasonDescription => AttentionNeededReason?.Description;

    public bool HasLineAttentionNeeded
    {
        get;
        set;
    }

    public IList<DocumentItemAttentionLineModel> LineAttentionDetails
    {
        get;
        set;
    }

    /// <summary>
    /// True when either the header has a reason or any line is flagged, for example a null reason
    /// with HasLineAttentionNeeded true.
    /// </summary>
    public bool HasAnyAttentionNeeded => AttentionNeededReason != null || HasLineAttentionNeeded;

    public long? CreatedFromShippingRouteId
    {
        get;
        set;
    }

    public string CreatedFromShippingRouteNumber
    {
        get;
        set;
    }

    public long? AttentionRouteId
    {
        get; set;
    }
    public string AttentionRouteNumber
    {
        get; set;
    }

    public long? RouteId
    {
        get; set;
    }
    public string RouteNumber
    {
        get; set;
    }

    public int OpenUserTasksCount
    {
        get; set;
    }

    public IList<NameDto> OpenUserTasks
    {
        get; set;
    }

    /// <summary>
    /// After notifying, the setter asks the parent to refresh its commands' CanExecute; with no
    /// parent, or one that is no longer alive, that refresh is skipped.
    /// </summary>
    public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.RaiseCanExecuteChanged(); } }

    public void SetSelection(bool value)
    {
        // Writes the field directly, so SetProperty and the parent's RaiseCanExecuteChanged are
        // bypassed, and the change notification below is raised even when the value is unchanged.
        _selected = value;
        // Raised without refreshing the commands' CanExecute, so toggling selection is not treated
        // as an edit of the credit.
        RaisePropertyChanged((Expression<Func<bool>>)(() => Selected), skipCanExecuteRaise: true);
    }
}
