/*
 * Holds one group of channel commission fee lines for the sale order cost panel. The panel
 * resolves one instance per GroupIndex from the dependency container and assigns the already
 * ordered lines to ChannelFees, whose setter raises a change notification so bound views refresh.
 */
using System.Collections.ObjectModel;
using MireDex.Client.Utils;
using OMS.ECommerce.Models.EcpRemoteApi.Orders.Commission;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.SaleOrder.Edit.Cost.DetailedPanel;

public class SaleOrderCostItemsDetailedPanelViewModelChannelFeesGroup : BaseViewModel
{
    private ObservableCollection<CommissionDetailItem> _channelFees;

    public SaleOrderCostItemsDetailedPanelViewModelChannelFeesGroup(
        NavigationManager navigationManager, 
        Messenger messenger, 
        ViewParams viewParams) : 
        base(navigationManager, messenger, viewParams)
    {
    }

    public ObservableCollection<CommissionDetailItem> ChannelFees
    {
        get => _channelFees;
        set
        {
            _channelFees = value;
            RaisePropertyChanged(() => ChannelFees);
        }
    }
}
