/*
 * Backs a searchable list of dimensions. The base list class runs searches with a filter; before
 * each search this class copies its name and active-state inputs into that filter, then wraps each
 * returned row in an item view model. Changing the active-state selection starts a new search at
 * once, and a saved-dimension message reloads the list. Excel export streams a server-built report
 * to a file the user picks. Upload parses a workbook, reports bad rows and hands the good ones to
 * a bulk save dialog through ViewParams, then searches again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpf.Bars;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter.Dictionary.Dimension;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dictionary.Dimension;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Dictionary.Dimension
{
    public class DimensionListViewModel : ListViewModel<DimensionListDto, DimensionFilter, DimensionListItemViewModel>
    {
        /// <summary>
        /// Same instance as the service passed to the base class, kept with its concrete type so
        /// that delete and Excel report calls reach dimension-specific methods.
        /// </summary>
        private readonly DimensionService _dimensionService;
        private readonly MessageDialog _messageDialog;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly DialogHelper _dialogHelper;
        private readonly IExcelHelper _excelHelper;
        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
        private readonly DimensionMapper _dimensionMapper;
        private string _name;
        private bool _selectAll;
        private KeyValuePair<string, ActiveState> _selectedActiveState;
        private const int MaxQty = 200000;

        public DimensionListViewModel(ViewParams viewParams, DimensionService service, NavigationManager navigationManager, Messenger messenger,
                                     MessageDialog messageDialog, DialogHelper dialogHelper,
                                     NavigationExplorer navigationExplorer, IExcelHelper excelHelper,
                                     OrderBulkActionStatusService orderBulkActionStatusService, DimensionMapper dimensionMapper)
            : base(viewParams, service, navigationManager, messenger)
        {
            _dimensionService = service;
            _messageDialog = messageDialog;
            _dialogHelper = dialogHelper;
            _navigationExplorer = navigationExplorer;
            _excelHelper = excelHelper;
            _orderBulkActionStatusService = orderBulkActionStatusService;
            _dimensionMapper = dimensionMapper;
        }

        /// <summary>
        /// Each command comes from GetAsyncCommand, given the property expression and the handler
        /// to run as its body.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
        public SimpleAsyncDelegateCommand UploadFileCommand => GetAsyncCommand(() => UploadFileCommand, UploadFile);

        protected Guid ActionIdentifier { get; set; }

        #region Filter

        /// <summary>
        /// Name is only an input; it reaches the search when ApplySearchParams copies it into
        /// Filter.Name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        public bool SelectAll
        {
            get { return _selectAll; }
        }
        public List<KeyValuePair<string, ActiveState>> ActiveStates { get; set; }
        public KeyValuePair<string, ActiveState> SelectedActiveState
        {
            get => _selectedActiveState;
            set
            {
                // SetProperty returns true only when the value changes. A search then starts
                // without being awaited, and Forget marks the task as intentionally unawaited so
                // the setter stays synchronous.
                if (SetProperty(() => SelectedActiveState, ref _selectedActiveState, value))
                    Search().Forget();
            }
        }
        #endregion

        /// <summary>
        /// Each DTO gets its own item view model from the dependency container, linked back to this
        /// list through ParentViewModel. The result keeps the input order and is empty for empty
        /// input.
        /// </summary>
        protected override IEnumerable<DimensionListItemViewModel> MapSearchResultToItems(IEnumerable<DimensionListDto> items)
        {
            List<DimensionListItemViewModel> result = new List<DimensionListItemViewModel>();

            foreach (var item in items)
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<DimensionListItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = item;

                result.Add(viewModel);
            }

            return result;
        }

        /// <summary>
        /// Only the enum half of the selected pair is sent; the display text stays in the view
        /// model.
        /// </summary>
        protected override void ApplySearchParams()
        {
            Filter.Name = Name;
            Filter.ActiveState = SelectedActiveState.Value;
        }

        protected override async Task Delete()
        {
            // The dimension is deleted and the list reloaded only after the user confirms.
            var dialogResult = await _dialogHelper.ShowConfirmationDialog();
            // Nothing happens when no row is selected or the selected row has no id. The id is
            // sent as a one-element collection, and base.Delete runs only after the server call
            // completes.
            if (dialogResult && SelectedModel?.Id != null)
            {
                await _dimensionService.Delete([SelectedModel.Id.Value]);
                await base.Delete();
            }
        }
        /// <summary>
        /// Only the name is cleared; the active-state selection is kept for the reload.
        /// </summary>
        protected override async Task ClearFilter()
        {
            Name = null;
            await RefreshData();
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowDimensionEdit();
        }
        protected override Task<bool> InitializeInternal()
        {
            // The active-state list and its default selection are set before the base
            // initialization runs.
            InitActiveStates();
            // A dimension saved or deleted in its editor reloads the list.
            Messenger.Register<DimensionDto>(EventMessageTypes.DimensionSaved, x => RefreshData().Forget(), this);

            return base.InitializeInternal();
        }
        private void InitActiveStates()
        {

            // Each entry pairs a display name from the enum's attributes with its value, and the
            // first entry becomes the default below.
            ActiveStates = new List<KeyValuePair<string, ActiveState>>
            {
                new KeyValuePair<string, ActiveState>(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.Inactive), ActiveState.Inactive),
                new KeyValuePair<string, ActiveState>(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.Active), ActiveState.Active),
                new KeyValuePair<string, ActiveState>(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.All), ActiveState.All)
            };

            RaisePropertyChanged(() => ActiveStates);
            // The default selection is the first entry, Inactive. It is assigned to the field, so
            // no change notification is raised for it.
            _selectedActiveState = ActiveStates.First();
        }

        private async Task ExportExcel()
        {
            // The suggested name is Dimension_ followed by the local date as year, month and day
            // joined by underscores. DefaultExt adds .xlsx when the user omits it.
            var ofd = new SaveFileDialog
            {
                FileName = $"Dimension_{DateTime.Now.ToString("yyyy_MM_dd")}",
                Filter = "Excel files|*.xlsx",
                DefaultExt = ".xlsx"
            };

            // ShowDialog returns a nullable bool, so a cancelled or closed dialog (false or null)
            // skips the export.
            if (ofd.ShowDialog() == true)
            {
                // The server builds the workbook of the list's filter; FileMode.Create overwrites
                // any existing file at the chosen path.
                await using var report = await _dimensionService.ExcelReport(Filter);
                await using var fileStream = new FileStream(ofd.FileName, FileMode.Create);
                await report.CopyToAsync(fileStream);
            }
        }

        private async Task UploadFile()
        {
            // The parser signals overall failure through IsSuccess. In that case only its message
            // is shown, and nothing is saved or searched.
            var result = await _excelHelper.ParseToObject<DimensionsInfo>();

            if (!result.IsSuccess)
            {
                _messageDialog.ShowErrorMessage(result.ErrorMessage);
                return;
            }

            var dataItems = result.BodyItems;

            // Rows flagged while parsing are never sent to the bulk save. They are listed first;
            // only the first 50 messages in sorted order are listed, which keeps the dialog readable.
            var itemsWithError = dataItems.Where(x => x.Error).Select(x => $"{x.Name} - {x.ErrorReason}").ToList();
            // Reporting bad rows does not stop the upload; the remaining rows still go to the bulk
            // save. The count covers every flagged row: with 120 flagged rows the message says 120
            // but lists 50.
            if (itemsWithError.Count > 0)
            {
                _messageDialog.ShowErrorMessage($"There are {itemsWithError.Count} Dimension were not created:{Environment.NewLine}{itemsWithError.OrderBy(x => x).Take(50).Join(Environment.NewLine)}");
            }

            // The bulk save dialog reads the rows and its action id from ViewParams and creates
            // the dimensions with a progress bar.
            ViewParams["InputModel"] = dataItems.Where(x => !x.Error).Select(_dimensionMapper.Map).ToList();
            // A fresh Guid is created for every upload, so each bulk save dialog gets its own
            // identifier.
            ViewParams["InputParameter"] = Guid.NewGuid();
            _navigationExplorer.ShowBulkSaveDimensionsDialog();

            // The list is searched again with the current filter once ShowBulkSaveDimensionsDialog
            // returns.
            await Search();
        }
    }
}
