using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels
{
    /// <summary>
    /// The assign total weight dialog of the e-commerce shipping schedule: the weight entered is
    /// saved as the total weight of the selected ship orders, and the dialog closes with a true
    /// result.
    /// </summary>
    public class AssignTotalWeightEcommerceDetailedPanelViewModel : BaseViewModel
    {
        private readonly ShipOrderService _shipOrderService;

        private IList<long> _shipOrderIds = new List<long>();
        private decimal? _totalWeight;

        public AssignTotalWeightEcommerceDetailedPanelViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams,
            ShipOrderService shipOrderService) : base(navigationManager, messenger, viewParams)
        {
            _shipOrderService = shipOrderService;
        }

        public AsyncDelegateCommand<Window> SaveCommand => GetAsyncCommand<AsyncDelegateCommand<Window>, Window>(() => SaveCommand, Save, CanSave);

        public decimal? TotalWeight
        {
            get => _totalWeight;
            set
            {
                _totalWeight = value;
                RaisePropertyChanged(() => TotalWeight);
            }
        }

        /// <summary>
        /// The ship orders the weight goes to, and the weight the dialog starts with.
        /// </summary>
        public void FillData(IList<long> shipOrderIds, decimal totalWeight)
        {
            _shipOrderIds = shipOrderIds ?? new List<long>();
            TotalWeight = totalWeight;
        }

        private bool CanSave(Window window) => _shipOrderIds.Count > 0 && TotalWeight != null;

        private async Task<bool> Save(Window window)
        {
            var saved = await _shipOrderService.AssignOrderTotalWeight(_shipOrderIds, TotalWeight);

            if (saved && window != null)
            {
                window.DialogResult = true;
            }

            return saved;
        }
    }
}
