using System.Threading.Tasks;
using MireDex.Client.Utils;
using MireDex.Common.IoC;
using OMS.Domain.Models.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;

namespace OMS.ViewModels.Dictionary.SalesRepresentative
{
    /// <summary>
    /// Opens the new-vendor form prefilled with the typed name, as the order screens do.
    /// </summary>
    public static class VendorHelper
    {
        /// <summary>
        /// Returns the saved vendor as a list entry, or null when the form was cancelled.
        /// </summary>
        public static Task<VendorListDto> CreateNewVendor(string vendorName)
        {
            var viewParams = IocContainerProvider.Instance.Resolve<ViewParams>();
            viewParams["Id"] = null;
            viewParams["AddNewSearch"] = vendorName;

            var navigationExplorer = IocContainerProvider.Instance.Resolve<NavigationExplorer>();
            if (navigationExplorer.ShowVendorEditDialog().GetOutputResult<VendorModel>() is not { } vendor)
            {
                return Task.FromResult<VendorListDto>(null);
            }

            return Task.FromResult(new VendorListDto
            {
                Id = vendor.Id,
                Name = vendor.DisplayName
            });
        }
    }
}
