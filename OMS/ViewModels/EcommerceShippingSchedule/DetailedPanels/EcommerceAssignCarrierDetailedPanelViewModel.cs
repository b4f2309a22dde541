/*
 * Holds the choices of a carrier assignment and sends them in one call on save. FillData sets the
 * channels and the ship order ids. Carriers are searched by name page by page. Choosing a carrier
 * clears the service and package type and rebuilds the package type list for that carrier's type,
 * and services are searched only within the chosen carrier. Saving needs at least one ship order
 * and a carrier with an Id; the service and the package type are optional and go as null when left
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models.EcommerceShippingSchedule;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Packing.ECommerce.FedEx;
using OMS.Models.Shared.Packing.ECommerce.UPS;
using OMS.Models.Shared.Packing.ECommerce.USPS;
using OMS.Models.Shared.ServiceType;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels
{
    /// <summary>
    /// The assign carrier dialog of the e-commerce shipping schedule: the carrier chosen, with the
    /// service and package type when chosen, is assigned to the ship orders of the selected sale
    /// orders in the schedule's bucket, and the dialog closes with a true result.
    /// </summary>
    public class EcommerceAssignCarrierDetailedPanelViewModel : BaseViewModel
    {
        private readonly CarrierService _carrierService;
        private readonly ECommerceServiceTypeService _serviceTypeService;
        private readonly EcommerceShippingScheduleService _eCommerceShippingScheduleService;

        private IList<NameDto> _channels = new List<NameDto>();
        /// <summary>
        /// Starts empty rather than null so CanSave can read Count before FillData is called.
        /// </summary>
        private IList<long> _shipOrderIds = new List<long>();
        /// <summary>
        /// Stays null until the first search; a search with Skip 0 replaces the collection, later
        /// pages are appended to it.
        /// </summary>
        private ObservableRangeCollection<CarrierDto> _carriers;
        private CarrierDto _selectedCarrier;
        private ObservableRangeCollection<ECommerceServiceTypeDto> _services;
        private ECommerceServiceTypeDto _selectedService;
        private IList<NameDto> _packageTypes;
        private NameDto _selectedPackageType;

        public EcommerceAssignCarrierDetailedPanelViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams,
            CarrierService carrierService, ECommerceServiceTypeService serviceTypeService, EcommerceShippingScheduleService eCommerceShippingScheduleService)
            : base(navigationManager, messenger, viewParams)
        {
            _carrierService = carrierService;
            _serviceTypeService = serviceTypeService;
            _eCommerceShippingScheduleService = eCommerceShippingScheduleService;
        }

        /// <summary>
        /// The filter's Skip tells a first page from a further one, in both searches.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCarriersByNameCommand => GetAsyncCommand(() => SearchCarriersByNameCommand, SearchCarriersByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchServicesByNameCommand => GetAsyncCommand(() => SearchServicesByNameCommand, SearchServicesByName);

        public AsyncDelegateCommand<Window> SaveCommand => GetAsyncCommand<AsyncDelegateCommand<Window>, Window>(() => SaveCommand, Save, CanSave);

        /// <summary>
        /// The schedule's channels, as the dialog was opened with them.
        /// </summary>
        public IList<NameDto> Channels => _channels;

        public ObservableRangeCollection<CarrierDto> Carriers
        {
            get => _carriers;
            set { _carriers = value; RaisePropertyChanged(() => Carriers); }
        }

        public CarrierDto SelectedCarrier
        {
            get => _selectedCarrier;
            // Setting the carrier again, even to the same one, still clears the service and
            // package type and rebuilds the package type list.
            set
            {
                _selectedCarrier = value;
                RaisePropertyChanged(() => SelectedCarrier);
                // The service and the package type belong to the carrier, so they start over.
                SelectedService = null;
                SelectedPackageType = null;
                // Runs after SelectedPackageType is cleared, so the new list never shows a choice
                // kept from the old carrier.
                LoadPackageTypes();
            }
        }

        public ObservableRangeCollection<ECommerceServiceTypeDto> Services
        {
            get => _services;
            set { _services = value; RaisePropertyChanged(() => Services); }
        }

        public ECommerceServiceTypeDto SelectedService
        {
            get => _selectedService;
            set { _selectedService = value; RaisePropertyChanged(() => SelectedService); }
        }

        public IList<NameDto> PackageTypes
        {
            get => _packageTypes;
            set { _packageTypes = value; RaisePropertyChanged(() => PackageTypes); }
        }

        public NameDto SelectedPackageType
        {
            get => _selectedPackageType;
            set { _selectedPackageType = value; RaisePropertyChanged(() => SelectedPackageType); }
        }

        /// <summary>
        /// The schedule's channels and the ship orders the carrier goes to.
        /// </summary>
        public void FillData(IList<NameDto> channels, IList<long> shipOrderIds)
        {
            _channels = channels ?? new List<NameDto>();
            _shipOrderIds = shipOrderIds ?? new List<long>();
            RaisePropertyChanged(() => Channels);
        }

        private async Task<bool> SearchCarriersByName(SearchFilterModel filter)
        {
            // The whole page is read into a list first, so it can be both stored and tested for
            // rows.
            var carriers = (await _carrierService.Search(filter.GetNameFilter(), null)).ToList();

            // Example: Skip 0 with 20 rows makes a new collection of 20; a next call with Skip 20
            // and 5 rows gives 25.
            if (filter.Skip == 0)
                Carriers = new ObservableRangeCollection<CarrierDto>(carriers);
            else
                Carriers.AddRange(carriers);

            // Returns whether this page found any carriers.
            return carriers.Any();
        }

        /// <summary>
        /// Services depend on the carrier: with no carrier chosen the search finds nothing and
        /// leaves Services as they are.
        /// </summary>
        private async Task<bool> SearchServicesByName(SearchFilterModel filter)
        {
            if (SelectedCarrier?.Id == null)
            {
                return false;
            }

            // The check above makes Id.Value readable here; services are always searched within
            // one carrier.
            var services = await _serviceTypeService.Search(filter.GetNameFilter(), SelectedCarrier.Id.Value);

            if (filter.Skip == 0)
                Services = new ObservableRangeCollection<ECommerceServiceTypeDto>(services);
            else
                Services.AddRange(services);

            return services.Any();
        }

        /// <summary>
        /// An empty entry comes first, so the package type can be cleared; USPS, FedEx and UPS
        /// add their package types, with the enum value as the Id.
        /// </summary>
        private void LoadPackageTypes()
        {
            // The empty entry has no Id, so picking it sends a null package type on save.
            var packageTypes = new List<NameDto> { new NameDto() };

            // Any other carrier type, or no carrier at all, leaves only the empty entry.
            switch (SelectedCarrier?.Type)
            {
                case CarrierType.USPSClassic:
                    // The Id is the enum's numeric value, which Save casts back to int?.
                    packageTypes.AddRange(Enum.GetValues(typeof(UspsPackageType)).OfType<UspsPackageType>().Select(x => new NameDto { Id = (long)x, Name = x.GetDisplayName() }));
                    break;
                case CarrierType.FedEx:
                    packageTypes.AddRange(Enum.GetValues(typeof(FedExPackingType)).OfType<FedExPackingType>().Select(x => new NameDto { Id = (long)x, Name = x.GetDisplayName() }));
                    break;
                case CarrierType.UPS:
                    packageTypes.AddRange(Enum.GetValues(typeof(UpsPackageType)).OfType<UpsPackageType>().Select(x => new NameDto { Id = (long)x, Name = x.GetDisplayName() }));
                    break;
            }

            PackageTypes = packageTypes;
        }

        /// <summary>
        /// Only the carrier is required; the service and the package type may stay unset.
        /// </summary>
        private bool CanSave(Window window) => _shipOrderIds.Count > 0 && SelectedCarrier?.Id != null;

        private async Task<bool> Save(Window window)
        {
            // Example: a package type with Id 3 goes as 3, the empty entry or none as null.
            var saved = await _eCommerceShippingScheduleService.AssignCarrierAndService(
                _shipOrderIds,
                SelectedCarrier.Id!.Value,
                SelectedService?.Id,
                (int?)SelectedPackageType?.Id);

            // With no window the result is still returned, but no dialog result is set.
            if (saved && window != null)
            {
                window.DialogResult = true;
            }

            return saved;
        }
    }
}
