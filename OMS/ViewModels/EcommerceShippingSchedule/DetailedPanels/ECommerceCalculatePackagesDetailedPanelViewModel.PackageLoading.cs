/*
 * Loads the package calculation info for a list of ship order ids and presents each package as its
 * own child view model. InitData passes its parameter to the service, then wraps every returned
 * package in a child resolved from the dependency container. Each child gets this panel as its
 * parent and the package as its model, and is initialized before the next one is created. The
 * finished children are published in a single assignment to Packages. Clearing replaces the
 * collection with an empty one.
 */
using OMS.Remote.Services.ECommerce;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels
{
    public class ECommerceCalculatePackagesDetailedPanelViewModel : DetailedPanelViewModel
    {
        private readonly EcommerceShippingScheduleService _eCommerceShippingScheduleService;
        private ObservableRangeCollection<ECommerceCalculatePackagesDetailedPanelPackageViewModel> _packages;

        public ECommerceCalculatePackagesDetailedPanelViewModel(IValidationManager validationManager,
                ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
                EcommerceShippingScheduleService eCommerceShippingScheduleService) : base(validationManager,
                        viewParams, navigationManager, messenger)
        {
            _eCommerceShippingScheduleService = eCommerceShippingScheduleService;
        }

        // =========================================================== Bindings

        public ObservableRangeCollection<ECommerceCalculatePackagesDetailedPanelPackageViewModel> Packages
        {
            get { return _packages; }
            // Change notification is raised only when the whole collection is replaced, which is
            // what both InitData and ClearDataInternal do.
            private set { _packages = value; RaisePropertyChanged(() => Packages); }
        }


        // ============================================================= Events

        protected override async Task InitData(object param)
        {
            // Get packages for current order
            var calculatedPackages = await _eCommerceShippingScheduleService.LoadOrderPackagesCalculationInfo(
                    param as IList<long>);

            // Packages are built in a local list first, so bound views never see a half-filled
            // collection.
            var packages = new List<ECommerceCalculatePackagesDetailedPanelPackageViewModel>();
            foreach (var calculatedPackage in calculatedPackages)
            {
                // Packages are set up one at a time: each awaited Initialize finishes before the
                // next package is resolved.
                var package = DependencyLocatorBase.DependencyContainer.Resolve<ECommerceCalculatePackagesDetailedPanelPackageViewModel>();
                package.ParentViewModel = this;
                package.Model = calculatedPackage;
                await package.Initialize();
                packages.Add(package);
            }

            // Assigning once raises a single PropertyChanged for Packages, rather than one
            // notification for each package.
            Packages = new ObservableRangeCollection<ECommerceCalculatePackagesDetailedPanelPackageViewModel>(packages);
        }

        protected override void ClearDataInternal()
        {
            // After clearing, Packages is an empty collection rather than null.
            Packages = new();
        }
    }
}
