using MireDex.Client.Utils;
using OMS.Models.Shared.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.Warehouses.DetailedPanel;

/// <summary>
/// Detail panel with the stock figures of the selected items across all warehouses (the consolidated view of several stocks).
/// </summary>
public class ItemStockStatisticDetailedPanelViewModel : DetailedPanelViewModel
{
    private IList<ItemStockStatisticDto> _statistics = new List<ItemStockStatisticDto>();

    public ItemStockStatisticDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    /// <summary>
    /// One line per item.
    /// </summary>
    public IList<ItemStockStatisticDto> Statistics
    {
        get => _statistics;
        private set => SetProperty(() => Statistics, ref _statistics, value);
    }

    /// <summary>
    /// Shows the panel with the given stock figures.
    /// </summary>
    public Task Show(IList<ItemStockStatisticDto> statistics)
    {
        return ShowAsync(statistics);
    }

    protected override Task InitData(object param)
    {
        Statistics = param as IList<ItemStockStatisticDto> ?? new List<ItemStockStatisticDto>();
        return Task.CompletedTask;
    }

    protected override void ClearDataInternal()
    {
        Statistics = new List<ItemStockStatisticDto>();
    }
}
