/*
 * Wraps one sale order item as a row in the point-of-sale ship dialog, exposing its quantities,
 * descriptions, notes, tags and allocation state for binding, and validating the quantity the user
 * enters to ship. The parent dialog view model is held weakly. Changing the selection notifies the
 * parent, ship-quantity validation reads the parent's negative-inventory flag, and editing
 * settings hands the allocation check to the parent. InitializeInternal fills Pallets, AllNotes
 * and StringNotes, which stay null until it runs. The notes dialog edits the first note, the
 * descriptions and the tags in place, then raises change notifications so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Extensions;
using MireDex.Client.Utils;
using NLog;
using OMS.Core.Providers;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.Utils;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;
using Logger = NLog.Logger;
using NameDto = OMS.Models.Shared.Base.NameDto;
using Messenger = OMS.Utils.Helpers.Messenger.Messenger;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

public class PointOfSaleShipSaleOrderDialogItemViewModel : EditViewModel<SaleOrderItemModel>, ISelectableItemViewModel
{
    private readonly CompanySettingsProvider _companySettingsProvider;
    /// <summary>
    /// Held as a weak reference so the row does not keep the dialog alive. The getter yields null
    /// once the target is gone or was never set.
    /// </summary>
    private WeakReferenceEx<PointOfSaleShipSaleOrderDialogViewModel> _parentViewModel;
    private bool _selected;
    private decimal _availableQty;
    private decimal? _shipQty;
    private bool _skipQtyValidation;
    private string _locationName;
    private ObservableRangeCollection<NameDto> _pallets;
    private bool _allQtyIsAvailable;

    public PointOfSaleShipSaleOrderDialogItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, CompanySettingsProvider companySettingsProvider) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _companySettingsProvider = companySettingsProvider;
    }

    #region Commands

    public DelegateCommand OpenItemNotesDialogCommand => GetCommand(() => OpenItemNotesDialogCommand, OpenItemNotesDialog);

    public SimpleAsyncDelegateCommand EditSettingsCommand => GetAsyncCommand(() => EditSettingsCommand, EditSettings);

    #endregion

    public PointOfSaleShipSaleOrderDialogViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PointOfSaleShipSaleOrderDialogViewModel>(value);
    }

    public string Name => Model.Item?.Name;
    public string Barcode => Model.Item?.Barcode;
    public string Description => Model.Item?.Description;
    public decimal? InStock => Model.Item?.InStock;
    public List<OrderDescriptionModel> Descriptions => Model.Descriptions;
    public OrderDescriptionModel PrimaryDescription => Descriptions?.FirstOrDefault(x => x.DescriptionType == DefaultItemDescriptionType.Primary);
    public OrderDescriptionModel SecondaryDescription => Descriptions?.FirstOrDefault(x => x.DescriptionType == DefaultItemDescriptionType.Secondary);
    public ObservableCollection<TagModel> Tags => Model.Tags;
    public OrderDescriptionModel DefaultDescription => Descriptions?.FirstOrDefault(x => x.ShowAsDefault);

    public bool HasDescription =>
        !string.IsNullOrEmpty(PrimaryDescription?.Text) ||
        !string.IsNullOrEmpty(SecondaryDescription?.Text) ||
        (Notes != null && Notes.Any()) ||
        (Tags != null && Tags.Any());

    public SaleOrderItemStatus Status => Model.Status;
    public decimal? Qty => Model.Qty;
    public decimal? UnitsPerCase => Model.QtyCasePack;
    public decimal? NumOfCases => Model.CasePack;
    public decimal ShippedQty => Model.ShippedQty;
    /// <summary>
    /// Lifted arithmetic gives null when Qty is null. For example, Qty 10 with ShippedQty 4 gives
    /// 6.
    /// </summary>
    public decimal? Remaining => Qty - ShippedQty;
    public decimal? Rate => Model.Rate;
    public bool IsDropShip => Model.IsDropShip;
    public bool CanVoid => this.Status != SaleOrderItemStatus.Void;

    /// <summary>
    /// Zero when either the ship quantity or the rate is missing. For example, 3 × 2.50 gives 7.50
    /// after RoundTotal rounds midpoints away from zero.
    /// </summary>
    public decimal? Amount =>
        ShipQty.HasValue && Rate.HasValue
            ? RoundHelper.RoundTotal(ShipQty.Value * Rate.Value, MidpointRounding.AwayFromZero)
            : 0;

    public WarehouseDto Warehouse { get => Model.Warehouse; set => SetProperty(() => Warehouse, () => Model.Warehouse, Model, value); }

    public PointOfSaleProcessingActionType ActionType { get => Model.PointOfSaleProcessingActionType; set => SetProperty(() => ActionType, () => Model.PointOfSaleProcessingActionType, Model, value); }

    /// <summary>
    /// A null Qty makes the lifted comparison false, so such an item cannot ship.
    /// </summary>
    public bool CanShip => Qty > ShippedQty && this.Status is not (SaleOrderItemStatus.Completed or SaleOrderItemStatus.Void);

    public bool IsInProcess => this.Status is SaleOrderItemStatus.Processing or SaleOrderItemStatus.PartialProcessing or SaleOrderItemStatus.ProcessingVoid or SaleOrderItemStatus.PartialProcessingVoid;

    public ObservableCollection<OrderNoteModel> Notes => Model.Notes;
    public IList<string> AllNotes { get; set; }
    public string StringNotes { get; set; }
    public IList<OrderItemInventoryLocationDto> InventoryLocations { get; set; }
    public IList<NameDto> Locations { get; set; }
    public decimal? ShipOrderItemAvailableQty { get; set; }
    public bool ChangedAllocationType { get; set; }

    public bool SkipQtyValidation
    {
        get => _skipQtyValidation;
        set
        {
            // Whatever value is assigned, validation is skipped when the item cannot ship or is
            // not selected. The required rule on ShipQty therefore only bites for selected,
            // shippable rows. ShipQty is revalidated at once so an error appears or clears
            // immediately.
            _skipQtyValidation = !CanShip || !Selected || value;
            Validate(() => ShipQty);
        }
    }

    /// <summary>
    /// Upper bound for ShipQty: what is ordered but not yet shipped. It is null when Qty is null.
    /// </summary>
    private decimal? CanShipQty => Qty - ShippedQty;

    public string ShipQtyErrorMessage { get; set; }

    /// <summary>
    /// Required unless SkipQtyValidation is true. ValidateShipQty then runs as an action rule, and
    /// its message is read from ShipQtyErrorMessage.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(SkipQtyValidation))]
    [ActionRule(Action = nameof(ValidateShipQty), ErrorMessageProperty = nameof(ShipQtyErrorMessage))]
    public decimal? ShipQty { get => _shipQty; set => SetProperty(() => ShipQty, ref _shipQty, value); }

    public decimal AvailableQty => _availableQty;

    public ObservableRangeCollection<NameDto> Pallets => _pallets;

    /// <summary>
    /// The parent is told after every assignment so it can react to the new selection.
    /// SelectInternal below changes only the field, with no notification and no callback to the
    /// parent.
    /// </summary>
    public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.SelectionChanged(); } }

    public AllocationType AllocationType => Model.AllocationType;

    /// <summary>
    /// Returns null when there is no processing action, the item is drop ship, there is no
    /// allocation, or a warehouse allocation has no store. Otherwise it returns a label such as
    /// "Not Reserved" for AutoAllocate. Any allocation type not listed also returns null.
    /// </summary>
    public string SubStatusName
    {
        get
        {
            if (ActionType == PointOfSaleProcessingActionType.None || IsDropShip)
                return null;

            if (AllocationType == AllocationType.None)
                return null;


            if (AllocationType == AllocationType.Warehouse && Warehouse == null)
                return null;

            string result = null;

            if (AllocationType == AllocationType.Warehouse && Warehouse != null)
                result = $"Store: {Warehouse?.Name}";

            if (AllocationType == AllocationType.CreateNewPO)
                result = $"PO Request";

            if (AllocationType == AllocationType.AutoAllocate)
                result = $"Not Reserved";

            return result;
        }
    }

    public bool AllQtyIsAvailable => _allQtyIsAvailable;

    #region Methods

    public void SelectInternal(bool value)
    {
        _selected = value;
    }

    protected override Task<bool> InitializeInternal()
    {
        // The base initialization runs first. Its task is returned only after the local setup
        // below has run.
        var result = base.InitializeInternal();

        // Given the setter, this always leaves validation skipped, so a new row starts without a
        // required-field error.
        SkipQtyValidation = true;

        // Copies the model's pallets into an observable collection for binding.
        _pallets = new ObservableRangeCollection<NameDto>(Model.Pallets);
        AllNotes = new List<string>();
        foreach (var allNote in Notes)
            AllNotes.Add(allNote.Text);

        SetStringTags();
        return result;
    }

    /// <summary>
    /// Checks run in order and the first failing one sets the message. A null ShipQty passes here
    /// because the required rule covers it. With Qty 10 and ShippedQty 4, a ShipQty of 7 fails the
    /// first check with a limit of 6. Without negative inventory, ShipQty must not exceed
    /// ShipOrderItemAvailableQty; a null available quantity makes that comparison false, so it
    /// passes.
    /// </summary>
    private bool ValidateShipQty()
    {
        if (ShipQty == null)
        {
            ShipQtyErrorMessage = null;
            return true;
        }

        if (!(ShipQty.Value <= CanShipQty))
        {
            ShipQtyErrorMessage = "Qty can’t be more than " + string.Format(RoundConstants.QtyShortStringFormat, CanShipQty);
            return false;
        }

        if (!ParentViewModel.IsSupportNegativeInventory && ShipQty.Value > ShipOrderItemAvailableQty)
        {
            ShipQtyErrorMessage = "Qty can’t be more than " + string.Format(RoundConstants.QtyShortStringFormat, ShipOrderItemAvailableQty);
            return false;
        }

        // With negative inventory allowed, exceeding availability while staying within Qty is
        // accepted for the waiting-void statuses. The next block rejects it for processing
        // statuses, and any other status falls through to success.
        if (ParentViewModel.IsSupportNegativeInventory && ShipQty.Value > ShipOrderItemAvailableQty && ShipQty.Value <= this.Qty)
        {
            if (this.Status is SaleOrderItemStatus.WaitingProcessingVoid or SaleOrderItemStatus.WaitingToVoid or SaleOrderItemStatus.WaitingToVoidProcessingVoid)
            {
                ShipQtyErrorMessage = null;
                return true;
            }
        }

        if (ParentViewModel.IsSupportNegativeInventory && ShipQty.Value > ShipOrderItemAvailableQty && ShipQty.Value <= this.Qty)
        {
            if (this.Status is SaleOrderItemStatus.Processing or SaleOrderItemStatus.PartialProcessing)
            {
                ShipQtyErrorMessage = $"Qty can’t be more than {string.Format(RoundConstants.QtyShortStringFormat, ShipOrderItemAvailableQty)}";
                return false;
            }
        }

        return true;
    }

    public string LocationName
    {
        get
        {
            // An empty string when there are no locations. Otherwise the name is computed once and
            // reused while non-empty: a single location gives its name, three give "3 locations".
            if (InventoryLocations == null || InventoryLocations.Count == 0)
                return string.Empty;

            if (!string.IsNullOrEmpty(_locationName))
                return _locationName;

            _locationName = InventoryLocations.Count == 1 ? InventoryLocations.FirstOrDefault()?.Name : $"{InventoryLocations.Count} locations";

            return _locationName;
        }
    }

    private async void OpenItemNotesDialog()
    {
        // When the item has no note yet, a new point-of-sale item note is built. Its ToAll flag
        // comes from the company setting, and when that setting applies it also clears ToCustomer
        // and ToVendor.
        var firstNote = Notes.FirstOrDefault();
        var isEmptyFirstNote = firstNote == null;
        if (firstNote == null)
        {
            var companySettings = await _companySettingsProvider.Get();
            firstNote = OrderNoteModelExtensions.GetNewForOrderItem(BusinessObjectType.PointOfSale, NoteReferenceType.PointOfSaleItem, string.Empty);
            firstNote.ToAll = !companySettings.MakeNotesNotToAllByDefaultOnPos;
            if (companySettings.MakeNotesNotToAllByDefaultOnPos)
                firstNote.ToCustomer = firstNote.ToVendor = false;
        }

        // Dialog inputs travel through the shared ViewParams keys. The note and descriptions are
        // copied, so cancelling leaves the item's own objects untouched.
        ViewParams["Id"] = Model.Id;
        ViewParams["NeedFullSave"] = true;
        ViewParams["OrderType"] = BusinessObjectType.PointOfSale;
        ViewParams["InputModel"] = new EditPosNotesDialogModel
        {
            Note = new OrderNoteModel(firstNote),
            Descriptions = Descriptions.Select(x => new OrderDescriptionModel(x)).ToList(),
            TagModel = Tags?.ToList(),
            ShowTags = true,
        };

        var control = new DialogControl<object>(typeof(PosNotesDialog));
        // Any result that is not an EditPosNotesDialogModel, such as a cancelled dialog, leaves
        // the item unchanged.
        var orderNotesModel = await control.ShowDialog<object>(null, Resources.Dictionary.t_ItemNote, null, true, true, null) as EditPosNotesDialogModel;
        if (orderNotesModel != null)
        {
            // Empty text removes an existing first note. New text either adds a note when there
            // was none or replaces the first note.
            if (string.IsNullOrEmpty(orderNotesModel.Note.Text))
            {
                if (!isEmptyFirstNote)
                    Notes.RemoveAt(Notes.IndexOf(Notes.FirstOrDefault()));
            }
            else if (isEmptyFirstNote)
                Notes.Add(orderNotesModel.Note);
            else //update note
                Notes[Notes.IndexOf(Notes.FirstOrDefault())] = orderNotesModel.Note;

            foreach (var description in Descriptions)
            {
                // First requires every existing description type to come back from the dialog. The
                // matching text is then copied onto the item's own description.
                var orderDescription = orderNotesModel.Descriptions.First(x => x.DescriptionType == description.DescriptionType);
                description.Text = orderDescription.Text;
            }
            Model.Tags = new ObservableCollection<TagModel>(orderNotesModel.TagModel);
            ParentViewModel?.UpdateLabels();
            // Rebuilds StringNotes from the updated notes before the notifications below announce
            // it.
            SetStringTags();
            RaisePropertyChanged(() => Notes);
            RaisePropertyChanged(() => Descriptions);
            RaisePropertyChanged(() => PrimaryDescription);
            RaisePropertyChanged(() => DefaultDescription);
            RaisePropertyChanged(() => HasDescription);
            RaisePropertyChanged(() => StringNotes);

        }
    }

    /// <summary>
    /// Joins each note's text with "; ", leaving a trailing separator: notes "a" and "b" give "a;
    /// b; ". An empty notes list gives an empty string.
    /// </summary>
    private void SetStringTags()
    {
        StringNotes = "";
        foreach (var note in Notes)
        {
            StringNotes += note.Text + "; ";
        }
    }

    /// <summary>
    /// Passes false together with this row to the parent's allocation check.
    /// </summary>
    private async Task EditSettings()
    {
        await ParentViewModel.CheckAllocationInfo(false, this);
    }

    #endregion
}
