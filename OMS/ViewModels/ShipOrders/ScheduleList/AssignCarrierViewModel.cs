/*
 * Lets the user pick one carrier and assign it to a set of shipping schedules whose ids arrive
 * through view parameters. SearchCarriersCommand fills the carrier list page by page, and the
 * chosen row is bound to SelectedCarrier. SaveCommand stays disabled until a carrier is selected.
 * On save, one update request carries the carrier id and all schedule ids, and the hosting window
 * closes only after the service call completes.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Schedule.Shipping.Services;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.ShipOrders.ScheduleList
{
    public class AssignCarrierViewModel : BaseViewModel
    {
        private readonly CarrierService _carrierService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ShippingScheduleService _shippingScheduleService;
        private ObservableRangeCollection<CarrierDto> _carriers;
        private CarrierDto _selectedCarrier;

        public AssignCarrierViewModel(
            NavigationManager navigationManager, 
            Messenger messenger, 
            ViewParams viewParams,
            CarrierService carrierService, 
            NavigationExplorer navigationExplorer, 
            ShippingScheduleService shippingScheduleService)
            : base(navigationManager, messenger, viewParams)
        {
            _carrierService = carrierService;
            _navigationExplorer = navigationExplorer;
            _shippingScheduleService = shippingScheduleService;
        }

        public AsyncDelegateCommand<BaseChildControl> SaveCommand => GetAsyncCommand(() => SaveCommand, Save, CanSave);

        public AsyncDelegateCommand<SearchFilterModel> SearchCarriersCommand => 
            GetAsyncCommand(() => SearchCarriersCommand, SearchCarriers);

        public ObservableRangeCollection<CarrierDto> Carriers
        {
            get => _carriers;
            private set
            {
                _carriers = value;
                RaisePropertyChanged(() => Carriers);
            }
        }

        public CarrierDto SelectedCarrier { get => _selectedCarrier; set { _selectedCarrier = value; RaisePropertyChanged(() => SelectedCarrier); } }

        public IList<long> InputModel { get; set; }

        /// <summary>
        /// Reads the schedule ids stored under the key "Ids"; when that key holds no list of longs,
        /// InputModel keeps its previous value, which is null by default.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<IList<long>>("Ids"))
            {
                InputModel = ViewParams.Get<IList<long>>("Ids");
            }
        }

        private bool CanSave(BaseChildControl arg)
        {
            return SelectedCarrier != null;
        }

        /// <summary>
        /// Builds a single request for every given schedule, so all of them get the same carrier. A
        /// WindowUiValidationException makes the command report false and leaves the window open;
        /// no other exception is caught here.
        /// </summary>
        private async Task<bool> Save(BaseChildControl window)
        {
            var shippingSchedulesUpdateCarrierDto = new ShippingSchedulesUpdateCarrierDto
            {
                CarrierId = SelectedCarrier.Id.Value,
                ShippingScheduleIds = InputModel.ToList()
            };

            try
            {
                await _shippingScheduleService.UpdateCarrier(shippingSchedulesUpdateCarrierDto);
                window.Close();
                return true;
            }
            catch (WindowUiValidationException)
            {
                return false;
            }
        }

        private async Task<bool> SearchCarriers(SearchFilterModel filter)
        {
            var carriers = await _carrierService.Search(filter.GetNameFilter(), null);

            // A Skip of 0 starts a new search and replaces the whole list. Any later page is
            // appended to the existing Carriers, so it relies on an earlier Skip 0 call having
            // created the collection.
            if (filter.Skip == 0)
            {
                Carriers = new ObservableRangeCollection<CarrierDto>(carriers);
            }
            else
            {
                Carriers.AddRange(carriers);
            }

            // The result only tells whether this call brought back any carriers.
            return carriers.Any();
        }
    }
}
