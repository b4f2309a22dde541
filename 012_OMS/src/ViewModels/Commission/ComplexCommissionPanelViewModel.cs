using MireDex.Client.Utils;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.Commission;

public class ComplexCommissionPanelViewModel : BaseViewModel
{
    private ObservableRangeCollection<ComplexCommissionDto> _items;

    public ComplexCommissionPanelViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
        : base(navigationManager, messenger, viewParams)
    {
        _items = new ObservableRangeCollection<ComplexCommissionDto>();
    }

    public ObservableRangeCollection<ComplexCommissionDto> Items { get => _items; private set => SetProperty(() => Items, ref _items, value); }

    public void Update(IEnumerable<ComplexCommissionDto> items)
    {
        // Replaces the whole collection rather than refilling it, so bindings see one change
        // instead of one per item.
        Items = new ObservableRangeCollection<ComplexCommissionDto>(items);
    }

    public void ClearData()
    {
        // Empties the collection in place, so the panel keeps the same instance it is already
        // bound to.
        Items.Clear();
    }
}
