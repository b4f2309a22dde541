/*
 * Edits one credited order line in the vendor credit dialog, wrapping a
 * CreateVendorCreditByCustomerCreditItemModel whose vendor, labels and delivery flag are read
 * straight from the model. The parent dialog sets Model, awaits Initialize, and on save collects
 * Model, so edits here reach the request only through that shared model object. Its vendor picker
 * uses a paged name search over active vendors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Remote.Services;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.CreateVendorCreditDialog;

public class PointOfSaleCreateVendorCreditItemDialogViewModel : EditViewModel<OMS.Models.Shared.VendorCredit.Create.CreateVendorCreditByCustomerCreditItemModel>
{
    #region Fields
    private readonly VendorService _vendorService;
    private ObservableRangeCollection<OMS.Models.Shared.Vendor.VendorListDto> _vendors;

    #endregion

    #region Constructors
    public PointOfSaleCreateVendorCreditItemDialogViewModel(
        IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, VendorService vendorService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _vendorService = vendorService;
    }
    #endregion

    #region Commands

    public AsyncDelegateCommand<Domain.Models.Filter.SearchFilterModel> SearchVendorsByNameCommand =>
        GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

    #endregion

    #region Properties

    /// <summary>
    /// The setter raises no notification, so SearchVendorsByName raises it after replacing the
    /// list.
    /// </summary>
    public ObservableRangeCollection<OMS.Models.Shared.Vendor.VendorListDto> Vendors
    {
        get => _vendors;
        set => _vendors = value;
    }

    /// <summary>
    /// These read-only views expose the wrapped model, so they reflect whatever is stored in Model.
    /// </summary>
    public OMS.Models.Shared.Vendor.VendorListDto Vendor => Model.Vendor;
    public List<OMS.Models.Shared.Dictionaries.Label.LabelDto> SelectedLabels => Model.Labels;

    public bool RequestDelivery => Model.RequestDelivery;

    #endregion
    #region Helpers

    /// <summary>
    /// With Skip 0 the list is replaced and announced; later pages are appended. Returns false when
    /// a page yields no vendors.
    /// </summary>
    private async Task<bool> SearchVendorsByName(Domain.Models.Filter.SearchFilterModel filter)
    {
        var vendors = await _vendorService.SearchVendors(
            OMS.Models.Shared.Filter.Vendor.VendorBaseFilter.FromNameFilter(
                filter.GetNameFilter(),
                Shared.Common.Enums.ActiveState.Active
            )
        );

        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<OMS.Models.Shared.Vendor.VendorListDto>(vendors);
            RaisePropertyChanged(() => Vendors);
        }
        else
        {
            Vendors.AddRange(vendors);
        }

        return vendors.Any();
    }
    #endregion
}
