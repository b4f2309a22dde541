/*
 * Backs a dialog that asks how to print labels for one location tag: which label types (box,
 * pallet) to print and how many copies per case. The input model arrives through view parameters.
 * Each option setter refreshes the page-count preview and the Save command's enabled state. Save
 * hands a LocationTagPrintRequest back through the dialog container, while Cancel hands back null.
 * Captions come from form-builder settings when present, otherwise from resource defaults.
 */
using System.Linq.Expressions;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.LocationTags.Models;
using DictionaryLocationTags = OMS.Resources.Dictionary;

namespace OMS.ViewModels.LocationTags.Dialogs;

public class LocationTagPrintCopiesDialogViewModel : EditViewModel
{
    private readonly MessageDialog _messageDialog;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private LocationTagPrintCopiesDialogInputModel _inputModel;
    /// <summary>
    /// Box labels start preselected and copies start at one, the same defaults that initialization
    /// restores.
    /// </summary>
    private bool _printBoxLabel = true;
    private bool _printPalletLabel;
    private int _copiesPerCase = 1;

    #region Builder

    public LocationTagPrintCopiesDialogViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        MessageDialog messageDialog,
        IFormBuilderSettingsManager formBuilderSettingsManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _messageDialog = messageDialog;
        _formBuilderSettingsManager = formBuilderSettingsManager;
    }

    #endregion

    #region Commands

    public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSaveDialog);

    public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog, null);

    #endregion

    #region Properties

    public string LocationTagName => _inputModel?.LocationTagName;

    public decimal Boxes => _inputModel?.Boxes ?? 0m;

    /// <summary>
    /// Each option setter calls RaisePreview so TotalPages, HasLabelTypeSelected and Save
    /// availability follow the change.
    /// </summary>
    public bool PrintBoxLabel { get => _printBoxLabel; set { _printBoxLabel = value; RaisePropertyChanged(() => PrintBoxLabel); RaisePreview(); } }

    public bool PrintPalletLabel { get => _printPalletLabel; set { _printPalletLabel = value; RaisePropertyChanged(() => PrintPalletLabel); RaisePreview(); } }

    public int CopiesPerCase { get => _copiesPerCase; set { _copiesPerCase = value; RaisePropertyChanged(() => CopiesPerCase); RaisePreview(); } }

    public decimal LabelsPerType => LocationTagLabelMath.LabelCount(Boxes);

    /// <summary>
    /// The number of selected label types (0, 1 or 2) multiplies the per-type count. For example,
    /// if LabelCount returned 3 and Copies returned 2 with both types ticked, this gives 3 × 2 × 2
    /// = 12; with neither ticked it is 0.
    /// </summary>
    public decimal TotalPages => LabelsPerType * LocationTagLabelMath.Copies(CopiesPerCase)
                                 * ((PrintBoxLabel ? 1 : 0) + (PrintPalletLabel ? 1 : 0));

    public bool HasLabelTypeSelected => PrintBoxLabel || PrintPalletLabel;

    private Core.Settings.FormBuilder.Types.ILocationTagsFormBuilderSettingsViewModel LocationTagsFormBuilderSettings =>
        _formBuilderSettingsManager.FormBuilderSettingsViewModel?.LocationTags;

    /// <summary>
    /// A configured caption replaces the whole string; only without one is the default box name
    /// formatted into the resource template.
    /// </summary>
    public string CopiesPerBoxCaption =>
        LocationTagsFormBuilderSettings?.CopiesPerBoxCaption
        ?? string.Format(
            DictionaryLocationTags.l_locationTagCopiesPerBoxFormat,
            DictionaryLocationTags.l_locationTagBoxSingularDefault);

    public string BoxLabelCaption =>
        string.Format(
            DictionaryLocationTags.l_locationTagBoxLabelFormat,
            LocationTagsFormBuilderSettings?.BoxSingularName
            ?? DictionaryLocationTags.l_locationTagBoxSingularDefault);

    #endregion

    #region Command methods

    protected override void InitViewParamsInternal()
    {
        // Without an "InputModel" entry the current state is kept, so LocationTagName stays null
        // and Boxes reads 0 if nothing was ever supplied.
        if (ViewParams.HasValue<LocationTagPrintCopiesDialogInputModel>("InputModel"))
        {
            _inputModel = ViewParams.Get<LocationTagPrintCopiesDialogInputModel>("InputModel");
            // Backing fields are written directly, so no change notifications or preview refresh
            // fire here.
            _copiesPerCase = 1;
            _printBoxLabel = true;
            _printPalletLabel = false;
        }
    }

    private bool CanSaveDialog(BaseDialogContent dialogContent)
    {
        // Saving needs at least one label type selected and at least one copy.
        return HasLabelTypeSelected && CopiesPerCase >= 1;
    }

    private void SaveDialog(BaseDialogContent dialogContent)
    {
        // Repeats the copies check so an invocation that bypasses CanSaveDialog still shows an
        // error and sets no result.
        if (CopiesPerCase < 1)
        {
            _messageDialog.Show(
                Resources.Dictionary.v_locationTagCopiesMustBePositive,
                MessageType.Error);

            return;
        }

        // If the dialog content or its container is null, no result is set.
        dialogContent?.DialogContainer?.SetResult(new LocationTagPrintRequest
        {
            PrintBoxLabel = PrintBoxLabel,
            PrintPalletLabel = PrintPalletLabel,
            CopiesPerCase = CopiesPerCase
        });
    }

    private void CancelDialog(BaseDialogContent dialogContent)
    {
        // The null result tells the caller the dialog was cancelled rather than returning a print
        // request.
        dialogContent?.DialogContainer?.SetResult((LocationTagPrintRequest)null);
    }

    /// <summary>
    /// Refreshes the derived values after any option change; the cast call makes the Save button
    /// re-query CanSaveDialog for the new selection.
    /// </summary>
    private void RaisePreview()
    {
        RaisePropertyChanged(() => TotalPages, false, true);
        RaisePropertyChanged(() => HasLabelTypeSelected, false, true);
        ((DelegateCommand)SaveDialogCommand).RaiseCanExecuteChanged();
    }

    #endregion
}
