/*
 * Presents one vendor quoting record as a list row, reading every value from Model. It adds one
 * piece of local state, IsOpenPopup, which ShowRequests toggles so the view can show or hide the
 * row's vendor requests.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq;
using OMS.Quoting.Models;
using OMS.Quoting.Models.Enums;
using OMS.Quoting.Models.QuotingManagement;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;

namespace OMS.Quoting.ViewModels.QuotingManagement.VendorQuotingManagement;

public class VendorQuotingManagementListItemViewModel : EditViewModel<VendorQuotingManagementModel>, IBaseListItemModel, IIdModel
{
    private bool _isOpenPopup;

    public VendorQuotingManagementListItemViewModel(IValidationManager validationManager, ViewParams viewParams, OMS.ViewModels.Core.Navigation.NavigationManager navigationManager, Messenger messenger) :
        base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public DelegateCommand ShowRequestsCommand => GetCommand(() => ShowRequestsCommand, ShowRequests);

    /// <summary>
    /// The setter throws, so Id stays tied to Model.
    /// </summary>
    public long? Id { get => Model.Id; set => throw new NotSupportedException(); }
    public string CustomerName => Model.CustomerName;
    public string CustomerDisplayName => Model.CustomerDisplayName;

    public List<VendorQuoteRequestModel> Vendors => Model.Vendors;
    public string VendorName => Model.VendorName;
    public string CountOfQuotes => Model.CountOfQuotes;
    /// <summary>
    /// Built by DateFromToHelper from the exact time, the from/to bounds, the frame type and the
    /// delivery message, and recomputed on every read.
    /// </summary>
    public string DeliveryDateTime => DateFromToHelper.GetDateAndTime(Model.DeliveryDateTime, Model.DeliveryDateTimeFrom, Model.DeliveryDateTimeTo, Model.DeliveryDateTimeFrameType, Model.DeliveryDateMessage);
    public string MessageToVendor => Model.MessageToVendor;

    public bool IsOpenPopup
    {
        get => _isOpenPopup;
        set => SetProperty(() => IsOpenPopup, ref _isOpenPopup, value);
    }

    public void ShowRequests()
    {
        // Flips the flag, so a first call opens the popup and a second call closes it.
        IsOpenPopup = !IsOpenPopup;
    }
}
