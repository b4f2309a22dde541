/*
 * Lets the user flag the selected schedule row as needing attention, clear that flag, or load
 * every row and select them all. Flagging sends the row's id and document type to a dialog through
 * ViewParams, while clearing calls the attention-needed service directly. Either action reloads
 * the attention-needed reasons and then refreshes the list, but only after a successful result.
 */
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Schedule.Common;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.SaleOrder;
using OMS.Quoting.Models;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Payment;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.UserControls.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.ShipOrders.ScheduleList.Models;
using System.Linq.Expressions;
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
        if (SelectedModel?.Id is not null)
        {
            // The dialog reads its target from ViewParams["Id"], so this must be set before it
            // opens. The document type falls back to ShipOrder when the row has no model.
            ViewParams["Id"] = new IdTypeModel(SelectedModel.Id.Value, SelectedModel.Model?.DocumentType ?? BusinessObjectType.ShipOrder);
            // A null dialog result leaves the list as it is.
            if (await (new DialogControl<AttentionNeededReasonDto>(typeof(MarkAttentionNeededDialog))).ShowDialog() is not null)
            {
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
            // A false result skips both reloads.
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
    public async Task LoadAllData()
    {
        try
        {
            // The flag stays set only for the duration of this refresh. The finally block clears
            // it even if the refresh throws.
            _loadingAll = true;
            await RefreshDataInternal(false);
            // Selection is applied after the reload completes, so it covers the newly loaded rows.
            SelectAll = true;
        }
        finally
        {
            _loadingAll = false;
        }
    }
    #endregion
}
