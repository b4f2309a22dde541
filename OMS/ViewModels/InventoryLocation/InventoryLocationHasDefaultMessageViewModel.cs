/*
 * Shows a message about store item locations that are selected as default locations, and offers to
 * export those locations to a spreadsheet. The location ids and a list-form flag arrive through
 * ViewParams; the flag picks the singular or plural message. Save asks for a file path, writes the
 * Excel report built for those ids and opens the folder. It then closes the window as not
 * cancelled, whether or not a file was saved.
 */
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Navigation;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace OMS.ViewModels.InventoryLocation;

public class InventoryLocationHasDefaultMessageViewModel : EditViewModel<IList<long>>
{
    private readonly ReportDataSourceService _reportDataSourceService;
    private readonly DialogHelper _dialogHelper;
    private string _errorMessage;
    private IList<long> _ids;
    private bool _isListForm;

    public InventoryLocationHasDefaultMessageViewModel(
    IValidationManager validationManager,
    ViewParams viewParams,
    NavigationManager navigationManager,
    Messenger messenger,
    DialogHelper dialogHelper,
    ReportDataSourceService reportDataSourceService
    ) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _reportDataSourceService = reportDataSourceService;
        _dialogHelper = dialogHelper;
    }

    public string ErrorMessage { get => _errorMessage; set => _errorMessage = value; }

    /// <summary>
    /// Each key is read only when it is present. Otherwise _ids stays null and _isListForm stays
    /// false, which selects the single-location message.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<IList<long>>("InputModel"))
            _ids = ViewParams.Get<IList<long>>("InputModel");
        if (ViewParams.HasValue<bool>("IsListForm"))
            _isListForm = ViewParams.Get<bool>("IsListForm");
    }
    protected override async Task<bool> InitializeInternal()
    {
        ErrorMessage = _isListForm ? Resources.Dictionary.m_SomeLocationsAreSelectedAsDefaultLocations : Resources.Dictionary.m_LocationIsSelectedAsDefaultLocation;
        await base.InitializeInternal();
        return true;
    }
    protected override async Task<bool> Save(BaseChildControl window)
    {
        var sfd = new SaveFileDialog()
        {
            FileName = "Linked_Store_Item_Locations.xlsx",
            Filter = "XLSX|*.xlsx"
        };
        // ShowDialog returns a nullable bool, so the pattern treats both false and null as a
        // cancelled dialog.
        if (sfd.ShowDialog() is true)
        {
            await using var stream = await _reportDataSourceService.BuildLocationsAsDefaultExcelReport(_ids);
            await using (var fileStream = File.Create(sfd.FileName))
            {
                // The report stream is rewound so the copy starts at its first byte rather than
                // where the builder left the position.
                stream.Seek(0, SeekOrigin.Begin);
                await stream.CopyToAsync(fileStream);
            }
            _dialogHelper.OpenFolder(sfd.FileName, true);
        }

        // This line runs after either branch, so a cancelled file dialog still closes the message
        // window with IsCancel false.
        NavigationManager.CloseWindow(window, new CloseParameter() { IsCancel = false });
        return true;
    }
}
