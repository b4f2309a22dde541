/*
 * Backs a dialog shown when some selected sale orders are on hold, listing the held ones and
 * offering to add only the ready ones. Held orders arrive in "InputModel" and the ready count in
 * "InputParameter"; InitializeInternal turns each held order into a display row and sets the
 * counts behind the subtitle, button text and two star-sized bars. Add closes the dialog with true
 * only when at least one order is ready, and cancel closes it with false.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Schedule.Shipping;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.ShipOrders.Dialogs.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.ShipOrders.Dialogs;

public class CreditHoldRouteViewModel : BaseViewModel
{
    private ObservableRangeCollection<HeldOrderDisplayModel> _heldOrders;
    private int _readyCount;
    private bool _canAddReady;
    private IList<ShipOrderScheduleListItemModel>? _inputHeldOrders;
    private int _inputReadyCount;

    public CreditHoldRouteViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : base(navigationManager, messenger, viewParams)
    {
    }

    public DelegateCommand AddCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => AddCommand, Add);

    public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

    public ObservableRangeCollection<HeldOrderDisplayModel> HeldOrders
    {
        get { return _heldOrders; }
        private set
        {
            if (!Set(ref _heldOrders, value)) return;
            // HeldCount, TotalCount, Subtitle and HeldBarWidth are computed from HeldOrders with
            // no setters of their own, so each change here raises them too; ReadyCount's setter
            // does the same for the properties that read it.
            RaisePropertyChanged(nameof(HeldOrders));
            RaisePropertyChanged(nameof(HeldCount));
            RaisePropertyChanged(nameof(TotalCount));
            RaisePropertyChanged(nameof(Subtitle));
            RaisePropertyChanged(nameof(HeldBarWidth));
        }
    }

    public int ReadyCount
    {
        get { return _readyCount; }
        private set
        {
            if (!Set(ref _readyCount, value)) return;
            RaisePropertyChanged(nameof(ReadyCount));
            RaisePropertyChanged(nameof(AddButtonText));
            RaisePropertyChanged(nameof(TotalCount));
            RaisePropertyChanged(nameof(Subtitle));
            RaisePropertyChanged(nameof(ReadyBarWidth));
        }
    }

    public string AddButtonText => $"Add {ReadyCount}, Skip On Hold";

    public bool CanAddReady
    {
        get { return _canAddReady; }
        private set
        {
            if (!Set(ref _canAddReady, value)) return;
            RaisePropertyChanged(nameof(CanAddReady));
        }
    }

    public int HeldCount => HeldOrders?.Count ?? 0;
    /// <summary>
    /// Example: 3 held rows and 7 ready orders give TotalCount 10 and the subtitle "10 Sale Orders
    /// selected".
    /// </summary>
    public int TotalCount => HeldCount + ReadyCount;

    public string Subtitle => $"{TotalCount} Sale Orders selected";

    /// <summary>
    /// Star widths split the bar by proportion: with 7 ready and 3 held, the ready part takes 70
    /// percent of the width.
    /// </summary>
    public GridLength ReadyBarWidth => new GridLength(ReadyCount, GridUnitType.Star);
    public GridLength HeldBarWidth => new GridLength(HeldCount, GridUnitType.Star);

    protected override void InitViewParamsInternal()
    {
        _inputHeldOrders = ViewParams.Get<IList<ShipOrderScheduleListItemModel>>("InputModel");
        _inputReadyCount = ViewParams.Get<int>("InputParameter");
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // A null held list yields no rows. The customer falls back from the display name to the
        // customer's name, and the reason uses the route block text first, then the manual hold
        // text, then a message built from the hold reason.
        HeldOrders = new ObservableRangeCollection<HeldOrderDisplayModel>(
            (_inputHeldOrders ?? new List<ShipOrderScheduleListItemModel>()).Select(x => new HeldOrderDisplayModel
            {
                SourceOrderName = x.SourceOrder?.Name,
                ShipOrderName = x.ShipOrder?.Name,
                CustomerDisplayName = !string.IsNullOrEmpty(x.CustomerDisplayName) ? x.CustomerDisplayName : x.Customer?.Name,
                ReasonText = !string.IsNullOrEmpty(x.RouteBlockReasonText) ? x.RouteBlockReasonText :
                             !string.IsNullOrEmpty(x.ManualHoldOnReasonText) ? x.ManualHoldOnReasonText :
                             x.HoldOnReason.FormLogMessagePart()
            }));

        ReadyCount = _inputReadyCount;
        // With no ready orders Add does nothing, leaving only cancel to close the dialog.
        CanAddReady = _inputReadyCount > 0;

        return true;
    }

    private void Add(BaseDialogContent? dialog)
    {
        if (!CanAddReady) return;
        dialog?.DialogContainer.SetResult(true);
    }

    private void CancelDialog(BaseDialogContent? dialog)
    {
        dialog?.DialogContainer.SetResult(false);
    }
}
