/*
 * Lists tax items filtered by name and active state, with row selection, deletion, an edit dialog
 * gated by role, and an Excel import. Rows are TaxItemListModel objects that report selection
 * changes back through SelectionChanged, and sync statuses are loaded for each batch of loaded
 * rows. ImportTaxItems picks and parses a file with a per-row validator and shows any template or
 * row errors. If there are none, it registers a new bulk action with the server and opens the bulk
 * save view with the valid rows and the action's identifier. The list refreshes when an
 * AddedTaxItem message arrives.
 */
using DevExpress.Mvvm;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Taxes;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Orders;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System;

namespace OMS.ViewModels.Dictionary.TaxItem
{
	public class TaxItemListViewModel : ListViewModel<TaxItemDto, TaxItemFilter, TaxItemListModel>
	{
		private bool _selectAll;
		private string _name;
		private ActiveState _activeState;

		private readonly TaxItemService _taxItemService;
		private readonly NavigationExplorer _navigationExplorer;
		private readonly SecurityManager _securityManager;
		private readonly SyncEntityManager _syncEntityManager;
		private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
		private readonly IExcelHelper _excelHelper;

		/// <summary>
		/// The templates an imported tax item spreadsheet follows.
		/// </summary>
		private readonly IList<ExcelUploadObjectType> _formatTemplates = new List<ExcelUploadObjectType> { ExcelUploadObjectType.TaxItem };

		/// <summary>
		/// The errors of the rows of the last import that failed validation.
		/// </summary>
		private IList<string> _importValidationErrors = new List<string>();


		public TaxItemListViewModel(ViewParams viewParams, TaxItemService service, NavigationManager navigationManager, Messenger messenger, TaxItemService taxItemService,
			NavigationExplorer navigationExplorer, SecurityManager securityManager, SyncEntityManager syncEntityManager, IExcelHelper excelHelper, OrderBulkActionStatusService orderBulkActionStatusService)
			: base(viewParams, service, navigationManager, messenger)
		{
			_taxItemService = taxItemService;
			_navigationExplorer = navigationExplorer;
			_securityManager = securityManager;
			_syncEntityManager = syncEntityManager;
			_excelHelper = excelHelper;
			_orderBulkActionStatusService = orderBulkActionStatusService;

			// The list starts unfiltered by active state; ClearFilter returns to this value.
			_activeState = ActiveState.All;
		}

		public SimpleAsyncDelegateCommand ImportTaxItemsCommand => GetAsyncCommand(() => ImportTaxItemsCommand, ImportTaxItems);

		#region Properties
		public bool SelectAll
		{
			get => _selectAll;
			set => SetProperty(ref _selectAll, value);
		}

		public string Name
		{
			get => _name;
			set => SetProperty(ref _name, value);
		}

		public ActiveState ActiveState
		{
			get => _activeState;
			set => SetProperty(ref _activeState, value);
		}
		#endregion

		public void SelectionChanged()
		{
			// True only when every row is selected, which includes an empty list; the field is set
			// directly and the change raised by hand.
			_selectAll = Items.All(x => x.Selected);
			RaisePropertyChanged(() => SelectAll);
			// Lets Delete re-check CanDelete, which depends on which rows are selected.
			RaiseCanExecuteChanged();
		}

		protected override Task<bool> InitializeInternal()
		{
			// A save in the edit view sends AddedTaxItem; the list then reloads in the background
			// without being awaited.
			Messenger.Register<TaxItemDto>(EventMessageTypes.AddedTaxItem, x => RefreshData().Forget(), this);

			return base.InitializeInternal();
		}

		protected override void ShowEditDialog()
		{
			// Users without the TaxItemsAccess role get no dialog and no message.
			if (_securityManager.CurrentUser.Roles.Contains(UserRoles.TaxItemsAccess))
			{
				_navigationExplorer.ShowTaxItemEdit();
			}
		}

		protected override async Task Delete()
		{
			var dialog = new DialogControl<MessageBoxResult>(typeof(CustomMessageBoxControl));
			var result = await dialog.ShowDialog(MessageBoxButton.YesNo, "BradeRo", OMS.Resources.Dictionary.YouSureToDeleteTaxItem, false, false, OMS.Resources.Dictionary.YouSureToDeleteTaxItemNote);

			if (result == MessageBoxResult.Yes)
			{
				// Only selected rows with an Id are sent; rows without one are skipped.
				await _taxItemService.TryDeleteAsync(Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value).ToList());
			}

			// Runs whether or not the user confirmed.
			await base.Delete();
		}

		protected override bool CanDelete()
		{
			return Items?.Any(x => x.Selected) ?? false;
		}

		protected override void ApplySearchParams()
		{
			// Copies the screen's filter inputs into Filter before a search.
			Filter.Name = Name;
			Filter.ActiveState = ActiveState;
		}

		protected override async Task ClearFilter()
		{
			Name = null;
			ActiveState = ActiveState.All;
			await RefreshData();
		}

		protected override IEnumerable<TaxItemListModel> MapSearchResultToItems(IEnumerable<TaxItemDto> items)
		{
			return items.Select(item => new TaxItemListModel(item, this));
		}

		protected override async Task ActionAfterLoad(bool concat, IEnumerable<TaxItemListModel> concatItems)
		{
			// Only the rows just loaded that implement ISyncEntityViewModel get their statuses
			// loaded.
			await _syncEntityManager.LoadStatuses(concatItems.OfType<ISyncEntityViewModel>().ToList());
		}

		#region Import

		private async Task ImportTaxItems()
		{
			var excelDocumentModel = _excelHelper.ImportFile(_formatTemplates);

			if (excelDocumentModel == null)
			{
				return;
			}

			// Each row goes through ValidateExcelModel, and multi-value cells are split on commas.
			var model = await _excelHelper.ParseExcelFile<TaxItemExcelDto>(excelDocumentModel, ValidateExcelModel, valueSeparator: ",");

			// Returns without a message when the parsed file has no data.
			if (model?.HasData == false)
			{
				return;
			}

			// A file that matches none of the templates is rejected before any row errors are
			// looked at.
			if (model.IsTemplateValid == false)
			{
				ShowMessage(OMS.Resources.Dictionary.m_excelFileNotMatchesAnyKnownTemplates, MessageType.Warning);
				return;
			}

			// Any row error stops the whole import: the errors are kept and shown, and nothing is
			// sent.
			if (model.HasValidationErrors)
			{
				SetValidationErrors(model);
				ValidateViewProperties();
				return;
			}

			// Drops rows that lack a non-empty name, a tax type or a tax level before the upload.
			var data = model.Rows.Where(x => !string.IsNullOrEmpty(x.Name) && x.TaxType.HasValue && x.TaxLevel.HasValue).ToList();

			// A new identifier for each import; the bulk save view polls and cancels by it.
			var actionIdentifier = Guid.NewGuid();

			// The status record is created before the bulk save view is opened, so the view has an
			// action to poll.
			var result = await _orderBulkActionStatusService.CreateBulkActionStatus(new BulkActionStatusModel
			{
				Type = BulkBackgroundActionType.BulkCreateUpdateTaxItems,
				ActionIdentifier = actionIdentifier
			});

			if (!result.success)
			{
				// The server's message says why no action was created, and the import stops there.
				ShowMessage(result.actionMessage, MessageType.Warning);
			}
			else
			{
				_navigationExplorer.ShowBulkSaveTaxItemsUpload(data, actionIdentifier);
			}
		}

		/// <summary>
		/// The errors of an imported row: a tax item needs a name, a tax type and a tax level, and
		/// its percentage cannot be negative.
		/// </summary>
		private IList<string> ValidateExcelModel(TaxItemExcelDto row)
		{
			var errors = new List<string>();

			if (string.IsNullOrWhiteSpace(row.Name))
				errors.Add("Name is required.");
			if (!row.TaxType.HasValue)
				errors.Add("Tax Type is required.");
			if (!row.TaxLevel.HasValue)
				errors.Add("Tax Level is required.");
			if (row.TaxRate < 0)
				errors.Add("Tax Percentage cannot be negative.");

			return errors;
		}

		/// <summary>
		/// Shows the message with the icon of its type.
		/// </summary>
		private void ShowMessage(string message, MessageType type)
		{
			new OMS.ViewModels.Core.Helpers.MessageDialog().Show(message, type);
		}

		/// <summary>
		/// Keeps the errors of the import's rows for ValidateViewProperties to report.
		/// </summary>
		private void SetValidationErrors(ExcelParseModel<TaxItemExcelDto> model)
		{
			// A null model or list becomes an empty list, so ValidateViewProperties then shows
			// nothing.
			_importValidationErrors = model?.ValidationErrors ?? new List<string>();
		}

		/// <summary>
		/// Reports the import's row errors kept by SetValidationErrors (the first 50 of them).
		/// </summary>
		private void ValidateViewProperties()
		{
			if (_importValidationErrors.Count == 0)
			{
				return;
			}

			// For example, 120 errors give a message that states 120 and lists the first 50, one
			// per line.
			var errors = string.Join(Environment.NewLine, _importValidationErrors.Take(50));
			ShowMessage($"There are {_importValidationErrors.Count} errors in the file:{Environment.NewLine}{errors}", MessageType.Warning);
		}

		#endregion
	}
}
