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
    /// <summary>
    /// List screen for dimensions, with name and active-state filters, confirmed delete, Excel
    /// export and batched Excel import.
    /// </summary>
    public class DimensionListViewModel : ListViewModel<DimensionListDto, DimensionFilter, DimensionListItemViewModel>
    {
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

        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
        public SimpleAsyncDelegateCommand UploadFileCommand => GetAsyncCommand(() => UploadFileCommand, UploadFile);

        protected Guid ActionIdentifier { get; set; }

        /// <summary>
        /// The progress of the running import; it tells when the user asked to stop it.
        /// </summary>
        protected BulkActionProgressModel ActionProgress { get; set; } = new BulkActionProgressModel();

        #region Filter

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
                if (SetProperty(() => SelectedActiveState, ref _selectedActiveState, value))
                    Search().Forget();
            }
        }
        #endregion

        protected override IEnumerable<DimensionListItemViewModel> MapSearchResultToItems(IEnumerable<DimensionListDto> items)
        {
            List<DimensionListItemViewModel> result = new List<DimensionListItemViewModel>();

            foreach (var item in items)
            {
                // Each row gets its own view model from the container. ParentViewModel is set so
                // the row can reach this list.
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<DimensionListItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = item;

                result.Add(viewModel);
            }

            return result;
        }

        protected override void ApplySearchParams()
        {
            // The UI filter values are copied into Filter right before each search.
            Filter.Name = Name;
            Filter.ActiveState = SelectedActiveState.Value;
        }

        protected override async Task Delete()
        {
            // The dimension is deleted and the list reloaded only after the user confirms.
            var dialogResult = await _dialogHelper.ShowConfirmationDialog();
            if (dialogResult && SelectedModel?.Id != null)
            {
                await _dimensionService.Delete([SelectedModel.Id.Value]);
                await base.Delete();
            }
        }
        protected override async Task ClearFilter()
        {
            // Only the name is reset. The active-state selection survives a clear.
            Name = null;
            await RefreshData();
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowDimensionEdit();
        }
        protected override Task<bool> InitializeInternal()
        {
            // The states must exist before the base initialization, because its first search reads
            // SelectedActiveState.
            InitActiveStates();
            // A dimension saved or deleted in its editor reloads the list.
            Messenger.Register<DimensionDto>(EventMessageTypes.DimensionSaved, x => RefreshData().Forget(), this);

            return base.InitializeInternal();
        }
        private void InitActiveStates()
        {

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
            var records = await _dimensionService.GetAllForExcel(Filter);

            foreach (var record in records)
            {
                // The raw state is kept in DBActiveState before ActiveState is overwritten with
                // its display text for the sheet.
                record.DBActiveState = record.ActiveState;
                record.ActiveState = record.ActiveState.GetDisplayName();
            }

            var fileName = $"Dimension_{DateTime.Now.ToString("yyyy_MM_dd")}";

            var ofd = new SaveFileDialog
            {
                FileName = fileName,
                Filter = "Excel files|*.xlsx",
                DefaultExt = ".xlsx"
            };

            if (ofd.ShowDialog() == true)
            {
                // The workbook is built in memory, then copied to disk. FileMode.Create overwrites
                // any existing file at the chosen path.
                using (var file = await _excelHelper.CreateExcelDocument(records, true))
                {
                    using (var streamMemory = new MemoryStream())
                    {
                        file.SaveAs(streamMemory);
                        using (var fileStream = new FileStream(ofd.FileName, FileMode.Create))
                        {
                            await streamMemory.CopyToAsync(fileStream);
                        }
                    }
                }
            }
        }

        private async Task UploadFile()
        {
            // A file that fails to parse aborts the import before anything is created.
            var result = await _excelHelper.ParseToObject<DimensionsInfo>();

            if (!result.IsSuccess)
            {
                _messageDialog.ShowErrorMessage(result.ErrorMessage);
                return;
            }

            var dataItems = result.BodyItems;

            string message = string.Empty;

            // Rows flagged while parsing are never sent to the service. They appear only in the
            // failure summary.
            var itemsWithError = dataItems.Where(x => x.Error).Select(x => $"{x.Name} - {x.Error}").ToList();
            var bulkModels = dataItems.Where(x => !x.Error).Select(_dimensionMapper.Map).ToList();

            // No single create call receives more than MaxQty rows.
            var bodyChunks = bulkModels.ChunkBy(MaxQty);

            IList<BulkActionProgressModel> statusResult = null;

            const double onePercentWidth = 0.01;
            double currentProgressPosition = 0;
            double progressPercentCount = onePercentWidth;
            double progressIncreaseBorder = onePercentWidth;

            foreach (var chunk in bodyChunks)
            {
                // Cancellation is checked only between chunks. Chunks already sent are not undone,
                // and the summary still reports them.
                if (ActionProgress.IsCancelActionFileRequestSent)
                {
                    break;
                }
                var createResult = await _dimensionService.BulkDimensionCreateAsync(chunk, ActionIdentifier);

                string createErrorMessage = string.Empty;
                // A chunk row counts as created only if the service echoes back its Number. Every
                // other row in the chunk is reported as an existing name.
                var addedItems = chunk.Where(x => createResult.BodyItems.Any(y => y == x.Number)).ToList();
                // The All check makes this the exact complement of addedItems, so each chunk row
                // lands in exactly one of the two lists.
                var errorItems = chunk.Where(x => createResult.BodyItems.All(y => y != x.Number)).ToList();

                if (errorItems.Any())
                {
                    createErrorMessage = errorItems.Select(x => $"{x.Name} Dimension is already existing with this Name").Join($"{Environment.NewLine}");
                 }
                 // The duplicate message is built before this guard, so it is ready whenever the
                 // guard lets the loop continue.
                 GuardHelper.EnsureSuccess(createResult);
                // Status is looked up by ActionIdentifier after each chunk. The summary below
                // reads statusResult as the last processed chunk left it.
                statusResult = await _orderBulkActionStatusService.GetBulkActionStatus(ActionIdentifier);       
                

                foreach (var item in statusResult)
                {
                    item.ErrorMessage = createErrorMessage;
                    item.Label = "Creating Dimension";
                }
            }

            // statusResult stays null when no chunk ran, for example on an empty file or an
            // immediate cancel. The null-conditional calls then leave both service-side lists
            // null, and the count checks below are skipped.
            var countNoErrors = statusResult?
                .AsEnumerable()
                .Where(x => x.Success)
                .ToList();

            if (countNoErrors?.Count > 0)
            {
                message = $"There are {countNoErrors.Count} Dimension were successfully created {Environment.NewLine}";
            }

            var dataItemsErrorList = statusResult?
                .AsEnumerable()
                .Where(x => !x.Success)
                .ToList();

            if (dataItemsErrorList?.Count > 0)
            {
                var itemsError = dataItemsErrorList.Select(x => x.ErrorMessage).ToList();
                itemsWithError.AddRange(itemsError);
            }

            if (itemsWithError.Count > 0)
            {
                message += $"There are {itemsWithError.Count} Dimension were not created:{Environment.NewLine}";
                // The count above covers every failure, but only the first 50 messages in sorted
                // order are listed, which keeps the dialog readable.
                message += itemsWithError.OrderBy(x => x).Take(50).Join($"{Environment.NewLine}"); 
            }

            // An empty message is still shown when nothing was created and nothing failed.
            _messageDialog.ShowMessage(message, DrawingHelper.GetInformationImageSource(), "Import");
        }
    }
}
