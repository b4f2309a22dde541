/*
 * Loads and shows the sheets a scheduled sheet rule would produce. The request comes from the view
 * parameters in InitViewParamsInternal, and Initialize needs it already set. Initialize calls the
 * automation service once, fills Sheets, and keeps loading, loaded and error flags that feed the
 * status line. Commands open an item's edit view or close the dialog.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.InventoryCount.SheetRules;
using OMS.Navigation;
using OMS.Remote.Services.Orders.InventoryCount;
using OMS.Resources;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
    using Dictionary = OMS.Resources.Dictionary;
	public class ScheduledRuleSheetsPreviewDialogViewModel : BaseViewModel
	{
		private readonly InventoryCountAutomationService _automationService;
		private readonly NavigationExplorer _navigationExplorer;
		private readonly PreviewRowsStatusText _statusText = new PreviewRowsStatusText();

		private ScheduledRuleCountPreviewRowsContract _request;
		private ScheduledRuleCountSheetPreviewDto _selectedSheet;
		private bool _isLoading;
		private bool _hasLoaded;
		private string _loadError;

		public ScheduledRuleSheetsPreviewDialogViewModel(ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, InventoryCountAutomationService automationService, NavigationExplorer navigationExplorer)
			: base(navigationManager, messenger, viewParams)
		{
			_automationService = automationService;
			_navigationExplorer = navigationExplorer;
			Sheets = new ObservableRangeCollection<ScheduledRuleCountSheetPreviewDto>();
		}

		public DelegateCommand OpenItemCommand => GetCommand<DelegateCommand, CycleCountPreviewSheetRowDto>(() => OpenItemCommand, OpenItem);

		public DelegateCommand CloseDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);

		public ObservableRangeCollection<ScheduledRuleCountSheetPreviewDto> Sheets { get; }

		public ScheduledRuleCountSheetPreviewDto SelectedSheet { get => _selectedSheet; set { _selectedSheet = value; RaisePropertyChanged(nameof(SelectedSheet)); } }

		/// <summary>
		/// With no selection this shows the pick-one prompt; otherwise it formats the sheet name
		/// with that sheet's row total.
		/// </summary>
		public string SelectedSheetHeader => SelectedSheet != null ? string.Format(Dictionary.m_inventoryCountRuleSheetsRowsOn, SelectedSheet.SheetName, SelectedSheet.TotalRows) : Dictionary.m_inventoryCountRuleSheetsPickOne;

		public bool IsLoadingSheets => _isLoading;

		public string LoadError => _loadError;

		/// <summary>
		/// Sheets arrive in one call, so shown and total are both the sheet count. With no search,
		/// an empty result gives the plain empty text.
		/// </summary>
		public string SheetsShown => _statusText.Describe(IsLoadingSheets, _hasLoaded, LoadError, Sheets.Count, Sheets.Count, null);

		protected override void InitViewParamsInternal()
		{
			base.InitViewParamsInternal();
			// A null entry or a value of another type leaves the request null, and Initialize then
			// loads nothing.
			_request = ViewParams["InventoryCountPreviewRows"] as ScheduledRuleCountPreviewRowsContract;
		}

		public override async Task Initialize()
		{
			await base.Initialize();

			if (_request == null)
			{
				return;
			}

			// Raised before the await so the status line shows loading while the call runs.
			_isLoading = true;
			RaisePropertyChanged(nameof(IsLoadingSheets));
			RaisePropertyChanged(nameof(SheetsShown));

			try
			{
				// Only the rule id from the request is sent to the service.
				var result = await _automationService.PreviewSheetRuleSheets(_request.InventoryCountSheetRuleId);

				// Cleared before refilling so a repeated load does not duplicate sheets. A null
				// result leaves the list empty but still counts as loaded.
				Sheets.Clear();
				foreach (var sheet in result ?? new List<ScheduledRuleCountSheetPreviewDto>())
				{
					Sheets.Add(sheet);
				}
				_hasLoaded = true;
				_loadError = null;
			}
			catch (Exception ex)
			{
				// If the service call throws, its message becomes the status text, and Sheets and
				// the loaded flag keep their earlier values.
				_loadError = ex.Message;
			}
			finally
			{
				// Runs on success and failure alike, so loading always ends and the header
				// refreshes along with the status.
				_isLoading = false;
				RaisePropertyChanged(nameof(IsLoadingSheets));
				RaisePropertyChanged(nameof(SheetsShown));
				RaisePropertyChanged(nameof(SelectedSheetHeader));
			}
		}

		private void OpenItem(CycleCountPreviewSheetRowDto row)
		{
			if (row == null)
			{
				return;
			}

			// Writes into the shared view parameters, overwriting any earlier Id or ItemId before
			// the item edit view opens.
			ViewParams["Id"] = row.ItemId;
			ViewParams["ItemId"] = row.ItemId;
			_navigationExplorer.ShowItemEdit();
		}

		private void CloseDialog(BaseDialogContent dialog)
		{
			// A null dialog does nothing; the result handed back is always null.
			dialog?.DialogContainer.SetResult(null);
		}
	}
}
