/*
 * Wraps a QuickBooks customer transaction DTO as a selectable report row whose read-only
 * properties pass through to the model. Setting Selected through ISelectableItemViewModel updates
 * the flag and also asks the parent list to recount its ticks. Calling SetSelection directly only
 * updates the flag and notifies the view, so code that ticks many rows must call SelectionChanged
 * itself afterwards.
 */
using MireDex.Client.Attributes;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using System;
using OMS.Models.Shared.Reports.QuickBooks;
using OMS.Shared.Common;

namespace OMS.ViewModels.Reports.QbReports.QbCustomerReport;

public class QbCustomerTransactionReportItemViewModel
    : NotificationObject<QbCustomerTransactionListDto>, IBaseListItemModel, ISelectableItemViewModel
{
    /// <summary>
    /// Held through WeakReferenceEx and read back through Target. ParentViewModel returns null when
    /// no reference has been set.
    /// </summary>
    private WeakReferenceEx<QbCustomerTransactionReportListViewModel> _parentViewModel;
    private bool _selected;

    public QbCustomerTransactionReportListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<QbCustomerTransactionReportListViewModel>(value);
    }

    public long? Id
    {
        get { return Model.Id; }
        // Writes through to Model.Id by way of SetProperty.
        set { SetProperty(() => Id, () => Model.Id, Model, value); }
    }

    public string Number
        => Model.Number;

    public string CustomerName
        => Model.CustomerName;

    public DateTime? Date
        => Model.Date;

    public string Type
    {
        get
        {
            // For the Transaction type the model's TypeStr text is shown. Every other type uses
            // the enum's GetName.
            if (Model.Type == BusinessObjectType.Transaction)
            {
                return Model.TypeStr;
            }
            return Model.Type.GetName();
        }
    }

    public EntitySyncStatus Status
        => Model.Status;

    public DateTime? LastSyncDate
        => Model.LastSyncDate;

    public DateTime? UpdateDate
        => Model.UpdateDate;

    public bool? NeedReSync
        => Model.NeedReSync;

    public bool? QBNeedReSync
        => Model.QBNeedReSync;

    public decimal? Amount
        => Model.Amount;

    public bool Selected => _selected;

    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected, false, true);
    }

    /// <summary>
    /// Used by the selection infrastructure. A null parent skips the recount but still updates the
    /// flag.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
}
