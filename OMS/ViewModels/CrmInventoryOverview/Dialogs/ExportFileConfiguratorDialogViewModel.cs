/*
 * Builds the export-column dialog. On initialization it takes the input model from the view params
 * and turns its source columns into selectable rows. It uses them directly when there is no table
 * key; otherwise it first passes them through ColumnSelector.Init with that key and uses the
 * columns the selector then holds. Each row reports its own selection changes so SelectAll
 * reflects whether every row is ticked, while setting SelectAll pushes the value to every row
 * silently. Apply hands the page size and ticked column keys back through the dialog container,
 * and SaveColumns stores the ticks as column visibility for the current user.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Domain.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.Crm.ExportFileConfigurator;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs;

public class ExportFileConfiguratorDialogViewModel : BaseViewModel, ISelectableParentViewModel
{
    #region Fields

    private readonly ColumnSelectorService _columnSelectorService;
    private readonly SecurityManager _securityManager;

    /// <summary>
    /// Backing value for SelectAll; ChildSelectionChanged writes it directly so recomputing it does
    /// not re-apply it to the rows.
    /// </summary>
    private bool _selectAll;
    private ObservableCollection<ExportFileConfiguratorItemViewModel> _items;
    private ExportFileConfiguratorItemViewModel _selectedModel;
    private int? _itemsPerPage;
    private ColumnSelectorViewModel _columnSelector;

    #endregion

    #region Constructor

    public ExportFileConfiguratorDialogViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, ColumnSelectorViewModel columnSelector, ColumnSelectorService columnSelectorService, SecurityManager securityManager) : base(navigationManager, messenger, viewParams)
    {
        ColumnSelector = columnSelector;

        _columnSelectorService = columnSelectorService;
        _securityManager = securityManager;
    }

    #endregion

    #region Commands

    public DelegateCommand ApplyCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => ApplyCommand, Apply);

    public DelegateCommand CloseDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);

    #endregion

    #region Properties

    public ColumnSelectorViewModel ColumnSelector
    {
        get => _columnSelector;
        set
        {
            _columnSelector = value;
            RaisePropertyChanged(() => ColumnSelector);
        }
    }

    /// <summary>
    /// Rows are only touched when SetProperty reports a real change. They are updated through
    /// SelectInternal rather than Selected, so the rows do not each call back into
    /// ChildSelectionChanged during the loop.
    /// </summary>
    public bool SelectAll
    {
        get => _selectAll;
        set
        {
            if (SetProperty(() => SelectAll, ref _selectAll, value))
            {
                foreach (var item in Items)
                {
                    item.SelectInternal(value);
                }
            }
        }
    }

    public ObservableCollection<ExportFileConfiguratorItemViewModel> Items
    {
        get => _items;
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    public ExportFileConfiguratorItemViewModel SelectedModel => _selectedModel;

    public int? ItemsPerPage { get => _itemsPerPage; set => SetProperty(() => ItemsPerPage, ref _itemsPerPage, value); }

    public ExportFileConfiguratorDialogInputModel InputModel { get; set; }

    #endregion

    #region Public

    /// <summary>
    /// Writes the field rather than the SelectAll setter, so unticking one of three rows turns
    /// SelectAll false without unticking the other two. An empty Items yields true because All is
    /// true on no elements.
    /// </summary>
    public void ChildSelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
    }

    /// <summary>
    /// Without a table key there is nowhere to store the list, so nothing is saved.
    /// </summary>
    public async Task SaveColumns()
    {
        if (string.IsNullOrWhiteSpace(InputModel.TableKey))
        {
            return;
        }

        // Columns with an empty key are dropped; the rest are turned into models whose Show flag
        // is overwritten below.
        var columns = ColumnSelector.Columns.Where(x => string.IsNullOrEmpty(x.ColumnKey) == false).Select(column => column.GetModel()).ToList();
        foreach (var column in columns)
        {
            var exportedColumn = Items.FirstOrDefault(x => x.ColumnKey == column.ColumnKey);
            // A column with no matching row, such as one skipped because its ShowRow was false,
            // keeps Show = true. A column whose row exists takes that row's tick.
            column.Show = exportedColumn?.Selected ?? true;
        }

        await _columnSelectorService.SaveList(InputModel.TableKey, _securityManager.CurrentUser.Id, columns);
    }

    #endregion

    #region Core

    /// <summary>
    /// If the key is absent, InputModel stays null and InitializeInternal builds no rows.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<ExportFileConfiguratorDialogInputModel>("InputModel"))
        {
            InputModel = ViewParams.Get<ExportFileConfiguratorDialogInputModel>("InputModel");
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        if (InputModel != null)
        {
            // With source columns but a blank table key, the rows come straight from the source
            // columns. When SourceColumns is null or empty, neither branch runs and Items is left
            // unset.
            if (InputModel.SourceColumns?.Count > 0 && string.IsNullOrWhiteSpace(InputModel.TableKey))
            {
                InitColumns(InputModel.SourceColumns);
            }
            else if (InputModel.SourceColumns?.Count > 0)
            {
                // Each source column is wrapped in a fresh container-resolved selector item,
                // mapped from its key plus getters over its Show and DisplayName.
                var columns = new List<ColumnSelectorItemViewModel>();
                foreach (var sourceColumn in InputModel.SourceColumns)
                {
                    var source = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                    source.Map(sourceColumn.ColumnKey, true, () => sourceColumn.Show, () => sourceColumn.DisplayName);
                    columns.Add(source);
                }
                await ColumnSelector.Init(columns, InputModel.TableKey, true);

                // Rows are built from the selector's columns after Init, not from the source list.
                InitColumns(ColumnSelector.Columns.ToList());
            }
        }

        return true;
    }

    #endregion

    #region Private

    /// <summary>
    /// Rows whose ShowRow is false are left out, and each row starts ticked when its column
    /// IsVisible. Selected is set before ParentViewModel, so no ChildSelectionChanged call fires
    /// while the list is still being built.
    /// </summary>
    private void InitColumns(List<ColumnSelectorItemViewModel> columns)
    {
        var source = new List<ExportFileConfiguratorItemViewModel>();

        foreach (var column in columns)
        {
            if (column.ShowRow == false)
            {
                continue;
            }

            var viewModel = DependencyLocatorBase.Resolve<ExportFileConfiguratorItemViewModel>();
            viewModel.ColumnKey = column.ColumnKey;
            viewModel.ColumnName = column.DisplayName;
            viewModel.Selected = column.IsVisible;
            viewModel.ParentViewModel = this;

            source.Add(viewModel);
        }

        // The collection is replaced as a whole, raising a single Items change.
        Items = new ObservableCollection<ExportFileConfiguratorItemViewModel>(source);
    }

    /// <summary>
    /// VisibleColumns lists the keys of ticked rows in row order. For example, ticking the first
    /// and third of three rows gives those two keys. The same values are also copied into
    /// InputModel.ResultModel when one was supplied.
    /// </summary>
    private void Apply(BaseDialogContent dialog)
    {
        var result = new ExportFileConfiguratorBaseModel
        {
            ItemsPerPage = ItemsPerPage,
            VisibleColumns = Items.Where(x => x.Selected).Select(x => x.ColumnKey).ToList()
        };
        
        if (InputModel?.ResultModel != null)
        {
            InputModel.ResultModel.ItemsPerPage = result.ItemsPerPage;
            InputModel.ResultModel.VisibleColumns = result.VisibleColumns;
        }

        dialog?.DialogContainer.SetResult(result);
    }

    /// <summary>
    /// Closes with a null result, whereas Apply always passes a model.
    /// </summary>
    private void CloseDialog(BaseDialogContent dialog) => dialog?.DialogContainer.SetResult(null);

    #endregion
}
