/*
 * Backs one item of the pallet reassignment dialog: it holds how much of a transfer order item's
 * quantity is being decreased and a list of row view models that spread that quantity over
 * pallets. SetData loads the item and any saved reassignments, the row commands add or remove
 * rows, and GeneratePallet replaces all rows with a server prediction matched against a pallet
 * search. After each row change ValidateAssignedQty rechecks the total and asks the parent dialog
 * to re-query its commands. BuildResult turns the rows into the DTO handed back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Base;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.TransferOrder.Edit.Dialogs;

public class TransferOrderPalletReassignmentDialogItemViewModel : ValidationViewModel
{
    #region Fields

    private readonly TransferOrderItemService _transferOrderItemService;
    private readonly PalletService _palletService;

    /// <summary>
    /// The parent is read through Target, so the getter returns null until ParentViewModel has been
    /// assigned.
    /// </summary>
    private WeakReferenceEx<TransferOrderPalletReassignmentDialogViewModel> _parentViewModel;
    private ObservableRangeCollection<TransferOrderPalletReassignmentRowViewModel> _rows;
    private string _qtyValidationMessage;
    private bool _qtyIsValid;
    /// <summary>
    /// Set by SetData and sent as the Ids of the prediction request in GeneratePallet.
    /// </summary>
    private IList<long> _requestIds;

    #endregion Fields

    #region Constructors

    public TransferOrderPalletReassignmentDialogItemViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        TransferOrderItemService transferOrderItemService,
        PalletService palletService)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
        _transferOrderItemService = transferOrderItemService;
        _palletService = palletService;
        _rows = [];
    }

    #endregion Constructors

    #region Properties

    #region Commands

    public DelegateCommand AddRowCommand => GetCommand(() => AddRowCommand, AddRow);
    /// <summary>
    /// Bound with the row itself as the command parameter; RemoveRow ignores a null parameter.
    /// </summary>
    public DelegateCommand RemoveRowCommand => GetCommand<DelegateCommand, TransferOrderPalletReassignmentRowViewModel>(() => RemoveRowCommand, RemoveRow);
    public SimpleAsyncDelegateCommand GeneratePalletCommand => GetAsyncCommand(() => GeneratePalletCommand, GeneratePallet);

    #endregion Commands

    public Guid TransferOrderItemUniqueIdentifier { get; set; }

    public string ItemName { get; set; }

    public string Description { get; set; }

    public decimal DecreasedQty { get; set; }

    public long WarehouseId { get; private set; }

    public long? TransferOrderId { get; private set; }

    public TransferOrderPalletReassignmentDialogViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new(value);
    }

    public ObservableRangeCollection<TransferOrderPalletReassignmentRowViewModel> Rows => _rows;

    /// <summary>
    /// Rows with no quantity are skipped rather than counted as zero: quantities 3, empty and 2
    /// give 5.
    /// </summary>
    public decimal AssignedQty => Rows.Where(x => x.Qty.HasValue).Sum(x => x.Qty.Value);

    public bool QtyIsValid => _qtyIsValid;

    #endregion Properties

    #region Methods


    public void SetData(Domain.Models.TransferOrder.TransferOrderItemModel item, long warehouseId, long? transferOrderId)
    {
        TransferOrderItemUniqueIdentifier = item.UniqueIdentifier;
        ItemName = item.Item.Name;
        Description = item.Item.Description;
        // Missing quantities count as zero, so RequestsQty 10 and Qty 6 give 4, and a null
        // RequestsQty with Qty 6 gives -6.
        DecreasedQty = item.RequestsQty.GetValueOrDefault() - item.Qty.GetValueOrDefault();
        WarehouseId = warehouseId;
        TransferOrderId = transferOrderId;
        _requestIds = item.RequestIds;

        // Clearing first lets SetData be called again without stacking rows from an earlier item.
        Rows.Clear();
        if (item.PalletReassignments != null && item.PalletReassignments.Count > 0)
        {
            foreach (var palletReassignment in item.PalletReassignments)
            {
                AddRow(palletReassignment);
            }
        }
        // The dialog always starts with at least one row, even when nothing was saved.
        if (Rows.Count == 0)
        {
            AddRow();
        }
        RaisePropertiesChanged();
    }

    public bool ValidateAssignedQty()
    {
        // Equal totals pass: with DecreasedQty 4, an assigned total of 4 is valid and 5 is not.
        _qtyIsValid = AssignedQty <= DecreasedQty;
        RaisePropertyChanged(() => AssignedQty);
        RaisePropertyChanged(() => QtyIsValid);
        // Lets the parent dialog re-evaluate its commands after every row change.
        ParentViewModel?.RaiseCanExecuteChanged();
        return QtyIsValid;
    }

    public OMS.Models.Shared.TransferOrder.Pallets.TransferOrderItemPalletReassignmentDto BuildResult()
    {
        return new OMS.Models.Shared.TransferOrder.Pallets.TransferOrderItemPalletReassignmentDto
        {
            TransferOrderItemUniqueIdentifier = TransferOrderItemUniqueIdentifier,
            DecreasedQty = DecreasedQty,
            Rows = Rows.Where(x => x.Qty.HasValue && x.Qty.Value > 0)
            .Select(x => new OMS.Models.Shared.TransferOrder.Pallets.TransferOrderPalletReassignmentDto
            {
                PalletId = x.SelectedPallet?.Id,
                Qty = x.Qty.Value,
            }).ToList()
        };
    }

    private void AddRow()
    {
        AddRow(null);
    }
    private void AddRow(OMS.Models.Shared.TransferOrder.Pallets.TransferOrderPalletReassignmentDto model)
    {
        TransferOrderPalletReassignmentRowViewModel row = DependencyLocatorBase.Resolve<TransferOrderPalletReassignmentRowViewModel>();
        row.ParentViewModel = this;
        // Initialize is started without being awaited, and Qty is assigned while it may still be
        // running.
        row.Initialize().Forget();
        row.Qty = model?.Qty;
        Rows.Add(row);
        // Rechecking here keeps QtyIsValid current for every row added, including those added by
        // SetData.
        ValidateAssignedQty();
    }

    private void RemoveRow(TransferOrderPalletReassignmentRowViewModel row)
    {
        if (row == null)
        {
            return;
        }
        Rows.Remove(row);
        ValidateAssignedQty();
    }

    private async Task GeneratePallet()
    {
        try
        {
            // Assumes the parent is set; the finally block clears the busy state even when a call
            // below throws.
            ParentViewModel.Wait(true);
            var predictResult = await _transferOrderItemService.PredictPalletReassignmentsOnDecrease(new OMS.Models.Shared.Base.IdsQtyModel { Ids = _requestIds, Qty = DecreasedQty });
            // Several predicted rows can share a pallet, so the ids are made distinct before the
            // search.
            var palletIds = predictResult.Where(x => x.PalletId != null).Select(x => x.PalletId.Value).Distinct().ToList();
            var palletFilter = new PalletFilter
            {
                WarehouseId = WarehouseId,
                SkipLinkedToTransferOrder = true,
                AllowedTransferOrderId = TransferOrderId,
                SkipShipped = true,
                LoadQty = true,
                Skip = 0,
                PalletIds = palletIds,
                Take = palletIds.Count
            };
            var pallets = await _palletService.Search(palletFilter);
            ObservableRangeCollection<TransferOrderPalletReassignmentRowViewModel> newRows = [];
            foreach (var palletReassignment in predictResult)
            {
                TransferOrderPalletReassignmentRowViewModel row = DependencyLocatorBase.Resolve<TransferOrderPalletReassignmentRowViewModel>();
                row.ParentViewModel = this;
                row.Qty = palletReassignment.Qty;
                row.PalletAddressInfo = palletReassignment.PalletAddressInfo;
                if (palletReassignment.PalletId != null)
                {
                    // A predicted pallet that the filtered search did not return leaves
                    // SelectedPallet null.
                    row.SelectedPallet = pallets.FirstOrDefault(p => p.Id == palletReassignment.PalletId.Value);
                }
                
                row.Initialize().Forget();
                newRows.Add(row);
            }
            // The collection instance is swapped rather than refilled, so the property change
            // below is what makes bindings pick up the new rows.
            _rows = newRows;
            RaisePropertyChanged(() => Rows);
            ValidateAssignedQty();
        }
        finally
        {
            ParentViewModel.Wait(false);
        }
    }

    #endregion Methods
}
