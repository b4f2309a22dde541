/*
 * Collects PDF export options: pictures per page, sort field and sort direction. It builds on
 * EditViewModel, whose validation state decides through HasErrors whether Apply can run. Apply
 * packs the choices into an ExportPdfConfiguratorBaseModel, converting the page-size enum to its
 * integer value, and returns it through the dialog container. Close returns null instead.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common.Enums.Reports;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using ExportConfigurator = OMS.Models.Shared.Crm.ExportFileConfigurator;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs;

public class ExportPdfConfiguratorDialogViewModel : EditViewModel
{
    #region Fields

    /// <summary>
    /// Nullable, so the dialog can start with no page size chosen.
    /// </summary>
    private ReportItemsPicturesPerPage? _itemsPerPage;
    private ReportItemsSortBy _sortBy;
    private bool _isDescending;

    #endregion

    #region Constructor

    public ExportPdfConfiguratorDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    #endregion

    #region Commands

    /// <summary>
    /// Apply is enabled only while CanSaveDialog reports no validation errors.
    /// </summary>
    public DelegateCommand ApplyCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => ApplyCommand, Apply, CanSaveDialog);

    public DelegateCommand CloseDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);

    #endregion

    #region Properties

    [RequiredRule]
    public ReportItemsPicturesPerPage? ItemsPerPage { get => _itemsPerPage; set => SetProperty(() => ItemsPerPage, ref _itemsPerPage, value); }

    public ReportItemsSortBy SortBy { get => _sortBy; set => SetProperty(() => SortBy, ref _sortBy, value); }

    public bool IsDescending { get => _isDescending; set => SetProperty(() => IsDescending, ref _isDescending, value); }

    #endregion

    #region Core

    private void Apply(BaseDialogContent dialog)
    {
        // The cast gives the enum's underlying integer, and an unset value stays null.
        var result = new ExportConfigurator.ExportPdfConfiguratorBaseModel
        {
            ItemsPerPage = (int?)ItemsPerPage,
            SortBy = SortBy,
            IsDescending = IsDescending
        };

        dialog?.DialogContainer.SetResult(result);
    }

    /// <summary>
    /// Mirrors the base validation state; the RequiredRule on ItemsPerPage is the only rule
    /// declared in this class.
    /// </summary>
    private bool CanSaveDialog(BaseDialogContent dialog) => HasErrors == false;

    /// <summary>
    /// Closes with a null result, whereas Apply always passes a model.
    /// </summary>
    private void CloseDialog(BaseDialogContent dialog) => dialog?.DialogContainer.SetResult(null);

    #endregion
}
