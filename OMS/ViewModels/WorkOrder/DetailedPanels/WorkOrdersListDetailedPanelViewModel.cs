/*
 * Hosts a work order list inside a detailed panel so the user can pick work orders and return them
 * to the caller. InitData configures the injected list once, before its first initialization, and
 * makes this panel the list's parent. The list items use that link to ask this panel to re-check
 * CanSave whenever their selection changes. Save hands the models of the selected rows to the
 * caller through ViewParams before the base save runs.
 */
using System.Linq;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.WorkOrder.DetailedPanels.Models;
using OMS.ViewModels.WorkOrder.List;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using System.Threading.Tasks;
using OMS.Models.Shared.WorkOrder;

namespace OMS.ViewModels.WorkOrder.DetailedPanels;

public class WorkOrdersListDetailedPanelViewModel : DetailedPanelViewModel<WorkOrdersListDetailedPanelModel>
{
    public WorkOrdersListDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, WorkOrderListViewModel workOrderListViewModel) : base(validationManager, viewParams, 
        navigationManager, messenger)
    {
        WorkOrdersList = workOrderListViewModel;
    }

    public WorkOrderListViewModel WorkOrdersList { get; private set; }

    protected override void InitData(WorkOrdersListDetailedPanelModel param)
    {
        Model = param;
        // The flags must be set before Initialize, which is started without awaiting; a list that
        // was already initialized keeps its earlier settings.
        if (!WorkOrdersList.IsInitialized)
        {
            WorkOrdersList.ExcludeNotLandedCostItems = param.ExcludeNotLandedCostItems;
            WorkOrdersList.ShowAllStatusesByDefault = true;
            WorkOrdersList.ParentViewModel = this;
            WorkOrdersList.Initialize().Forget();
        }
    }

    protected override void ClearDataInternal()
    {
        // The null check covers calls after DestroyInternal has released the list.
        if (WorkOrdersList != null && WorkOrdersList.IsInitialized)
        {
            WorkOrdersList.Items?.Clear();
            WorkOrdersList.NoItems = true;
            WorkOrdersList.ClearFilterCommand?.Execute(null);
        }
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        if (WorkOrdersList != null)
        {
            WorkOrdersList.Destroy();
            WorkOrdersList = null;
        }
    }

    protected override bool CanSave()
    {
        if (WorkOrdersList?.Items == null)
        {
            return false;
        }

        // Only allow save, if there are workorders selected
        return WorkOrdersList.Items.Count(x => x.Selected) > 0;
    }

    protected override Task Save()
    {
        var selectedItems = WorkOrdersList.Items.Where(x => x.Selected).ToList();
        // When nothing is selected, OutputParameter is left untouched.
        if (selectedItems.Count > 0)
        {
            ViewParams["OutputParameter"] = selectedItems.Select(x => x.Model).ToList();
        }

        return base.Save();
    }
}
