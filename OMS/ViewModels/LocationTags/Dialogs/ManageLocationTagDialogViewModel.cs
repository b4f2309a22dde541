/*
 * Drives a dialog that edits how many boxes of a sale order sit in each location-tag zone: it
 * adjusts an existing zone row, adds a new zone, or moves boxes from the selected row to another
 * zone. InitViewParamsInternal picks up the input model and the selected row, then
 * InitializeInternal loads tag suggestions and builds the move destination list. Computed preview
 * properties are recalculated from the shared fields, and the setters or helper methods raise
 * their change notifications. Saving goes through CanSaveDialog, then Validate, then one service
 * call whose result closes the dialog. Label printing sends one print request per distinct ship
 * order.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.LocationTag;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.LocationTags.Models;
using OMS.UserControls.LocationTags.Dialogs;
using OMS.View.Core.Controls.Dialog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.LocationTags.Dialogs;

public partial class ManageLocationTagDialogViewModel : EditViewModel
{
    private readonly LocationTagService _locationTagService;
    private readonly DynamicDictionaryService _dynamicDictionaryService;
    private readonly LabelPrintProvider _labelPrintProvider;
    private readonly MessageDialog _messageDialog;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;

    private ManageLocationTagDialogInputModel _inputModel;
    /// <summary>
    /// Null means the dialog is in new-zone mode. This happens when no RelationId matched a row, or
    /// after SwitchToAddNewTag.
    /// </summary>
    private LocationTagRelationDto _selectedRow;
    private LocationTagRelationDto _pickedTagExistingRow;
    private int _selectedTabIndex;
    /// <summary>
    /// A signed delta on the selected row's quantity. For example, 10 boxes with an adjustment of
    /// -3 saves as 7.
    /// </summary>
    private decimal _adjustment;
    private decimal _newZoneQty;
    private decimal _moveQty;
    private LocationTagRelationDto _moveToRow;
    private DynamicDictionaryItemDto _selectedNewTag;
    private DynamicDictionaryItemDto _moveToNewTag;
    private LocationTagMoveDestinationOption _selectedMoveDestination;
    private string _note;
    private bool _isPrintExpanded;

    /// <summary>
    /// Filled only by RebuildMoveDestinations: existing rows first, then tags not yet on the order.
    /// </summary>
    public ObservableCollection<LocationTagMoveDestinationOption> MoveDestinations { get; } = new();

    private IList<DynamicDictionaryItemDto> _tagSuggestions = new List<DynamicDictionaryItemDto>();

    public ManageLocationTagDialogViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        LocationTagService locationTagService,
        DynamicDictionaryService dynamicDictionaryService,
        LabelPrintProvider labelPrintProvider,
        MessageDialog messageDialog,
        IFormBuilderSettingsManager formBuilderSettingsManager) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _locationTagService = locationTagService;
        _dynamicDictionaryService = dynamicDictionaryService;
        _labelPrintProvider = labelPrintProvider;
        _messageDialog = messageDialog;
        _formBuilderSettingsManager = formBuilderSettingsManager;
    }

    #region Commands

    public DelegateCommand SaveDialogCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSaveDialog);

    public DelegateCommand CancelDialogCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

    public DelegateCommand SwitchToAddNewTagCommand =>
        GetCommand(() => SwitchToAddNewTagCommand, SwitchToAddNewTag);

    /// <summary>
    /// IsPrintExpanded has no setter, so the field is flipped and the notification is raised by
    /// hand.
    /// </summary>
    public DelegateCommand TogglePrintCommand =>
        GetCommand(() => TogglePrintCommand, () =>
        {
            _isPrintExpanded = !_isPrintExpanded;
            RaisePropertyChanged(() => IsPrintExpanded);
        });

    public SimpleAsyncDelegateCommand PrintLabelsCommand =>
        GetAsyncCommand(() => PrintLabelsCommand, PrintLabels, CanPrintLabels);

    #endregion

    public bool IsNewZone => _selectedRow == null;
    public string SelectedTagName => _selectedRow?.LocationTagName;
    public decimal CurrentBoxes => _selectedRow?.Qty ?? decimal.Zero;
    /// <summary>
    /// Sums every row on the order, including the selected one, so it is the order's total before
    /// any change.
    /// </summary>
    public decimal CurrentOrderTotal =>
        _inputModel?.Rows?.Sum(x => x.Qty) ?? decimal.Zero;
    private ILocationTagsFormBuilderSettingsViewModel LocationTagsFormBuilderSettings =>
        _formBuilderSettingsManager.FormBuilderSettingsViewModel?.LocationTags;

    /// <summary>
    /// A configured caption wins. Otherwise a resource format is filled with the default singular
    /// zone word.
    /// </summary>
    public string DialogTitle =>
        IsNewZone
            ? LocationTagsFormBuilderSettings?.AddNewZoneCaption ?? string.Format(Resources.Dictionary.l_locationTagAddNewZoneFormat, ZoneSingularFallback)
            : LocationTagsFormBuilderSettings?.ManageTagCaption ?? string.Format(Resources.Dictionary.l_locationTagManageTagFormat, ZoneSingularFallback);

    private static string ZoneSingularFallback => Resources.Dictionary.l_locationTagZoneSingularDefault;

    public int SelectedTabIndex { get => _selectedTabIndex; set => SetProperty(() => SelectedTabIndex, ref _selectedTabIndex, value); }
    /// <summary>
    /// Tab index 1 is the move tab. Any other index uses the add or adjust path.
    /// </summary>
    public bool IsMoveTabSelected => SelectedTabIndex == 1;

    public decimal Adjustment { get => _adjustment; set => SetProperty(() => Adjustment, ref _adjustment, value); }
    public decimal NewZoneQty { get => _newZoneQty; set => SetProperty(() => NewZoneQty, ref _newZoneQty, value); }
    /// <summary>
    /// An absolute quantity, not a delta; BuildSaveContract sends it as Qty. New zone: existing
    /// boxes of the picked tag 0 + NewZoneQty 4 = 4. Existing zone: 10 + (-3) = 7.
    /// </summary>
    public decimal AdjustedZoneQty => IsNewZone ? PickedTagExistingBoxes + NewZoneQty : CurrentBoxes + Adjustment;
    public decimal AdjustedOrderTotal => IsNewZone ? CurrentOrderTotal + NewZoneQty : CurrentOrderTotal + Adjustment;

    public decimal MoveQty { get => _moveQty; set { SetProperty(() => MoveQty, ref _moveQty, value); RaiseMovePreview(); } }
    /// <summary>
    /// The destination's row and new tag are copied before SetProperty, so listeners see matching
    /// MoveToRow and MoveToNewTag. A null value clears both.
    /// </summary>
    public LocationTagMoveDestinationOption SelectedMoveDestination { get => _selectedMoveDestination; set { _moveToRow = value?.ExistingRow; _moveToNewTag = value?.NewTag; SetProperty(() => SelectedMoveDestination, ref _selectedMoveDestination, value); RaiseMovePreview(); } }
    public LocationTagRelationDto MoveToRow => _moveToRow;
    public DynamicDictionaryItemDto MoveToNewTag => _moveToNewTag;
    public DynamicDictionaryItemDto SelectedNewTag { get => _selectedNewTag; set => SetProperty(() => SelectedNewTag, ref _selectedNewTag, value); }
    public bool PickedTagIsAlreadyOnOrder => _pickedTagExistingRow != null;
    public decimal PickedTagExistingBoxes => _pickedTagExistingRow?.Qty ?? decimal.Zero;
    /// <summary>
    /// Clamped at zero for display only. With 5 boxes and a move of 8 it shows 0, and Validate then
    /// rejects the move.
    /// </summary>
    public decimal MoveSourceAfter => decimal.Max(decimal.Zero, CurrentBoxes - MoveQty);
    /// <summary>
    /// The zone the boxes go to: the existing row's tag, or the new tag's value.
    /// </summary>
    public string MoveDestinationName => MoveToRow?.LocationTagName ?? MoveToNewTag?.Value;
    public decimal MoveDestinationBefore => MoveToRow?.Qty ?? decimal.Zero;
    /// <summary>
    /// A new-tag destination starts from 0. An existing row with 4 boxes receiving 3 previews 7.
    /// </summary>
    public decimal MoveDestinationAfter => MoveDestinationBefore + MoveQty;
    /// <summary>
    /// A move only shifts boxes between zones, so the order total stays the same.
    /// </summary>
    public decimal MoveOrderTotal => CurrentOrderTotal;

    public string Note { get => _note; set => SetProperty(() => Note, ref _note, value); }
    public bool IsPrintExpanded => _isPrintExpanded;
    public IList<DynamicDictionaryItemDto> TagSuggestions => _tagSuggestions;

    /// <summary>
    /// Remembers the chosen destination by dictionary item id, then lists the other rows sorted by
    /// tag name. Tag suggestions not already on the order follow, sorted by value.
    /// </summary>
    private void RebuildMoveDestinations()
    {
        var selected = SelectedMoveDestination?.DynamicDictionaryItemId;
        MoveDestinations.Clear();

        var existing = (_inputModel?.Rows ?? new List<LocationTagRelationDto>())
                .Where(x => _selectedRow == null || x.Id != _selectedRow.Id)
                .OrderBy(x => x.LocationTagName)
                .ToList();

        foreach (var row in existing)
            MoveDestinations.Add(LocationTagMoveDestinationOption.ForExisting(row));

        // The selected row's tag is included so the source zone is never offered as a new
        // destination. Suggestions without an Id are skipped.
        var alreadyOnOrder = existing.Select(x => x.DynamicDictionaryItemId)
            .Concat(_selectedRow is null ? Enumerable.Empty<long>() : new[] { _selectedRow.DynamicDictionaryItemId })
            .ToHashSet();

        foreach (var item in (TagSuggestions ?? new List<DynamicDictionaryItemDto>())
                 .Where(x => x.Id.HasValue && !alreadyOnOrder.Contains(x.Id.Value))
                 .OrderBy(x => x.Value))
            MoveDestinations.Add(LocationTagMoveDestinationOption.ForNew(item));

        // Assigns the backing field directly, so the setter's copying and preview refresh do not
        // run here. It becomes null if the earlier choice is no longer listed.
        _selectedMoveDestination = selected is null
            ? null
            : MoveDestinations.FirstOrDefault(x => x.DynamicDictionaryItemId == selected);
    }

    protected override void InitViewParamsInternal()
    {
        // Without an "InputModel" entry every field stays null, and CanSaveDialog then always
        // returns false.
        if (ViewParams.HasValue<ManageLocationTagDialogInputModel>("InputModel"))
        {
            _inputModel = ViewParams.Get<ManageLocationTagDialogInputModel>("InputModel");
            _selectedRow = _inputModel.RelationId.HasValue
                ? _inputModel.Rows?.FirstOrDefault(x => x.Id == _inputModel.RelationId.Value)
                : null;
            // The note is seeded from the row so CanSaveDialog can detect a note edit by comparing
            // against it.
            _note = _selectedRow?.Note;
            _selectedTabIndex = 0;
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Suggestions must be loaded first because RebuildMoveDestinations reads TagSuggestions.
        await LoadTagSuggestions(null);
        RebuildMoveDestinations();

        // InitViewParamsInternal set the backing fields without notifications, so the bound values
        // are refreshed here.
        RaisePropertyChanged(() => IsNewZone);
        RaisePropertyChanged(() => SelectedTagName);
        RaisePropertyChanged(() => CurrentBoxes);
        RaisePropertyChanged(() => CurrentOrderTotal);
        RaisePropertyChanged(() => DialogTitle);
        RaisePropertyChanged(() => AdjustedZoneQty);
        RaisePropertyChanged(() => AdjustedOrderTotal);

        return true;
    }

    /// <summary>
    /// Fetches the first 50 items of the location-tag dictionary filtered by name; null is passed
    /// straight through as the name. The list is replaced without raising a TagSuggestions change.
    /// </summary>
    private async Task LoadTagSuggestions(string query)
    {
        var result = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter
        {
            DictionaryType = DynamicDictionaryType.LocationTag,
            Name = query,
            Skip = 0,
            Take = 50
        });
        _tagSuggestions = result;
    }

    #region Saving

    private bool CanSaveDialog(BaseDialogContent dialogContent)
    {
        if (_inputModel == null) return false;

        // A move needs a positive quantity and a destination that is either an existing row or a
        // new tag with an id.
        if (IsMoveTabSelected)
            return MoveQty > decimal.Zero && (MoveToRow != null || MoveToNewTag?.Id != null);

        if (IsNewZone)
            return SelectedNewTag?.Id != null && NewZoneQty > decimal.Zero;

        // An existing-zone edit saves as long as something about the row changed – a qty delta and/or a
        // note edit.
        return Adjustment != decimal.Zero || Note != _selectedRow?.Note;
    }

    private void SaveDialog(BaseDialogContent dialogContent)
    {
        // The command handler is synchronous, so the save is started and its task is not awaited.
        SaveDialogAsync(dialogContent).Forget();
    }

    private async Task SaveDialogAsync(BaseDialogContent dialogContent)
    {
        // A failed check has already shown a warning, and no service call is made.
        if (!Validate())
            return;

        if (IsMoveTabSelected)
        {
            var result = await _locationTagService.MoveLocationTagQty(BuildMoveContract());

            // The dialog stays open when the move returns nothing, so the user can correct input
            // and retry.
            if (result != null)
                dialogContent?.DialogContainer?.SetResult(result);
        }
        else
        {
            var saveResult = await _locationTagService.SaveLocationTagRelations(BuildSaveContract());

            // A null result or a result row without an Id leaves the dialog open.
            if (saveResult is null)
                return;

            var resultModel = saveResult;
            var row = resultModel.Rows?.FirstOrDefault();
            if (row?.Id == null)
                return;

            // Only the first returned row is passed back, marked as processed and tagged with the
            // input's sale order id.
            dialogContent?.DialogContainer?.SetResult(new LocationTagRelationsModel
            {
                IsProcessed = true,
                LastModified = resultModel.LastModified,
                SaleOrderId = _inputModel.SaleOrderId,
                Rows = [row],
                TagStocks = resultModel.TagStocks
            });
        }
    }

    private bool Validate()
    {
        if (IsMoveTabSelected)
        {
            // For example, moving 6 out of a zone holding 5 shows the not-enough-boxes warning.
            if (MoveQty > CurrentBoxes)
            {
                _messageDialog.Show(
                    string.Format(Resources.Dictionary.v_locationTagNotEnoughBoxes, SelectedTagName, CurrentBoxes),
                    MessageType.Warning);
                return false;
            }
            return true;
        }
        // For example, 10 boxes with an adjustment of -12 gives -2 and is rejected. A result of
        // exactly 0 is allowed.
        if (AdjustedZoneQty < decimal.Zero)
        {
            _messageDialog.Show(Resources.Dictionary.v_locationTagQtyCannotBeNegative, MessageType.Warning);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Requires a selected row with an Id as the source. The new tag's id is sent only when no
    /// existing row was chosen, so at most one target field is set.
    /// </summary>
    private MoveLocationTagQtyContract BuildMoveContract() => new()
    {
        FromRelationId = _selectedRow.Id.Value,
        ToRelationId = MoveToRow?.Id,
        ToDynamicDictionaryItemId = MoveToRow != null ? null : MoveToNewTag?.Id,
        Qty = MoveQty,
        SourceDocumentNumber = _inputModel.SourceDocumentNumber,
        SourceDocumentType = _inputModel.SourceDocumentType
    };

    private SaveLocationTagRelationsContract BuildSaveContract()
    {
        // In new-zone mode CanSaveDialog has already ensured the picked tag has an Id. Otherwise
        // the selected row's tag is reused.
        long locationTagId = IsNewZone ? SelectedNewTag.Id!.Value : _selectedRow.DynamicDictionaryItemId;
        return new SaveLocationTagRelationsContract
        {
            EntityId = _inputModel.SaleOrderId,
            EntityType = BusinessObjectType.SaleOrder,
            SourceDocumentNumber = _inputModel.SourceDocumentNumber,
            SourceDocumentType = _inputModel.SourceDocumentType,
            Rows =
            [
                new LocationTagRelationSaveContract
                {
                    DynamicDictionaryItemId = locationTagId,
                    Qty = AdjustedZoneQty,
                    Note = Note
                }
            ]
        };
    }
    #endregion

    #region Commands Methods

    private void CancelDialog(BaseDialogContent dialogContent)
    {
        // A null result signals that nothing was changed.
        dialogContent?.DialogContainer?.SetResult(null);
    }


    private void SwitchToAddNewTag()
    {
        // Clearing the row switches the dialog to new-zone mode. The note and adjustment are reset
        // through their fields, so each notification is raised by hand.
        _selectedRow = null;
        _note = null;
        _adjustment = decimal.Zero;
        RaisePropertyChanged(() => Note);
        RaisePropertyChanged(() => IsNewZone);
        RaisePropertyChanged(() => SelectedTagName);
        RaisePropertyChanged(() => CurrentBoxes);
        RaisePropertyChanged(() => DialogTitle);
        RaisePropertyChanged(() => AdjustedZoneQty);
        RaisePropertyChanged(() => AdjustedOrderTotal);
    }

    private async Task PrintLabels()
    {
        // Duplicate ship order ids are removed. Printing then runs one id at a time, and the
        // confirmation appears once after all requests finish.
        var distinctOrderIds = _inputModel.ShipOrderIds.Distinct().ToList();
        foreach (var orderId in distinctOrderIds)
        {
            await _labelPrintProvider.PrintGenericLabelsByShipOrderIds(new List<long> { orderId });
        }
        _messageDialog.Show(Resources.Dictionary.l_printLablesSentMessage);
    }

    /// <summary>
    /// False when the input model or its ShipOrderIds is null, because the lifted comparison with
    /// null yields false, and also when the list is empty.
    /// </summary>
    private bool CanPrintLabels() => _inputModel?.ShipOrderIds?.Count > 0;

    /// <summary>
    /// Null whenever printing is possible, otherwise a text explaining why it is not.
    /// </summary>
    public string PrintLabelsUnavailableReason =>
        CanPrintLabels() ? null : Resources.Dictionary.v_locationTagPrintNoShipOrder;
    private async Task<LocationTagPrintRequest> AskWhatToPrint()
    {
        // This overwrites the "InputModel" view parameter with the print-copies model before that
        // dialog opens.
        ViewParams["InputModel"] = new LocationTagPrintCopiesDialogInputModel
        {
            LocationTagName = _selectedRow?.LocationTagName,
            Boxes = _selectedRow?.Qty ?? decimal.Zero
        };
        // Any result that is not a LocationTagPrintRequest, including cancel, comes back as null.
        return await new DialogControl<object>(typeof(LocationTagPrintCopiesDialog)).ShowDialog()
            as LocationTagPrintRequest;
    }
    /// <summary>
    /// Called after MoveQty or the destination changes, because these preview values are derived
    /// and have no setters of their own.
    /// </summary>
    private void RaiseMovePreview()
    {
        RaisePropertyChanged(() => MoveSourceAfter);
        RaisePropertyChanged(() => MoveDestinationName);
        RaisePropertyChanged(() => MoveDestinationBefore);
        RaisePropertyChanged(() => MoveDestinationAfter);
        RaisePropertyChanged(() => MoveOrderTotal);
    }
    #endregion
}
