/*
 * Edits one task of a simple work order job. On initialization it adds itself to the Tasks of each
 * parent job item whose DTO appears in its own Items. OpenTask shows a quantity dialog, and its
 * result marks the task completed. For a setup-task station, the items the dialog returns decide
 * which items keep the task, through the parent job's CheckItemsByTask.
 */
using MireDex.Client.Commands;
using OMS.Models.Shared.ManualTask;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.WorkOrder.Simple;
using OMS.ViewModels.WorkOrder.Simple.Dialogs;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.UserControls.Workorder.Simple.Dialogs;
using OMS.View.Core.Controls.Dialog;
using MireDex.Client.Utils;

namespace OMS.ViewModels.WorkOrder.Simple;

public class SimpleWorkOrderTaskViewModel : EditViewModel<SimpleWorkOrderTaskDto>, INameModel, IIdModel
{
    public SimpleWorkOrderTaskViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
        
    }

    public SimpleAsyncDelegateCommand OpenTaskCommand => GetAsyncCommand(() => OpenTaskCommand, OpenTask);

    /// <summary>
    /// Held weakly, so ParentViewModel returns null once the job is collected.
    /// </summary>
    private WeakReferenceEx<SimpleWorkOrderJobViewModel> _parentViewModel;

    public SimpleWorkOrderJobViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<SimpleWorkOrderJobViewModel>(value);
    }

    public string Name
    {
        get => Model.Name;
        set => Model.Name = value;
    }

    public ManualTaskDto ManualTask
    {
        get => Model.ManualTask;
        set => Model.ManualTask = value;
    }

    /// <summary>
    /// These are kept on the view model, not the DTO, so Map and OpenTask leave them untouched.
    /// </summary>
    public string ExtendedName { get; set; }

    public BusinessObjectType BusinessObjectType { get; set; }

    protected override Task<bool> InitializeInternal()
    {
        var result = base.InitializeInternal();

        // When the DTO has items, ParentViewModel and its Items must already be set, as the job's
        // InitializeInternal does; items are matched with Contains on the DTOs.
        if (Model?.Items?.Count > 0)
        {
            foreach (var item in ParentViewModel.Items)
            {
                if (Model.Items.Contains(item.Model))
                {
                    item.Tasks.Add(this);
                }
            }
        }

        return result;
    }

    private async Task OpenTask()
    {
        var simpleJobTaskDialog = new DialogControl<object>(typeof(SimpleJobTaskDialog));

        var parameters = new SimpleJobTaskDialogParameters();

        // Only values present on the DTO are passed; missing ones keep the parameter defaults.
        if (Model.ManualTask?.Id != null)
        {
            parameters.ManualTaskId = (long)Model.ManualTask.Id;
            parameters.ManualTaskName = Model.ManualTask.Name;
        }

        if (Model.WorkOrderStation?.Id != null)
        {
            parameters.WorkOrderStationId = (long)Model.WorkOrderStation.Id;
        }

        if (Model.Items != null && Model.Items.Any())
        {
            parameters.Items = Model.Items;
        }

        // Any result other than a SimpleJobTaskDialogResult, null included, leaves the task
        // unchanged.
        var result = await simpleJobTaskDialog.ShowDialog<SimpleJobTaskDialogParameters>(parameters, "WorkOrder Quantity Complete") as SimpleJobTaskDialogResult;

        if (result != null)
        {
            Model.CompleteQty = result.Qty;
            Model.Status = SimpleWorkOrderTaskStatus.Completed;

            // Only setup-task stations prune links: with the task on items A and B and a result
            // listing only A, B drops the task.
            if (Model.WorkOrderStation?.IsSetupTask == true)
            {
                ParentViewModel.CheckItemsByTask(this, result.Items);
            }
        }
    }

    /// <summary>
    /// Copies the editable fields of another task DTO onto Model and refreshes all bindings; Id and
    /// Items are not copied.
    /// </summary>
    private void Map(SimpleWorkOrderTaskDto model)
    {
        Model.Name = model.Name;
        Model.ManualTask = model.ManualTask;
        Model.Status = model.Status;
        Model.WorkOrderStation = model.WorkOrderStation;
        Model.User = model.User;
        Model.DueDate = model.DueDate;
        Model.Note = model.Note;
        Model.Qty = model.Qty;
        Model.CompleteQty = model.CompleteQty;
        RaisePropertiesChanged();
    }

    /// <summary>
    /// The interface Id reads and writes the base Id.
    /// </summary>
    long? IIdModel.Id
    {
        get => Id;
        set => Id = value;
    }
}
