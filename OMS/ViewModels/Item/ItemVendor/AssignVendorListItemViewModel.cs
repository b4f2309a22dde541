/*
 * Supplies the concrete row type that the vendor-linking panel resolves from the dependency
 * container. It fixes the model type to LinkedItemVendorModelBase and passes every dependency
 * straight to the generic base, adding no behavior of its own.
 */
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Models.VendorItems;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Item.ItemVendor
{
    public class AssignVendorListItemViewModel : LinkedItemVendorItemBaseViewModel<LinkedItemVendorModelBase>
    {
        public AssignVendorListItemViewModel(IValidationManager validationManager, ViewParams viewParams, VendorService vendorService,
            NavigationExplorer navigationExplorer, NavigationManager navigationManager, Messenger messenger, VendorItemGroupService vendorItemGroupService)
            : base(validationManager, viewParams, vendorService, navigationExplorer, navigationManager, messenger, vendorItemGroupService)
        { }
    }
}
