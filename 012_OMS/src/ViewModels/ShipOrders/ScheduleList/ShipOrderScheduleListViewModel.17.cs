using MireDex.Client.Utils;
using OMS.Controls.Dialogs;
using OMS.Core.Contants.RequestDocument.MessageFilters;
using OMS.Core.Models.BulkOrderRequests;
using OMS.Core.Models.BulkOrderRequests.Common;
using OMS.Core.Models.BulkOrderRequests.Common.MessageFilters;
using OMS.Dictionaries;
using OMS.Domain.Models.ShipOrders;
using OMS.Managers.Core.ErrorsAndAttentionNeeded;
using OMS.Models.Receiving.ReceiverItemSchedules.Columns;
using OMS.Models.Schedule.Base;
using OMS.Models.Schedule.Common;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.RequestDocument;
using OMS.Models.Shared.Dictionaries.User;
using OMS.Models.Shared.Dictionaries.User.Conversions;
using OMS.Models.Shared.Products.Vendor.Requests;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.SaleOrder;
using OMS.Quoting.Models;
using OMS.Reports.Common;
using OMS.Reports.DataSources.ShipOrders.ShipOrderPackSlips;
using OMS.Reports.DataSources.ShippingLabel;
using OMS.Reports.DataSources.ShippingLabel.PalletAddressLabel;
using OMS.Reports.DataSources.ShippingLabel.ShipOrderShippingLabels;
using OMS.Reports.Models.Tasks;
using OMS.Reports.Property;
using OMS.Reports.Reports.PrintPreviewReport;
using OMS.Reports.Reports.ShipOrderScheduleListReport;
using OMS.Reports.Reports.ShipOrders.ShippingLabelReport;
using OMS.Remote.ControllerFactory;
using OMS.Remote.Services.Customers;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Payment;
using OMS.Remote.Services.ShipOrderSchedule;
using OMS.Remote.Services.Users;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.UserControls.Dialogs;
using OMS.UserControls.ShipOrders;
using OMS.UserControls.ShipOrders.Manifest;
using OMS.UserControls.ShipOrders.Schedule;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Helpers;
using OMS.View.Core.Navigation;
using OMS.View.Core.ParameterObjects;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Customers;
using OMS.ViewModels.CustomOrders;
using OMS.ViewModels.Dictionaries.Pallets;
using OMS.ViewModels.Dictionaries.User;
using OMS.ViewModels.Interfaces;
using OMS.ViewModels.Products.Vendor.Requests;
using OMS.ViewModels.Quote.Common;
using OMS.ViewModels.ShipOrders.PackSlips;
using OMS.ViewModels.ShipOrders.Packing;
using OMS.ViewModels.ShipOrders.ReleaseRequests;
using OMS.ViewModels.ShipOrders.ReleaseRequests.Models;
using OMS.ViewModels.ShipOrders.ScheduleList.Models;
using OMS.ViewModels.ShipOrders.Warehouse;
using OMS.ViewModels.Yard;
using OMS.ViewModels.Yard.Appointment;
using System.Linq.Expressions;
using WpfAsmxExchangeController;
using WpfAsmxExchangeController.Models;
using ZXing;
using ZXing.QrCode;
using ZXing.Rendering;
using Path = System.IO.Path;

namespace OMS.ViewModels.ShipOrders.ScheduleList;

[RegisterInOMSContainer]
public partial class ShipOrderScheduleListViewModel : SelectableListViewModel<ShipOrderScheduleListItemModel, ShippingScheduleFilter, ShipOrderScheduleListItemViewModel>, IListViewModelWithStatuses
{
    #region Public Methods
    #region MarkAttentionNeeded
    public async Task MarkAttentionNeeded()
    {
        // With no selection, or a selection without an Id, this does nothing.
        if (SelectedModel?.Id is not null)
        {
            // The id goes into ViewParams before the dialog opens. A missing Model falls back to
            // ShipOrder as the document type.
            ViewParams["Id"] = new IdTypeModel(SelectedModel.Id.Value, SelectedModel.Model?.DocumentType ?? BusinessObjectType.ShipOrder);
            // A null dialog result means nothing was saved, so nothing is reloaded.
            if (await (new DialogControl<AttentionNeededReasonDto>(typeof(MarkAttentionNeededDialog))).ShowDialog() is not null)
            {
                // Reasons are reloaded before the list so both reflect the new flag.
                await LoadAttentionNeededReasons();
                await RefreshData();
            }
        }
    }
    #endregion
    #region MarkNoAttentionNeeded
    public async Task MarkNoAttentionNeeded()
    {
        if (SelectedModel?.Id is not null)
        {
            var result = await _attentionNeededReasonService
                .MarkNoAttentionNeeded(new IdTypeModel(SelectedModel.Id.Value, SelectedModel.Model?.DocumentType ?? BusinessObjectType.ShipOrder));
            // On false the flag is unchanged and the list is left as it is.
            if (result)
            {
                await LoadAttentionNeededReasons();
                await RefreshData();
            }
        }
    }
    #endregion
    #endregion

    #region AllSelected
    private bool _loadingAll;
    public async Task AllSelected()
    {
        try
        {
            // The flag stays set only while the full reload runs, and finally clears it even if
            // the reload throws, so a failure never leaves it stuck on.
            _loadingAll = true;
            await RefreshDataInternal(false);
            // Selection is applied only after the reload completes, so it covers the rows just
            // loaded rather than the previous ones.
            SelectAll = true;
        }
        finally
        {
            _loadingAll = false;
        }
    }
    #endregion
}
