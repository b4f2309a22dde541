/*
 * Runs the schedule details panel, which hosts three child view models for items, reserved
 * inventory and picking, and prints labels for the listed items. The constructor links each child
 * back to this panel, so the items child can refresh the print commands whenever its list is
 * replaced. When the panel opens, InitData reads the request ids and order ids from the view
 * parameters, passes them to the children, and keeps the request ids for the label context.
 * Closing the panel clears all child data and can then refresh the parent schedule list.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Schedule.Common;
using OMS.Reports.DataSources.Label.ProductionAssemblyLabel;
using OMS.Schedule.Common.Models.Enums;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Schedule.Common.ViewModels.ScheduleDetailsPanel.ReserveInventory;
using OMS.Schedule.Common.ViewModels.ScheduleDetailsPanel.ViewItems;
using OMS.Schedule.Helpers.Report;
using OMS.Schedule.Production.ViewModels.ProductionSchedule;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Threading.Tasks;

namespace OMS.Schedule.Common.ViewModels.ScheduleDetailsPanel;

public partial class ScheduleDetailedPanelViewModel : DetailedPanelViewModel
{
    private readonly ProductionDoorStickerLabelService _productionDoorStickerLabelService;
    /// <summary>
    /// Set by InitData from the "Ids" parameter, or to an empty list when that parameter is absent;
    /// it is later sent as the Ids of the label context.
    /// </summary>
    private IList<long> _productionRequestIds;
    private ScheduleDetailsTabs _selectedTab;

    public ScheduleDetailedPanelViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ScheduleItemsViewModel scheduleItemsViewModel,
        ScheduleReserveInventoryViewModel scheduleReserveInventoryViewModel,
        SchedulePickItemsViewModel schedulePickItemsViewModel,
        ProductionDoorStickerLabelService productionDoorStickerLabelService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        ScheduleItemsViewModel = scheduleItemsViewModel;
        // The back-link lets the Items setter call RaiseCanExecuteChanged on this panel, so the
        // print commands re-evaluate CanPrintLabel.
        ScheduleItemsViewModel.ParentViewModel = this;

        ScheduleReserveInventoryViewModel = scheduleReserveInventoryViewModel;
        ScheduleReserveInventoryViewModel.ParentViewModel = this;

        SchedulePickItemsViewModel = schedulePickItemsViewModel;
        SchedulePickItemsViewModel.ParentViewModel = this;

        _productionDoorStickerLabelService = productionDoorStickerLabelService;
    }

    /// <summary>
    /// All three print commands share CanPrintLabel, so each is disabled until the items list has
    /// at least one row.
    /// </summary>
    public SimpleAsyncDelegateCommand PrintProductionLabelCommand =>
        GetAsyncCommand(() => PrintProductionLabelCommand, PrintProductionLabel, CanPrintLabel);

    public SimpleAsyncDelegateCommand PrintLabelWithPriceCommand =>
        GetAsyncCommand(() => PrintLabelWithPriceCommand, PrintLabelWithPrice, CanPrintLabel);

    public SimpleAsyncDelegateCommand PrintLabelWithoutPriceCommand =>
        GetAsyncCommand(() => PrintLabelWithoutPriceCommand, PrintLabelWithoutPrice, CanPrintLabel);

    public IScheduleListViewModel ParentViewModel { get; set; }

    public ScheduleItemsViewModel ScheduleItemsViewModel { get; }

    public ScheduleReserveInventoryViewModel ScheduleReserveInventoryViewModel { get; }

    public SchedulePickItemsViewModel SchedulePickItemsViewModel { get; }

    public ScheduleDetailsTabs SelectedTab
    {
        get => _selectedTab;
        set => _selectedTab = value;
    }

    /// <summary>
    /// ClosePanel runs first and already clears the data; only then, if asked, is the parent
    /// refreshed. A production schedule keeps its selection, and any other parent runs a plain
    /// Search.
    /// </summary>
    public async Task Close(bool needRefresh = false)
    {
        ClosePanel();
        if (needRefresh)
        {
            switch (ParentViewModel)
            {
                case ProductionScheduleViewModel productionScheduleViewModel:
                    await productionScheduleViewModel.RefreshWithSavingSelection();
                    break;

                default:
                    await ParentViewModel.Search();
                    break;
            }
        }
    }

    protected override void ClearDataInternal()
    {
        // Setting Items to null goes through the setter, which disables the print commands until
        // the next load.
        ScheduleItemsViewModel.Items = null;
        ScheduleReserveInventoryViewModel.ClearData();
        SchedulePickItemsViewModel.ClearData();
        SelectedTab = ScheduleDetailsTabs.Items;
    }

    /// <summary>
    /// If either key is missing, its empty list is passed on instead.
    /// </summary>
    protected override async Task InitData(object param)
    {
        IList<long> ids = new List<long>();

        IList<long> orderIds = new List<long>();

        if (ViewParams.HasValue<IList<long>>("Ids"))
        {
            ids = ViewParams.Get<IList<long>>("Ids");
        }

        if (ViewParams.HasValue<IList<long>>("OrderIds"))
        {
            orderIds = ViewParams.Get<IList<long>>("OrderIds");
        }

        _productionRequestIds = ids;

        // This call is async void, so it returns at its first await and Items may still be unset
        // when InitData finishes.
        ScheduleItemsViewModel.InitData(ids, orderIds);
        await ScheduleReserveInventoryViewModel.InitData(ids);
        SchedulePickItemsViewModel.InitData(ids);
    }

    protected override void ClosePanel()
    {
        base.ClosePanel();
        ClearData();
    }

    private async Task PrintProductionLabel()
    {
        await _productionDoorStickerLabelService.PrintStickerLabel(GetSelectedItems());
    }

    private async Task PrintLabelWithPrice()
    {
        // Each item becomes an id and quantity pair; for example, Ids 5 and 7 with Qty 2 and 1
        // give [(5, 2), (7, 1)].
        var items = GetSelectedItems().Select(x => new KeyValuePair<long, decimal>(x.Id!.Value, x.Qty)).ToList();
        await _productionDoorStickerLabelService.PrintLabelWithPrice(items, GetMarkerLabelAprContext());
    }

    private async Task PrintLabelWithoutPrice()
    {
        var items = GetSelectedItems().Select(x => new KeyValuePair<long, decimal>(x.Id!.Value, x.Qty)).ToList();
        await _productionDoorStickerLabelService.PrintLabelWithoutPrice(items, GetMarkerLabelAprContext());
    }

    private bool CanPrintLabel()
    {
        // True only when Items is non-null and has at least one row, which also keeps
        // GetSelectedItems from enumerating a null list.
        return ScheduleItemsViewModel.Items != null && ScheduleItemsViewModel.Items?.Count > 0;
    }

    private ProductionMarkerLabelAprContext GetMarkerLabelAprContext()
    {
        // Ids is the list stored by InitData, so it is empty when the panel was opened with order
        // ids only.
        return new ProductionMarkerLabelAprContext
        {
            DocumentType = BusinessObjectType.ProductionRequest,
            Ids = _productionRequestIds
        };
    }

    /// <summary>
    /// Returns the DTOs of the ticked rows, or every row when none are ticked; for example, 3 rows
    /// with 1 ticked give that 1, and 3 rows with none ticked give all 3.
    /// </summary>
    private List<ScheduleItemDto> GetSelectedItems()
    {
        var selectedItems = new List<ScheduleItemDto>();
        foreach (var item in ScheduleItemsViewModel.Items)
        {
            if (item.Selected)
            {
                selectedItems.Add(item.Model);
            }
        }

        if (selectedItems.Count == 0)
        {
            foreach (var item in ScheduleItemsViewModel.Items)
            {
                selectedItems.Add(item.Model);
            }
        }

        return selectedItems;
    }
}
