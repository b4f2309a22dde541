/*
 * Runs the gift certificates history report screen. On top of the base date-range filter it adds a
 * card-number filter, turns result DTOs into row view models linked back to this report, loads
 * totals with a separate call, defines the grid columns and exports to Excel. Rows report their
 * selection changes through SelectionChanged, which recomputes SelectAll and refreshes command
 * states. Export uses either the current filter without paging or, when only some rows are
 * selected, just the ids of those rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OMS.Shared.Common.Extensions;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Reports.GiftCardHistory;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Reports.GiftCertificatesHistoryReport;

public class GiftCertificatesHistoryReportViewModel : BaseReportViewModel<GiftCardHistoryListItemDto,
    GiftCardHistoryFilter, GiftCertificatesHistoryReportItemViewModel>
{
    private readonly ReportDataSourceService _reportService;
    private readonly DialogHelper _dialogHelper;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private string _giftCardNumber;
    private decimal _totalAmount;
    private decimal _totalOpenBalance;
    private bool _selectAll;

    public GiftCertificatesHistoryReportViewModel(ViewParams viewParams, ReportDataSourceService service,
        NavigationManager navigationManager, Messenger messenger, DialogHelper dialogHelper, 
        ColumnSelectorViewModel columnSelector, ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
        ICheckAdminVerificationManager checkAdminVerificationManager, DynamicDictionaryService dynamicDictionaryService,
        NavigationExplorer navigationExplorer)
        : base(viewParams, service, navigationManager, messenger, dynamicDictionaryService,
            listFilterDateRangeRequiredViewModel, navigationExplorer)
    {
        _reportService = service;
        _dialogHelper = dialogHelper;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        ColumnSelector = columnSelector;
    }

    public SimpleAsyncDelegateCommand ExportExcelCommand =>
        GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
    
    /// <summary>
    /// Overrides the base default so that the report does not load data as part of initialization.
    /// </summary>
    public override bool AutoLoadOnInit => false;

    public string GiftCardNumber
    {
        get => _giftCardNumber;
        set { _giftCardNumber = value; RaisePropertyChanged(() => GiftCardNumber); }
    }
    
    public decimal TotalAmount
    {
        get => _totalAmount;
        set { _totalAmount = value; RaisePropertyChanged(() => TotalAmount); }
    }
    
    public decimal TotalOpenBalance
    {
        get => _totalOpenBalance;
        set { _totalOpenBalance = value; RaisePropertyChanged(() => TotalOpenBalance); }
    }

    public bool SelectAll => _selectAll;
    
    /// <summary>
    /// SelectAll is true only when every loaded row is selected; with no rows, All returns true, so
    /// SelectAll becomes true. RaiseCanExecuteChanged lets commands re-check whether they can run
    /// after the selection changes.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Select is lazy, so a fresh row view model is resolved from the container each time the
    /// sequence is enumerated; each row gets this report as its parent before its model is set.
    /// </summary>
    protected override IEnumerable<GiftCertificatesHistoryReportItemViewModel> MapSearchResultToItems(
        IEnumerable<GiftCardHistoryListItemDto> items)
    {
        return items.Select(x =>
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<GiftCertificatesHistoryReportItemViewModel>();
            x.Date = x.Date;
            vm.ParentViewModel = this;
            vm.Model = x;
            return vm;
        });
    }

    /// <summary>
    /// Runs after the base has filled the filter and copies in the card number; a null number is
    /// copied as null.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        Filter.Number = GiftCardNumber;
    }

    /// <summary>
    /// Resets the card number and the select-all flag after the base clear, then reloads so the
    /// grid and totals match the emptied filter.
    /// </summary>
    protected override async Task ClearFilter()
    {
        await base.ClearFilter();
        GiftCardNumber = null;
        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);
        await RefreshData();
    }

    /// <summary>
    /// Totals come from a separate service call that uses the same filter; a null response leaves
    /// the previously shown totals in place.
    /// </summary>
    protected override async Task RefreshCounters()
    {
        var totals = await _reportService.LoadGiftCardHistoryReportTotals(Filter);
        if (totals == null)
        {
            return;
        }

        TotalAmount = totals.TotalAmount;
        TotalOpenBalance = totals.TotalOpenBalance;
    }

    /// <summary>
    /// Column captions are added in display order and registered with the column selector under a
    /// fixed key; the method returns the selector's initialization result.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        var cols = new List<ColumnSelectorItemViewModel> {};

        void AddColumn(string name)
        {
            var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map(name);
            cols.Add(column);
        }

        AddColumn("Gift Card #");
        AddColumn("Date");
        AddColumn("Amount");
        AddColumn("Open Balance");
        AddColumn("Can be used only at");
        return await ColumnSelector.Init(cols, "GiftCertificatesHistoryReportColumns");
    }
    
    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        ColumnSelector?.Destroy();
    }

    private bool CanSearch()
    {
        return ListFilterDateRange?.CanSearch() ?? false;
    }

    /// <summary>
    /// Example: with 10 loaded rows and 3 selected rows that have Ids, the export filter contains
    /// only those 3 ids and every other criterion is dropped. If all rows are selected, or no
    /// selected row has an Id, the cloned filter with Take = int.MaxValue is used. If the dialog is
    /// cancelled, nothing happens.
    /// </summary>
    private async Task ExportExcel()
    {
        SaveFileDialog dlg = new SaveFileDialog( );
        dlg.FileName = "GiftCertificatesHistoryReport";
        dlg.DefaultExt = ".xlsx";
        dlg.Filter = "Excel|*.xlsx";

        if (dlg.ShowDialog() == true)
        {
            // The filter is deep-cloned so that raising Take does not change the paging of the
            // filter shown on screen.
            var filter = Filter.DeepClone();
            filter.Take = int.MaxValue;
            if (!Items.All(x => x.Selected))
            {
                if (Items.Where(x => x.Selected && x.Id != null).Select(x => x.Id.Value).Any())
                    filter = new GiftCardHistoryFilter()
                    {
                        Ids = Items.Where(x => x.Selected && x.Id != null).Select(x => x.Id.Value).ToList()
                    };
            }
            // The report stream is copied into a newly created file, replacing any existing file,
            // and both streams are disposed before the file is opened.
            await using (Stream stream = await _reportService.BuildGiftCertificatesHistoryExcelReport(filter))
            await using (FileStream fileStream = new FileStream(dlg.FileName, FileMode.Create))
            {
                await stream.CopyToAsync(fileStream);
            }
            _dialogHelper.OpenFile(dlg.FileName);
        }
    }
}
