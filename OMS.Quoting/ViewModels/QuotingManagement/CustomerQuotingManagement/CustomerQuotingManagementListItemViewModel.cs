/*
 * Wraps one customer quoting record as a list row. Every exposed value is read straight from Model
 * on each access, so the row shows whatever model it was last given and caches nothing.
 */
using OMS.Quoting.Models.QuotingManagement;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;

namespace OMS.Quoting.ViewModels.QuotingManagement.CustomerQuotingManagement;

public class CustomerQuotingManagementListItemViewModel : EditViewModel<QuotingManagementBaseModel>, IBaseListItemModel, IIdModel
{
    public CustomerQuotingManagementListItemViewModel(IValidationManager validationManager, ViewParams viewParams, OMS.ViewModels.Core.Navigation.NavigationManager navigationManager, Messenger messenger) :
        base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    /// <summary>
    /// Id is read from Model, and the setter throws, so a row's identity can't be changed through
    /// IIdModel.
    /// </summary>
    public long? Id { get => Model.Id; set => throw new NotSupportedException(); }
    public string CustomerName => Model.CustomerName;
    public string CustomerDisplayName => Model.CustomerDisplayName;
    public DateTime? DeliveryDateTime => Model.DeliveryDateTime;
    public string MessageToVendor => Model.MessageToVendor;
}
