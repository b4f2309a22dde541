using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using NLog;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Resources;
using OMS.Shared.Common.Helpers;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.Utils.Helpers.Messenger;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs
{
	/// <summary>
	/// Drives the incoming-PO selector: a filterable, multi-select list of purchase orders with a
	/// read-only quick view of any of them. Confirm returns the ids the user ticked; Cancel
	/// returns null.
	/// </summary>
	public class IncludeIncomingPosDialogViewModel : BaseViewModel
	{
		private readonly Logger _log;
		/// <summary>
		/// Upper bound on panels kept in _loadedQuickViews; Remember releases the least recently
		/// loaded ones beyond it, so with 25 kept, loading a 26th destroys the oldest.
		/// </summary>
		private const int MaxCachedQuickViews = 25;

		private ICollectionView _optionsView;

		public IncludeIncomingPosDialogViewModel(NavigationManager navigationManager,
			Messenger messenger,
			ViewParams viewParams,
			LoggerFactory loggerFactory)
			: base(navigationManager, messenger, viewParams)
		{
			_log = loggerFactory.Logger;
		}

		#region Commands

		public DelegateCommand ConfirmCommand =>
			GetCommand(() => ConfirmCommand, Confirm);

		public DelegateCommand CancelCommand =>
			GetCommand<DelegateCommand, BaseDialogContent>(() => CancelCommand, Cancel);

		public AsyncDelegateCommand<long?> OpenPoCommand =>
			GetAsyncCommand(() => OpenPoCommand, OpenPo);

		public DelegateCommand SelectAllCommand =>
			GetCommand(() => SelectAllCommand, SelectAll);

		public DelegateCommand ClearSelectionCommand =>
			GetCommand(() => ClearSelectionCommand, ClearSelection);

		public DelegateCommand ClearSearchCommand =>
			GetCommand(() => ClearSearchCommand, ClearSearch);

		public DelegateCommand CloseQuickViewCommand =>
			GetCommand(() => CloseQuickViewCommand, CloseQuickView);

		#endregion

		#region Quick View Pane

		private PurchaseOrderQuickViewPanelViewModel _quickViewPanel;
		private bool _isQuickViewOpen;
		private bool _isQuickViewLoading;
		private bool _quickViewHasError;
		private string _quickViewErrorMessage;
		private string _quickViewTitle;
		private long? _quickViewPoId;
		/// <summary>
		/// Bumped by every open, close and dialog close; a background load applies its result only
		/// if its captured id still equals this value.
		/// </summary>
		private int _quickViewRequestId;
		/// <summary>
		/// Set once by NotifyDialogClosed and never cleared, so a load finishing afterwards is
		/// always discarded.
		/// </summary>
		private bool _isDialogClosed;

		private readonly Dictionary<long, PurchaseOrderQuickViewPanelViewModel> _loadedQuickViews = new Dictionary<long, PurchaseOrderQuickViewPanelViewModel>();
		/// <summary>
		/// Load order of the cached ids, oldest first; it holds the same ids as _loadedQuickViews
		/// and drives eviction.
		/// </summary>
		private readonly List<long> _quickViewOrder = new List<long>();

		/// <summary>
		/// Panel of the purchase order shown in the quick-view pane. Loaded panels are kept per
		/// purchase order for the session, so reopening one does not reload it.
		/// </summary>
		public PurchaseOrderQuickViewPanelViewModel QuickViewPanel { get => _quickViewPanel; set => SetProperty(() => QuickViewPanel, ref _quickViewPanel, value); }

		public bool IsQuickViewOpen { get => _isQuickViewOpen; set => SetProperty(() => IsQuickViewOpen, ref _isQuickViewOpen, value); }

		public bool IsQuickViewLoading { get => _isQuickViewLoading; set => SetProperty(() => IsQuickViewLoading, ref _isQuickViewLoading, value); }

		public bool QuickViewHasError { get => _quickViewHasError; set => SetProperty(() => QuickViewHasError, ref _quickViewHasError, value); }

		/// <summary>
		/// The editor is shown only while the pane is open and neither loading nor failed.
		/// </summary>
		public bool IsQuickViewContentVisible => IsQuickViewOpen && !IsQuickViewLoading && !QuickViewHasError;

		public string QuickViewErrorMessage { get => _quickViewErrorMessage; set => SetProperty(() => QuickViewErrorMessage, ref _quickViewErrorMessage, value); }

		public string QuickViewTitle { get => _quickViewTitle; set => SetProperty(() => QuickViewTitle, ref _quickViewTitle, value); }

		public long? QuickViewPoId { get => _quickViewPoId; set => SetProperty(() => QuickViewPoId, ref _quickViewPoId, value); }

		#endregion

		#region Properties

		private ObservableCollection<IncomingPoOptionRowViewModel> _options = new ObservableCollection<IncomingPoOptionRowViewModel>();

		public ObservableCollection<IncomingPoOptionRowViewModel> Options => _options;

		public ICollectionView OptionsView => _optionsView;

		public int SelectedCount => Options?.Count(x => x.IsChecked) ?? 0;

		public string SelectedCountText =>
			string.Format(OMS.Resources.Dictionary.l_CrmIncomingPoSelectedCount,
				SelectedCount,
				Options?.Count ?? 0,
				(Options?.Count ?? 0) == 1 ? OMS.Resources.Dictionary.l_CrmIncomingPoSingular : OMS.Resources.Dictionary.l_CrmIncomingPoPlural);

		private int MatchingCount => Options?.Count(FilterRow) ?? 0;

		/// <summary>
		/// With the list narrowed down, "Select all" adding rows the user cannot see is a nasty
		/// surprise, so the button says how many it would actually tick.
		/// </summary>
		public string SelectAllText =>
			HasSearch
				? string.Format(OMS.Resources.Dictionary.l_CrmIncomingPoSelectAllMatching, MatchingCount)
				: string.Format(OMS.Resources.Dictionary.l_CrmIncomingPoSelectAll, Options?.Count ?? 0);

		private bool HasSearch =>
			!string.IsNullOrWhiteSpace(_poSearchText) || !string.IsNullOrWhiteSpace(_vendorSearchText);

		private string _poSearchText;
		private string _vendorSearchText;
		public string PoSearchText { get => _poSearchText; set { if (SetProperty(() => PoSearchText, ref _poSearchText, value)) { _optionsView?.Refresh(); RaiseSelectionCounts(); } } }
		public string VendorSearchText { get => _vendorSearchText; set { if (SetProperty(() => VendorSearchText, ref _vendorSearchText, value)) { _optionsView?.Refresh(); RaiseSelectionCounts(); } } }

		#endregion

		#region ViewParams

		protected override void InitViewParamsInternal()
		{
			if (!ViewParams.HasValue<IncludeIncomingPosInput>("InputModel")) return;

			var input = ViewParams.Get<IncludeIncomingPosInput>("InputModel");
			// A null CurrentlySelected means nothing starts ticked; duplicate ids collapse in the
			// set.
			var selectedIds = new HashSet<long>(input.CurrentlySelected ?? new List<long>());

			// Null entries are dropped. A PO id in CurrentlySelected that has no matching option
			// is not returned by Confirm.
			_options = new ObservableCollection<IncomingPoOptionRowViewModel>(
				(input.Options ?? new List<IncomingPoOptionDto>())
					.Where(x => x != null)
					.Select(x => new IncomingPoOptionRowViewModel(x)
					{
						IsChecked = selectedIds.Contains(x.PoId)
					}));

			// The rows raise this callback so the counters and the select-all caption follow
			// single ticks as well as bulk changes.
			foreach (var row in _options)
				row.CheckedChanged = () => RaiseSelectionCounts();

			_poSearchText = null;
			_vendorSearchText = null;
			// The filter is set on the default view of the new collection; replacing _options
			// afterwards would leave the filter on the old view.
			_optionsView = CollectionViewSource.GetDefaultView(_options);
			_optionsView.Filter = FilterRowObject;

			// _options and the view were replaced, so every binding is refreshed, not only the
			// counters.
			this.RaisePropertiesChanged();
		}

		private bool FilterRowObject(object obj)
		{
			return obj is IncomingPoOptionRowViewModel row && FilterRow(row);
		}

		/// <summary>
		/// Case-insensitive "contains" over the PO number and the vendor name, applied together with
		/// AND so narrowing down on one can be refined by the other.
		/// </summary>
		private bool FilterRow(IncomingPoOptionRowViewModel row)
		{
			if (row == null)
				return false;

			// Search text is trimmed, so text of only spaces filters nothing. A row with a null or
			// empty field never matches a non-empty filter on that field.
			var poFilter = _poSearchText?.Trim();
			var vendorFilter = _vendorSearchText?.Trim();

			if (!string.IsNullOrEmpty(poFilter)
				&& (string.IsNullOrEmpty(row.PoNumber)
					|| row.PoNumber.IndexOf(poFilter, System.StringComparison.OrdinalIgnoreCase) < 0))
				return false;

			if (!string.IsNullOrEmpty(vendorFilter)
				&& (string.IsNullOrEmpty(row.VendorName)
					|| row.VendorName.IndexOf(vendorFilter, System.StringComparison.OrdinalIgnoreCase) < 0))
				return false;

			return true;
		}

		#endregion

		#region Handlers

		private void Confirm(BaseDialogContent dialog)
		{
			// Only ticked rows count, hidden or not, so rows filtered out of view stay in the
			// result.
			var result = new IncludeIncomingPosResult
			{
				SelectedPoIds = Options.Where(r => r.IsChecked).Select(r => r.PoId).ToList()
			};

			// Runs before the result is set, so no load still in flight can update the pane once
			// the caller has the result.
			NotifyDialogClosed();
			dialog?.DialogContainer.SetResult(result);
		}

		private void Cancel(BaseDialogContent dialog)
		{
			NotifyDialogClosed();
			dialog?.DialogContainer.SetResult(null);
		}

		/// <summary>
		/// Invalidates any load still in flight and releases the cached panels, so a quick view that
		/// is still loading cannot land after the selector has closed.
		/// </summary>
		public void NotifyDialogClosed()
		{
			// Confirm and Cancel may both reach here; the guard makes the release run once.
			if (_isDialogClosed)
				return;

			_isDialogClosed = true;
			_quickViewRequestId++;

			ReleaseAllQuickViewPanels();
		}

		/// <summary>
		/// Shows the clicked purchase order in the quick-view pane instead of navigating away from
		/// the selection being built.
		/// </summary>
		private Task<bool> OpenPo(long? poId)
		{
			if (!poId.HasValue)
			{
				_log.Warn("CRM incoming-PO selector: a PO number was clicked with no PO id attached.");
				return Task.FromResult(false);
			}

			ShowPoInQuickViewPane(poId.Value);

			return Task.FromResult(true);
		}

		/// <summary>
		/// Shows an already-loaded panel at once; otherwise the order is loaded in the background
		/// while the pane says what is happening.
		///
		/// A per-click request id ensures a slow read cannot arrive after the user has moved on.
		/// </summary>
		private void ShowPoInQuickViewPane(long poId)
		{
			var row = Options?.FirstOrDefault(x => x.PoId == poId);

			// Bumped before the cache check, so even a cached hit supersedes a load still running
			// for another order.
			_quickViewRequestId++;
			QuickViewPoId = poId;
			// Falls back to a formatted title when the id is not among the options.
			QuickViewTitle = row?.PoNumber ?? string.Format(OMS.Resources.Dictionary.l_CrmIncomingPoQuickViewTitle, poId);

			QuickViewHasError = false;
			QuickViewErrorMessage = null;
			IsQuickViewOpen = true;

			if (_loadedQuickViews.TryGetValue(poId, out var cached))
			{
				QuickViewPanel = cached;
				IsQuickViewLoading = false;

				_log.Info("CRM incoming-PO selector: request {0} showed already-loaded purchase order id {1} ('{2}') from this session.",
					_quickViewRequestId,
					poId,
					QuickViewTitle);
				return;
			}

			IsQuickViewLoading = true;

			_log.Info("CRM incoming-PO selector: request {0} is loading purchase order id {1} ('{2}').",
				_quickViewRequestId,
				poId,
				QuickViewTitle);

			// Fire-and-forget; LoadQuickViewAsync catches every exception itself and reports it
			// through the pane.
			LoadQuickViewAsync(poId, _quickViewRequestId).Forget();
		}

		private async Task LoadQuickViewAsync(long poId, int requestId)
		{
			var startedAt = System.DateTime.UtcNow;

			try
			{
				var panel = DependencyLocatorBase.Resolve<PurchaseOrderQuickViewPanelViewModel>();
				await panel.Initialize();

				var initialisedAt = System.DateTime.UtcNow;
				_log.Info("CRM incoming-PO selector: request {0} initialised the panel for purchase order id {1} in {2:N0} ms.",
					requestId,
					poId,
					(initialisedAt - startedAt).TotalMilliseconds);

				await panel.ShowAsync(poId);

				_log.Info("CRM incoming-PO selector: request {0} loaded purchase order id {1} as '{2}' with {3} item line(s) in {4:N0} ms ({5:N0} ms total).",
					requestId,
					poId,
					panel.Model?.Number ?? "(no number)",
					panel.Model?.OrderItems?.Count ?? 0,
					(System.DateTime.UtcNow - initialisedAt).TotalMilliseconds,
					(System.DateTime.UtcNow - startedAt).TotalMilliseconds);

				// A late or superseded result is dropped without being cached or destroyed.
				if (!IsStillWanted(requestId, poId, "loaded"))
					return;

				Remember(poId, panel);

				QuickViewPanel = panel;
				QuickViewHasError = false;
				QuickViewErrorMessage = null;
				IsQuickViewLoading = false;
			}
			catch (System.Exception ex)
			{
				_log.Error(ex, "CRM incoming-PO selector: request {0} failed to load purchase order id {1} after {2:N0} ms.",
					requestId,
					poId,
					(System.DateTime.UtcNow - startedAt).TotalMilliseconds);

				if (!IsStillWanted(requestId, poId, "failed"))
					return;

				IsQuickViewLoading = false;
				QuickViewHasError = true;
				// The error text is shown in the pane alongside a localised preface, separated by
				// a blank line.
				QuickViewErrorMessage = OMS.Resources.Dictionary.m_CrmIncomingPoLoadFailed
					+ System.Environment.NewLine + System.Environment.NewLine
					+ ex.Message;
			}
		}

		/// <summary>
		/// stage only labels the log line ("loaded" or "failed").
		/// </summary>
		private bool IsStillWanted(int requestId, long poId, string stage)
		{
			if (_isDialogClosed)
			{
				_log.Info("CRM incoming-PO selector: request {0} ({1} purchase order id {2}) was discarded - the selector had already closed.",
					requestId, stage, poId);
				return false;
			}

			if (requestId != _quickViewRequestId)
			{
				_log.Info("CRM incoming-PO selector: request {0} ({1} purchase order id {2}) was discarded - request {3} superseded it.",
					requestId, stage, poId, _quickViewRequestId);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Keeps the panel for later and forgets it again once it is saved or closes its popup, so
		/// the next look-up re-reads the order. Beyond <see cref="MaxCachedQuickViews"/> panels the
		/// oldest ones are released.
		/// </summary>
		private void Remember(long poId, PurchaseOrderQuickViewPanelViewModel panel)
		{
			// Events are hooked once per load; ReleaseQuickViewPanel unhooks them. Forget does
			// not, so a forgotten panel stays subscribed.
			panel.Saved.Add(OnQuickViewPanelSaved);
			panel.ClosePopup.Add(OnQuickViewPanelClosed);

			_loadedQuickViews[poId] = panel;

			// Remove then Add moves a reloaded id to the newest end, so it is not evicted early.
			_quickViewOrder.Remove(poId);
			_quickViewOrder.Add(poId);

			// Evicts from the front of the order list, the least recently loaded, until at most
			// MaxCachedQuickViews remain.
			while (_quickViewOrder.Count > MaxCachedQuickViews)
			{
				var oldest = _quickViewOrder[0];
				_quickViewOrder.RemoveAt(0);
				ReleaseQuickViewPanel(oldest);
			}
		}

		private void OnQuickViewPanelSaved(object sender, System.EventArgs e)
		{
			ForgetPanel(sender as PurchaseOrderQuickViewPanelViewModel);
		}

		private void OnQuickViewPanelClosed(object sender, System.EventArgs e)
		{
			ForgetPanel(sender as PurchaseOrderQuickViewPanelViewModel);
		}

		/// <summary>
		/// Drops a panel that was saved or closed. The identity check keeps a panel that has since
		/// replaced it from being dropped by the event of the one it replaced.
		/// </summary>
		private void ForgetPanel(PurchaseOrderQuickViewPanelViewModel panel)
		{
			// A panel without a model id cannot be matched to a cache entry, so it is ignored.
			if (panel?.Model?.Id is not { } poId)
				return;

			if (_loadedQuickViews.TryGetValue(poId, out var cached) && !ReferenceEquals(cached, panel))
				return;

			Forget(poId);
		}

		/// <summary>
		/// Discards the in-session copy of one PO's details so the next look-up reloads them, rather
		/// than reusing a panel that was built before an edit.
		/// </summary>
		private void Forget(long poId)
		{
			// Only drops the cache entry; the panel is not destroyed and may still be the one on
			// screen.
			_loadedQuickViews.Remove(poId);
			_quickViewOrder.Remove(poId);

			_log.Info("CRM incoming-PO selector: cached details for purchase order id {0} were dropped so the next view re-reads the order.",
				poId);
		}

		private void ReleaseQuickViewPanel(long poId)
		{
			if (!_loadedQuickViews.TryGetValue(poId, out var panel))
				return;

			_loadedQuickViews.Remove(poId);

			if (panel == null)
				return;

			panel.Saved.Remove(OnQuickViewPanelSaved);
			panel.ClosePopup.Remove(OnQuickViewPanelClosed);

			// The panel on screen is unbound before Destroy, so the pane never binds to a
			// destroyed panel.
			if (ReferenceEquals(QuickViewPanel, panel))
				QuickViewPanel = null;

			panel.Destroy();
		}

		private void ReleaseAllQuickViewPanels()
		{
			// Iterates a copy because releasing panels changes the cache while looping.
			foreach (var poId in _quickViewOrder.ToList())
				ReleaseQuickViewPanel(poId);

			_quickViewOrder.Clear();
			_loadedQuickViews.Clear();
		}

		private void CloseQuickView()
		{
			// Closing invalidates any load in flight, so it cannot reopen or fill the pane.
			_quickViewRequestId++;

			IsQuickViewOpen = false;
			IsQuickViewLoading = false;
			QuickViewHasError = false;
			QuickViewErrorMessage = null;
			QuickViewPanel = null;
			QuickViewPoId = null;
			QuickViewTitle = null;

			_log.Info("CRM incoming-PO selector: quick-view pane closed; {0} PO(s) still selected.", SelectedCount);
		}

		private void SelectAll()
		{
			// Ticks only the rows passing the current filter, matching the count in SelectAllText.
			foreach (var row in Options.Where(FilterRow))
				row.IsChecked = true;

			RaiseSelectionCounts();
		}

		/// <summary>
		/// Clears the whole selection, not just the visible rows.
		/// </summary>
		private void ClearSelection()
		{
			foreach (var row in Options)
				row.IsChecked = false;

			RaiseSelectionCounts();
		}

		private void ClearSearch()
		{
			// Empty strings, like null, leave the filter inactive, since HasSearch treats
			// whitespace as no search.
			PoSearchText = string.Empty;
			VendorSearchText = string.Empty;
		}

		/// <summary>
		/// Refreshes the selection counter and the select-all caption.
		/// </summary>
		private void RaiseSelectionCounts()
		{
			RaisePropertyChanged(() => SelectedCount);
			RaisePropertyChanged(() => SelectedCountText);
			RaisePropertyChanged(() => SelectAllText);
		}

		#endregion
	}
}
