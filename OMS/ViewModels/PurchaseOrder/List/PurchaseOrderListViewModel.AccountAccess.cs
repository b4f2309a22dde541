/*
 * Handles two row actions on the purchase order list that end by refreshing the list.
 * MarkNoAttentionNeeded clears the attention-needed reason of the selected order through a service
 * and then reloads the reasons and the list data. AccountGotAccess opens the customer account
 * verification dialog for a row and, if the dialog returns override details, sends them to the
 * purchase order service and removes the row on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32;
using OMS.ViewModels.Core.Base;
using OMS.Domain.Base;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Remote.Services;
using OMS.View.Core.Enums;
using OMS.View.Core.Models;
using OMS.Client.Data;
using MireDex.Client.Commands;
using OMS.Domain.Enums;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Customer.CustomerAccountVerification;
using OMS.Models.Shared;

namespace OMS.ViewModels.PurchaseOrder.List
{
    public partial class PurchaseOrderListViewModel : ListViewModel<PurchaseOrderListItemModel, PurchaseOrderFilter, PurchaseOrderListItemViewModel>, IListViewModelWithStatuses
    {
        async Task MarkNoAttentionNeeded()
        {
            // The && short-circuits, so the service is not called unless the selected model has an
            // Id.
            if (SelectedModel?.Id.HasValue == true && await _attentionNeededReasonService.MarkNoAttentionNeeded(new IdTypeModel(SelectedModel.Id.Value, BusinessObjectType.PurchaseOrder)))
            {
                SelectedModel.AttentionNeededReasonId = null;
                SelectedModel.AttentionNeededReasonDescription = null;
                // The reason list is reloaded before the list data is refreshed.
                await LoadAttentionNeededReasons();
                await RefreshData();
            }
        }

        /// <summary>
        /// The busy state is turned on here and turned off on every path that leaves the method.
        /// </summary>
        private async Task AccountGotAccess(PurchaseOrderListItemViewModel selectedItem)
        {
            if (selectedItem?.Id != null)
            {
                Wait(true);

                // The first customer of the row is used, and if there are no customers, CustomerId
                // is 0.
                ViewParams["InputParameter"] = new CustomerAccountVerificationInputModel()
                {
                    CustomerId = selectedItem.Customers?.FirstOrDefault()?.Id ?? 0,
                    OrderId = selectedItem.Id,
                    OrderNumber = selectedItem.PONumber,
                    Type = BusinessObjectType.PurchaseOrder,
                    OpenFromTheList = true
                };

                var result = _navigationExplorer.ShowCustomerAccountVerificationDialog();
                if (result.Result == true)
                {
                    var getCustomerAccountVerificationComplete = result.GetOutputResult<DialogResult>();
                    // A dialog result without output turns off the busy state and returns without
                    // refreshing the list.
                    if (getCustomerAccountVerificationComplete == null)
                    {
                        Wait(false);

                        return;
                    }

                    var info = getCustomerAccountVerificationComplete.GetOutputResult<HoldedOrderAdminOverrideInfoDto>();
                    if (info != null)
                    {
                        // The override is tied to the row's own order Id before it is sent to the
                        // service.
                        info.Id = selectedItem.Id.Value;

                        var resultOfSave = await _purchaseOrderService.Override(info);

                        if (resultOfSave)
                        {
                            Items.Remove(selectedItem);
                        }
                    }
                }

                // This point is also reached when the dialog is cancelled or gives no override
                // details, so the list is refreshed in those cases too.
                Wait(false);
                await RefreshData();
            }
        }
    }
}
