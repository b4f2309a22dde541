using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Domain.Models;
using OMS.Remote.Services;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Weak;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Core.ColumnPicker
{
    public class ColumnSelectorViewModel : BaseViewModel
	{
		private readonly ColumnSelectorService _columnSelectorService;
		private readonly SecurityManager _securityManager;
		private readonly MessageDialog _messageDialog;

        private readonly AsyncReaderWriterLock _locker = new AsyncReaderWriterLock();

		private bool _isFiltered;

		public FastSmartWeakEvent<EventHandler<EventArgs>> ColumnsChanged { get; } = new FastSmartWeakEvent<EventHandler<EventArgs>>();


		public ColumnSelectorViewModel(ColumnSelectorService columnSelectorService, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, SecurityManager securityManager, MessageDialog messageDialog)
			: base(navigationManager, messenger, viewParams)
		{
			_columnSelectorService = columnSelectorService;
			_securityManager = securityManager;
			_messageDialog = messageDialog;

            Columns = new ObservableRangeCollection<ColumnSelectorItemViewModel>() { NoExceptionOnIndexAccess = true };
		}

		public SimpleAsyncDelegateCommand ResetColumnOrderCommand => GetAsyncCommand(() => ResetColumnOrderCommand, ResetColumnOrderAsync, CanResetColumnOrder);

		/// <summary>
		/// Whether the grid's rows are filtered: FilterCommand turns the filter on or off, ClearFilters
		/// turns it off.
		/// </summary>
		public bool IsFiltered
		{
			get => _isFiltered;
			private set => SetProperty(() => IsFiltered, ref _isFiltered, value);
		}

		public DelegateCommand ClearFilters => GetCommand(() => ClearFilters, () => IsFiltered = false);

		public DelegateCommand FilterCommand => GetCommand<bool>(() => FilterCommand, value => IsFiltered = value);

		/// <summary>
		/// Setup columns in container. Collection order = default order.
		/// </summary>
		/// <param name="initialApplyOverSourcePredicate">the Show values given here win over the saved ones.</param>
		/// <param name="displayBooleanProperties">kept in DisplayBooleanProperties for the view.</param>
		/// <param name="onlyMapped">columns without a key are left out.</param>
		/// <param name="defaultLayout">the order given here wins over the saved order.</param>
		public async Task<bool> Init(IList<ColumnSelectorItemViewModel> columns, string tableKey, bool checkServerData = true, bool initialApplyOverSourcePredicate = false, bool displayBooleanProperties = false, bool onlyMapped = false, bool defaultLayout = false)
		{
			TableKey = tableKey;
			DisplayBooleanProperties = displayBooleanProperties;
			columns = onlyMapped ? columns.Where(x => !string.IsNullOrEmpty(x.ColumnKey)).ToList() : columns;

			foreach (var viewModel in columns)
			{
				viewModel.ParentViewModel = this;
			}

            var existingColumnKeys = Columns.Select(x => x.ColumnKey).ToList();

            // Columns whose key is already present are dropped, so calling Init again adds only
            // new keys.
            columns = columns.Where(x => !existingColumnKeys.Contains(x.ColumnKey)).ToList();

			Columns.AddRange(columns);

			// Defaults are captured before server values are applied, so the collection order
			// passed in becomes the default order.
			foreach (var column in columns)
			{
				column.CaptureDefaults();
			}

			if (!checkServerData)
			{
				foreach (var vm in columns)
				{
					vm.Refresh();
				}
				MarkInitialized();
				return true;
			}

			// Setup columns from server
			var serverColumns = await _columnSelectorService.GetColumns(TableKey, _securityManager.CurrentUser.Id);

			// Check serverColumns
			if (serverColumns.Count == 0)
			{
				// Save default if column table is empty
				SaveInternal(columns).Forget();

				foreach (var vm in columns)
				{
					vm.Refresh();
				}
			}
			else
			{
				// Bind values from server into local
				foreach (var column in columns)
				{
					// SingleOrDefault throws if the server returns the same key twice.
					var serverColumn = serverColumns.SingleOrDefault(x => x.ColumnKey == column.ColumnKey);
					if (serverColumn != null)
					{
						column.SetShow(initialApplyOverSourcePredicate ? column.Show : serverColumn.Show);
						// A null server index keeps the local index.
						column.Index = defaultLayout ? column.Index : serverColumn.Index ?? column.Index;
					}
					column.Refresh();
				}

				// Only the newly added columns are saved here, not the whole collection.
				if (columns.Count != serverColumns.Count)
				{
					SaveInternal(columns).Forget();
				}
			}

			MarkInitialized();
			return true;
		}

		public bool IsInitialized { get; private set; }

		public bool DisplayBooleanProperties { get; private set; }

		public event EventHandler Initialized;

		public event EventHandler ResetRequested;

		/// <summary>
		/// Guards so Initialized fires and the reset command is re-evaluated only once, even across
		/// later Init calls.
		/// </summary>
		private void MarkInitialized()
		{
			if (IsInitialized)
			{
				return;
			}

			IsInitialized = true;
            Initialized?.Invoke(this, EventArgs.Empty);
            ResetColumnOrderCommand.RaiseCanExecuteChanged();
        }

		/// <summary>
		/// Setup column in container. Collection order = default order.
		/// </summary>
		/// <summary>
		/// Keys of the visible columns in their display order, as sent to server-side exports.
		/// </summary>
		public IList<string> BuildColumns()
		{
			return Columns?.Where(x => x.IsVisible)
			               .OrderBy(x => x.Index ?? int.MaxValue)
			               .Select(x => x.ColumnKey)
			               .ToList() ?? new List<string>();
		}

		public Task<bool> SetNewTableKey(string tableKey)
		{
			// The old collection is passed as the input list and Columns is replaced with an empty
			// one, so Init sees no existing keys and adds every column again under the new table
			// key.
			var columns = _columns; // Keep default order
			Columns = new ObservableRangeCollection<ColumnSelectorItemViewModel>();
			return Init(columns, tableKey);
		}

		public void Refresh()
		{
			if (Columns == null)
			{
				return;
			}

			foreach (var column in Columns)
			{
				column.Refresh();
			}
		}

		public void RaiseDisplayName()
		{
			if (Columns == null)
			{
				return;
			}

			foreach (var column in Columns)
			{
				column.RaiseDisplayName();
			}
		}

		/// <summary>
		/// Every call saves the whole collection; saves are serialized by the write lock.
		/// </summary>
		public void Update()
		{
			ColumnsChanged?.Raise(this, EventArgs.Empty);
			SaveInternal(Columns).Forget();
		}

		/// <summary>
		/// Changing Index does not save on its own; the change is sent with the next save.
		/// </summary>
		public void UpdateColumnIndex(string columnKey, int displayIndex)
		{
			var column = this[columnKey];
			if (column != null)
			{
				column.Index = displayIndex;
			}
		}

		public bool Show(string key, bool value)
		{
			var column = this[key];
			if (column == null)
			{
				return false;
			}

			column.Show = value;
			return true;
		}

		public void RaiseDisplayNameEventHandler(object sender, EventArgs e)
		{
			RaiseDisplayName();
		}

        protected string TableKey { get; set; }

		private ObservableRangeCollection<ColumnSelectorItemViewModel> _columns;
		/// <summary>
		/// The columns currently shown.
		/// </summary>
		public IEnumerable<ColumnSelectorItemViewModel> SelectedItems => Columns?.Where(x => x.IsVisible) ?? Enumerable.Empty<ColumnSelectorItemViewModel>();

		public ObservableRangeCollection<ColumnSelectorItemViewModel> Columns
		{
			get => _columns;
			set => SetProperty(() => Columns, ref _columns, value);
		}

		/// <summary>
		/// All columns of the selector: the same list as Columns.
		/// </summary>
		public ObservableRangeCollection<ColumnSelectorItemViewModel> Items => Columns;

		/// <summary>
		/// The columns the selector was built from: the same list as Columns.
		/// </summary>
		public ObservableRangeCollection<ColumnSelectorItemViewModel> Source => Columns;

		/// <summary>
		/// The columns shown, in display order.
		/// </summary>
		public IList<ColumnSelectorItemViewModel> SelectedColumns =>
			Columns?.Where(x => x.IsVisible).OrderBy(x => x.Index ?? int.MaxValue).ToList() ?? new List<ColumnSelectorItemViewModel>();

		/// <summary>
		/// The keys of the columns shown, in display order.
		/// </summary>
		public IList<string> GetSelectedColumns() => SelectedColumns.Select(x => x.ColumnKey).ToList();

		/// <summary>
		/// The keys of the columns shown, in display order, as the report exports take them.
		/// </summary>
		public IList<string> GetReportColumnList() => GetSelectedColumns();

		public ColumnSelectorItemViewModel this[int i]
		{
			get => Columns?[i];
			set
			{
				if (Columns == null)
				{
					return;
				}

				Columns[i] = value;
			}
		}

		public ColumnSelectorItemViewModel this[string column]
		{
			// Returns null when no column has the key.
			get => this.Columns.FirstOrDefault(x => x.ColumnKey == column);
			set
			{
				// Every column with a matching key is replaced, not only the first.
				for (var c = 0; c < this.Columns.Count; c++)
				{
					if (this.Columns[c].ColumnKey == column)
					{
						this.Columns[c] = value;
					}
				}
			}
		}

		private bool CanResetColumnOrder()
		{
			return !string.IsNullOrEmpty(TableKey);
		}

		private async Task ResetColumnOrderAsync()
		{
			// Nothing is sent to the server unless the user confirms with Yes.
			if (_messageDialog.Show(
				Dictionary.m_resetColumnOrderConfirm,
				Dictionary.l_resetColumnOrder,
				MessageType.Question,
				MessageBoxButton.YesNo) != MessageBoxResult.Yes)
			{
				return;
			}

            bool serverSucceeded;
            // Sharing the write lock with saves keeps a reset from interleaving with a pending
            // save.
            await using (await _locker.WriteLockAsync())
            {
                serverSucceeded = await _columnSelectorService.ResetColumnOrder(TableKey);
            }

            await ApplyResetOutcomeOnUiThreadAsync(serverSucceeded);
        }

        /// <summary>
        /// Column changes must run on the dispatcher thread; with no application dispatcher they
        /// run on the current thread.
        /// </summary>
        private async Task ApplyResetOutcomeOnUiThreadAsync(bool serverSucceeded)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                ApplyResetOutcome(serverSucceeded);
                return;
            }

            await dispatcher.InvokeAsync(() => ApplyResetOutcome(serverSucceeded));
        }

        /// <summary>
        /// Applies UI state after a manual column order reset.
        /// </summary>
        public void ApplyResetOutcome(bool serverSucceeded)
        {
            // On a failed server reset the local order is left unchanged.
            if (!serverSucceeded)
            {
                return;
            }

            ApplyDefaultOrder();
        }

        /// <summary>
        /// Restores layout order captured at Init and updates live column instances.
        /// </summary>
        public void ApplyDefaultOrder()
        {
            foreach (var column in Columns)
            {
                column.RestoreDefaultOrder();
            }

            // Raised after every column has its default index back, so listeners see the complete
            // order.
            ResetRequested?.Invoke(this, EventArgs.Empty);
        }

        private async Task SaveInternal(IList<ColumnSelectorItemViewModel> columns)
		{
            await using (await _locker.WriteLockAsync())
            {
                // Columns without a key are not sent to the server.
                var columnSelectorItemModels = columns
					.Where(x => !string.IsNullOrEmpty(x.ColumnKey))
					.Select(column => column.GetModel())
					.ToList();

				await _columnSelectorService.SaveList(TableKey, _securityManager.CurrentUser.Id, columnSelectorItemModels);
			}
		}
    }
}
