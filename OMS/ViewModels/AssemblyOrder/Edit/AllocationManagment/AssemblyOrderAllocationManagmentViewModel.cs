/*
 * Shows allocation details for the lines of an assembly order and lets the user choose each line's
 * allocation type. InitializeInternal reads the input model from ViewParams and builds one request
 * entry per order line. It loads allocation info from AllocationManagerService and creates one
 * line view model per returned record, matching records to input lines by index. Save copies the
 * chosen allocation types back onto the input lines and closes the window with them. For closed or
 * void orders it closes without a result. RefreshAllocationInfo runs the whole initialization
 * again.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.AssemblyOrder;
using OMS.Remote.Services;
using System.Collections.Generic; 
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Models.Shared.Base;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.Controls.Notification;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.AssemblyOrder.Edit.AllocationManagment;

public class AssemblyOrderAllocationManagmentViewModel : EditViewModel
{
    #region Fields

    private readonly AllocationManagerService _allocationManagerService;
    private readonly INotificationManager _notificationManager;
    private AssemblyOrderAllocationManagerInputModel _inputModel;
    private ObservableRangeCollection<AssemblyOrderAllocationManagmentItemViewModel> _items;
    private AssemblyOrderAllocationManagmentItemViewModel _selectedItem;
    /// <summary>
    /// False for Closed or Void orders. Such orders get a different available-quantity formula and
    /// return no lines from Save.
    /// </summary>
    private bool _isNotClosed;
    /// <summary>
    /// Index of the line the caller preselected, or -1 when none was given.
    /// </summary>
    private int _selectedIndex = -1;
    /// <summary>
    /// Ensures Save stops only once to point out a manual-allocation line.
    /// </summary>
    private bool _manualItemShown;

    #endregion Fields

    #region Constructors

    public AssemblyOrderAllocationManagmentViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        AllocationManagerService allocationManagerService,
        Messenger messenger,
        INotificationManager notificationManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _allocationManagerService = allocationManagerService;
        _notificationManager = notificationManager;
    }

    #endregion Constructors

    #region Public Properties

    public ObservableRangeCollection<AssemblyOrderAllocationManagmentItemViewModel> Items
    {
        get => _items;
        set => SetValue(ref _items, value);
    }

    public AssemblyOrderAllocationManagmentItemViewModel SelectedItem
    {
        get => _selectedItem;
        set => SetValue(ref _selectedItem, value);
    }

    public bool IsNotClosed
    {
        get => _isNotClosed;
        set => SetValue(ref _isNotClosed, value);
    }

    public AssemblyOrderAllocationManagerInputModel InputModel
    {
        get
        {
            // Cached after it is first found. While it is missing, ViewParams is checked again on
            // each read.
            if (_inputModel != null) return _inputModel;

            var input = ViewParams.Get<AssemblyOrderAllocationManagerInputModel>("CheckAvailabilityInputModel");

            if (input != null) _inputModel = input;

            return _inputModel;
        }
    }

    /// <summary>
    /// The "InputParameter" view parameter: the document id an opener hands to the screen it opens.
    /// </summary>
    public object InputParameter => ViewParams.Get<object>("InputParameter");

    /// <summary>
    /// Set by the lines when they reload the order themselves, so the reload does not count as an
    /// edit of the allocation.
    /// </summary>
    public bool IsDataChanged { get; set; }

    #endregion Public Properties

    #region Protected Methods

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        Items = new ObservableRangeCollection<AssemblyOrderAllocationManagmentItemViewModel>();
        IsNotClosed = InputModel.AssemblyOrderStatus != Shared.Common.Enums.AssemblyOrder.AssemblyOrderStatus.Closed &&
            InputModel.AssemblyOrderStatus != Shared.Common.Enums.AssemblyOrder.AssemblyOrderStatus.Void;

        var param = new List<AssemblyOrderItemAllocationParamModel>();

        foreach (var item in InputModel.Items)
        {
            var paramItem = new AssemblyOrderItemAllocationParamModel
            {
                AssemblyOrderItemId = item.Model.Id,
                ItemId = item.Model.Item.Id.Value,
                Ordered = item.Ordered ?? default,
                UnitOfMeasureId = item.Model.UnitOfMeasure?.Id
            };

            // Only existing lines (those with an Id) whose ordered quantity grew get IncreasedQty.
            // For example, OriginalQty 10 and Ordered 14 gives 4, while new lines and decreases
            // get none.
            if (item.Ordered.HasValue && item.OriginalQty.HasValue && item.Ordered.Value > item.OriginalQty.Value 
                && item.Model.Id.HasValue)
            {
                paramItem.IncreasedQty = item.Ordered.Value - item.OriginalQty.Value;
            }

            param.Add(paramItem);
        }

        if (InputModel.SelectedItem != null)
        {
            // IndexOf returns -1 when the selected line is not in the list, and the dialog then
            // falls back to the first line.
            _selectedIndex = InputModel.Items.IndexOf(InputModel.SelectedItem);
        }

        Wait(true);
        var allocationModels = await _allocationManagerService.LoadAssemblyOrderAllocationInfo(param, InputModel?.WarehouseId);

        // The i-th returned record is paired with the i-th request entry and the i-th input line,
        // so the loop relies on results coming back in request order.
        for (var i = 0; i < allocationModels.Count; i++)
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<AssemblyOrderAllocationManagmentItemViewModel>();
            item.ParentViewModel = this;
            item.Initialize();
            item.Model = allocationModels[i];
            item.Model.ItemId = param[i].ItemId;
            item.ItemViewModel = InputModel.Items[i];
            item.AllocationType = item.ItemViewModel.AllocationType;
            if (IsNotClosed)
            {
                // For open orders the value is the smaller of on-hand plus allocated and the
                // quantity on the order. For example, on hand 5 and allocated 3 gives 6 when the
                // order needs 6, and 8 when it needs 10. Closed or void orders use
                // QuantityAvailable plus allocated, with no cap.
                if (item.Model.QuantityOnHand + item.Model.SummaryAllocated > item.Model.QuantityOnAssemblyOrder)
                    item.QuantityAvailable = item.Model.QuantityOnAssemblyOrder;
                else
                    item.QuantityAvailable = item.Model.QuantityOnHand + item.Model.SummaryAllocated;
            }
            else
                item.QuantityAvailable = item.Model.QuantityAvailable + item.Model.SummaryAllocated;

            item.InitStatus();

            Items.Add(item);
        }

        if (_selectedIndex != -1)
        {
            SelectedItem = Items[_selectedIndex];
        }
        else
        {
            SelectedItem = Items.FirstOrDefault();
        }

        Wait(false);
        return true;
    }

    /// <summary>
    /// When the caller preselected no line and a Manual line exists, the first Save only selects
    /// that line and returns false, keeping the window open. The next Save goes on to close it.
    /// </summary>
    protected override Task<bool> Save(BaseChildControl window)
    {
        var result = new CloseParameter
        {
            IsCancel = false
        };

        if (IsNotClosed)
        {
            if (InputModel.SelectedItem == null)
            {
                var selectedItem = Items.FirstOrDefault(x => x.AllocationType == AllocationType.Manual);

                if (selectedItem != null && !_manualItemShown)
                {
                    _manualItemShown = true;
                    SelectedItem = selectedItem;
                    return Task.FromResult(false);
                }
            }

            for (var i = 0; i < Items.Count; i++)
            {
                // Copies by position, matching the order in which Items was built.
                InputModel.Items[i].AllocationType = Items[i].AllocationType;
            }

            result.Result = InputModel.Items;
        }

        // Closes with IsCancel false in both cases. Result is set only for orders that are not
        // closed.
        NavigationManager.CloseWindow(window, result);

        return Task.FromResult(true);
    }

    #endregion Protected Methods

    #region Public Methods

    /// <summary>
    /// Shows an error notification with the given title and text.
    /// </summary>
    public void ShowErrorNotification(string title, string message)
    {
        // The notification task is not awaited.
        _ = _notificationManager.ShowAsync(new NotificationContent
        {
            Title = title,
            Message = message,
            Type = NotificationType.Error
        });
    }

    /// <summary>
    /// Rebuilds Items from a fresh load. Because the method is async void, callers cannot await it.
    /// </summary>
    public async void RefreshAllocationInfo()
    {
        await Initialize();
    }

    #endregion Public Methods
}
