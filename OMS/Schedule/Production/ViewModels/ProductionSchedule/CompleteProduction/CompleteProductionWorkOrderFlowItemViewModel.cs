/*
 * Represents one production ticket row inside a work-order group: it exposes the ticket DTO's
 * fields for editing, loads the ticket's logs on demand and prints ticket and bill-of-materials
 * labels. Editable values go through SetProperty, and each change that succeeds notifies the panel
 * two levels up (group, then panel) so the panel's commands re-evaluate. Ticking the public
 * Selected does the same. The group sets the parent link when it creates the row, and until then
 * the null-conditional chain drops these notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Models.Schedule.Production.CompleteProduction;
using OMS.Models.Shared.Filter.WorkOrder;
using OMS.Models.Shared.Performer;
using OMS.Models.Shared.WorkOrder.Logs;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CompleteProduction;

public partial class CompleteProductionWorkOrderFlowItemViewModel : EditViewModel<CompleteProductionTicketItemDto>, ISelectableItemViewModel
{
    #region Constructors

    public CompleteProductionWorkOrderFlowItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, 
        WorkOrderService workOrderService, WorkOrderLabelPrintProvider workOrderLabelPrintProvider) 
        : base(validationManager, viewParams, navigationManager, messenger)
        {
            _workOrderService = workOrderService;
            _workOrderLabelPrintProvider = workOrderLabelPrintProvider;
        }

    #endregion

    #region Commands
    /// <summary>
    /// These commands are expression-bodied, so each access calls GetAsyncCommand with the
    /// property's own expression and the method to run.
    /// </summary>
    public SimpleAsyncDelegateCommand ShowTicketLogsCommand =>
        GetAsyncCommand(() => ShowTicketLogsCommand, ShowTicketLogs);
    public SimpleAsyncDelegateCommand PrintTicketLabelCommand =>
        GetAsyncCommand(() => PrintTicketLabelCommand, PrintTicketLabel);
    public SimpleAsyncDelegateCommand PrintBomLabelCommand =>
        GetAsyncCommand(() => PrintBomLabelCommand, PrintBomLabel);
    #endregion

    #region Private fields
    private readonly WorkOrderLabelPrintProvider _workOrderLabelPrintProvider;

    private bool _selected;

    private IList<WorkOrderTicketLogDto> _logs;

    private WeakReferenceEx<CompleteProductionWorkOrderFlowGroupViewModel> _parentViewModel;

    private readonly WorkOrderService _workOrderService;
    #endregion

    #region Public properties

    public CompleteProductionWorkOrderFlowGroupViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CompleteProductionWorkOrderFlowGroupViewModel>(value);
    }

    /// <summary>
    /// Ticked in the tickets grid; a tick refreshes the panel's commands (Delete items reads it).
    /// </summary>
    public bool Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged(); } }
    /// <summary>
    /// Unlike the public setter, selection through the interface raises only the Selected change
    /// and leaves the panel's commands untouched.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); } }

    /// <summary>
    /// RequiredRule marks these values for the validation manager. Priority and Date are read-only
    /// pass-throughs of the model, while Performer and ReceiveQty write back into it.
    /// </summary>
    [RequiredRule(Order = 0)] public int Priority => Model.Priority;

    [RequiredRule(Order = 0)] public PerformerDto Performer { get => Model.Performer; set => SetProperty(() => Performer, () => Model.Performer, Model, value); }

    [RequiredRule(Order = 0)] public DateTime Date => Model.Date;

    public decimal CompletedQty => Model.CompletedQty;

    [RequiredRule(Order = 0)] public decimal? ReceiveQty { get => Model.ReceiveQty; set => SetProperty(() => ReceiveQty, () => Model.ReceiveQty, Model, value); }

    public WorkOrderTicketStatus Status => Model.Status;

    public IList<WorkOrderTicketLogDto> Logs
    {
        get => _logs;
        private set
        {
            _logs = value;
            RaisePropertyChanged(() => Logs);
        }
    }
    #endregion

    #region Protecded methods
    /// <summary>
    /// Wraps the base setter so that a successful change also refreshes the panel's commands. When
    /// the base reports no change, or the caller asks to skip command raises, the parent is not
    /// notified. The base result is returned unchanged either way.
    /// </summary>
    protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression,
        object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
    {
        var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
        RaiseParentCanExecuteChanged(result && !skipCanExecuteRaise);
        return result;
    }
    #endregion

    #region Private methods
    private void RaiseParentCanExecuteChanged(bool result)
    {
        if (result)
        {
            ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged();
        }
    }
    #endregion

    #region Command methods
    private async Task ShowTicketLogs()
    {
        // Logs are fetched once per row, and later presses keep the already loaded list without a
        // new request.
        if (Logs is not null)
        {
            return;
        }

        // Only the first 100 log entries for this ticket's Id are requested (Skip 0, Take 100).
        var logs = await _workOrderService.SearchTicketLogs(new WorkOrderTicketLogFilter
        {
            WorkOrderTicketId = Model.Id,
            Skip = 0,
            Take = 100
        });

        Logs = logs;
    }

    private async Task PrintTicketLabel()
    {
        // Id is forced to a value here, so a model with no Id throws InvalidOperationException
        // before printing. The bill-of-materials print below passes the nullable Id through as it
        // is.
        await _workOrderLabelPrintProvider.PrintWorkOrderTicketLabelReport(Model.Id!.Value);
    }

    private async Task PrintBomLabel()
    {
        await _workOrderLabelPrintProvider.PrintWorkOrderBillOfMaterialsLabelReport(Model.Id);
    }
    #endregion
}
