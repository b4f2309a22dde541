/*
 * Presents one row of the asset journal sync report. Each bound property reads from and writes to
 * the wrapped DTO in Model. The derived flags read SyncStatus and EntityType to decide what a user
 * may do with the row. A row can be selected only when it can be re-synced or removed. Selection
 * changes made through the interface are passed on to the parent list.
 */
using System;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.QuickBooks;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.QbReports.QbAssetJournalSync;

public class QbAssetJournalSyncReportItemViewModel : NotificationObject<QbAssetJournalSyncItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
{
    private WeakReferenceEx<QbAssetJournalSyncReportListViewModel> _parentViewModel;
    private bool _selected;

    /// <summary>
    /// The getter returns null when no parent was ever assigned, because the field starts null. The
    /// setter always wraps the value in a new WeakReferenceEx, even when the value is null.
    /// </summary>
    public QbAssetJournalSyncReportListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<QbAssetJournalSyncReportListViewModel>(value);
    }

    //Binding
    public long? Id { get => Model.Id; set => SetProperty(() => Id, () => Model.Id, Model, value); }
    public string Number { get => Model.Number; set => SetProperty(() => Number, () => Model.Number, Model, value); }
    public string DocumentType { get => Model.DocumentType; set => SetProperty(() => DocumentType, () => Model.DocumentType, Model, value); }
    public BusinessObjectType EntityType { get => Model.EntityType; set => SetProperty(() => EntityType, () => Model.EntityType, Model, value); }
    public BusinessObjectType ResyncEntityType { get => Model.ResyncEntityType; set => SetProperty(() => ResyncEntityType, () => Model.ResyncEntityType, Model, value); }
    public DateTime? DocumentDate { get => Model.DocumentDate; set => SetProperty(() => DocumentDate, () => Model.DocumentDate, Model, value); }
    public QbJournalSyncStatus SyncStatus { get => Model.SyncStatus; set => SetProperty(() => SyncStatus, () => Model.SyncStatus, Model, value); }
    public QbJournalCostFlag CostFlag { get => Model.CostFlag; set => SetProperty(() => CostFlag, () => Model.CostFlag, Model, value); }
    public string QbId { get => Model.QbId; set => SetProperty(() => QbId, () => Model.QbId, Model, value); }
    public decimal AssetAmount { get => Model.AssetAmount; set => SetProperty(() => AssetAmount, () => Model.AssetAmount, Model, value); }
    public DateTime? LastSyncDate { get => Model.LastSyncDate; set => SetProperty(() => LastSyncDate, () => Model.LastSyncDate, Model, value); }
    public DateTime? JournalUpdateDate { get => Model.JournalUpdateDate; set => SetProperty(() => JournalUpdateDate, () => Model.JournalUpdateDate, Model, value); }
    public string SyncException { get => Model.SyncException; set => SetProperty(() => SyncException, () => Model.SyncException, Model, value); }
    public string SyncExceptionReason { get => Model.SyncExceptionReason; set => SetProperty(() => SyncExceptionReason, () => Model.SyncExceptionReason, Model, value); }
    /// <summary>
    /// True for InSync, NotInSync and ReSync. A row in any other status is not offered for re-sync.
    /// </summary>
    public bool IsResyncable => Model.SyncStatus == QbJournalSyncStatus.InSync ||
                                Model.SyncStatus == QbJournalSyncStatus.NotInSync ||
                                Model.SyncStatus == QbJournalSyncStatus.ReSync;

    /// <summary>
    /// True only for the two deleted statuses. None of the three resyncable statuses is among them,
    /// so no status makes a row both resyncable and removable.
    /// </summary>
    public bool IsRemovable => Model.SyncStatus == QbJournalSyncStatus.DeletedFromOms ||
                               Model.SyncStatus == QbJournalSyncStatus.ReSyncDeleted;
    public bool IsSelectable => IsResyncable || IsRemovable;
    /// <summary>
    /// Rows deleted from OMS (including those flagged for re-sync) and down-payment invoices have no document to open.
    /// </summary>
    public bool CanOpenDocument => Model.SyncStatus != QbJournalSyncStatus.DeletedFromOms &&
                                   Model.SyncStatus != QbJournalSyncStatus.ReSyncDeleted &&
                                   Model.EntityType != BusinessObjectType.ArDownPaymentInvoice;

    public bool Selected => _selected;

    /// <summary>
    /// Selecting a row that is neither resyncable nor removable is silently ignored. Clearing a
    /// selection always goes through and raises the change. This method on its own does not notify
    /// the parent.
    /// </summary>
    public void SetSelection(bool value)
    {
        if (value && !IsSelectable)
            return;
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// Bindings go through this setter. It calls the parent's SelectionChanged after every set,
    /// including one that SetSelection ignored. With no parent it stops after SetSelection.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
}
