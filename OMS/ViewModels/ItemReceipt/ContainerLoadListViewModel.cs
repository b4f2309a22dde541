/*
 * Lists container load orders that match a filter and, for the ticked rows, turns them into item
 * receipts or sale orders, or opens a quick-view panel for the current row. The inherited list
 * machinery runs the search, and search results become row view models that point back to this
 * list. The tab view model set as Parent receives the loading flag and the counters from each
 * refresh. It is held only through a weak reference, so every call to it is skipped when it is
 * absent. Receiving reports progress through the counters below, then refreshes the list and opens
 * every receipt that came back.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.ItemReceipt;
using OMS.Navigation;
using OMS.Remote.Services.Orders.ContainerLoadOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.ContainerLoadTracking;
using OMS.ViewModels.ContainerLoadTracking.QuickView;
using System;
using System.Threading.Tasks;
using OMS.Utils.Helpers.Messenger;
using System.Linq;
using System.Collections.Generic;

namespace OMS.ViewModels.ItemReceipt
{
	public class ContainerLoadListViewModel : ListViewModel<
			ContainerLoadTrackingListItemModel, ContainerLoadOrderFilterModel, ContainerLoadTrackingListItemViewModel>
	{
		private readonly ContainerLoadOrderService _service;
		private readonly SaleOrderService _saleOrderService;
		private readonly ITransactionNavigationHelper _transactionNavigationHelper;
		private readonly SecurityManager _securityManager;
		private readonly ISendNotificationManager _sendNotificationManager;
		private readonly NavigationExplorer _explorer;
		/// <summary>
		/// Weak link to the owning tab; Parent reads null when it was never set or has been
		/// collected.
		/// </summary>
		private WeakReferenceEx<ItemReceiptTabListViewModel> _parentViewModel;

		public ContainerLoadListViewModel(ViewParams viewParams,  ContainerLoadOrderService service, NavigationManager navigationManager, Messenger messenger, NavigationExplorer explorer,
			ColumnSelectorViewModel columnSelector, ContainerLoadTrackingQuickViewPanelViewModel containerLoadTrackingQuickViewPanelViewModel, SaleOrderService saleOrderService, 
			ITransactionNavigationHelper transactionNavigationHelper, SecurityManager securityManager, ISendNotificationManager sendNotificationManager)
			: base(viewParams, service, navigationManager, messenger)
		{
			_service = service;
			_explorer = explorer;
			ColumnSelector = columnSelector;
			_saleOrderService = saleOrderService;
			_transactionNavigationHelper = transactionNavigationHelper;
			_securityManager = securityManager;
			_sendNotificationManager = sendNotificationManager;
			ContainerLoadTrackingQuickViewPanel = containerLoadTrackingQuickViewPanelViewModel;
		}

		#region Commands

		public SimpleAsyncDelegateCommand CreateSaleOrderCommand  => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => CreateSaleOrderCommand, CreateSaleOrder, CanCreateSaleOrder);

		public SimpleAsyncDelegateCommand ReceiveCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ReceiveCommand, Receive, CanReceive);
		public DelegateCommand ShowQuickViewCommand => GetCommand<DelegateCommand>(() => ShowQuickViewCommand, ShowQuickView);

		#endregion

		#region DelegateCommand methods

		/// <summary>
		/// Progress state for Receive, shown as processed / total in the loading message.
		/// </summary>
		private int _totalProcessCount;
		private int _processedCount;

		/// <summary>
		/// Starts counting the loads a run processes; the progress shows in the loading message.
		/// </summary>
		private void SetTotalProcessCount(int total)
		{
			_totalProcessCount = total;
			_processedCount = 0;
			// Shows "0 / n" before any work starts, so the total is visible while the service call
			// is pending.
			SetProgressMessage($"{_processedCount} / {_totalProcessCount}");
		}

		/// <summary>
		/// Counts one more processed load.
		/// </summary>
		private void IncrementProcessedCount()
		{
			_processedCount++;
			SetProgressMessage($"{_processedCount} / {_totalProcessCount}");
		}

		private async Task Receive()
		{
			// Takes every ticked row and reads Id.Value, so each ticked row is expected to carry
			// an Id.
			var selectedIds = Items.Where(x => x.Selected).Select(x => x.Id.Value).ToList();
			IList<ItemReceiptDto> newItemReceipts;

			SetTotalProcessCount(selectedIds.Count);
			using (new WaitDialogManager(this))
			{
				newItemReceipts = await _service.Receive( selectedIds);
				// The count advances only after the single service call returns, one step per
				// selected id, ending at n / n.
				foreach (var item in selectedIds)
				{
					IncrementProcessedCount();
				}
			}

			// A receipt counts as a creation error when any of its container load ids came back
			// null; this query is lazy and is re-evaluated by each Any, Count and Select below.
			var creationErrors = newItemReceipts.Where(x => x.ContainerLoadOrderIds.Any(a => a == null));
			// Refreshes and opens only when at least one receipt links to a real load; an empty
			// result or one with only null ids falls to the no-data error.
			if (newItemReceipts.Any(x => x.ContainerLoadOrderIds.Any(a => a != null)))
			{
				await Search(true);
				// Every returned receipt opens, including those counted as errors.
				foreach (var newItemReceipt in newItemReceipts)
					_transactionNavigationHelper.OpenTransaction(BusinessObjectType.ItemReceipt, newItemReceipt.Id);
				if (creationErrors.Any())
				{
					// With error receipts whose references are A and B, the detail reads "2
					// items:" then "(A), (B)" on the next line.
					var message = string.Format(OMS.Resources.Dictionary.m_DoneButWarning, "create receipts", $"{creationErrors.Count()} items:\n({string.Join("), (", creationErrors.Select(x => x.ReferenceNumber))})");
					_sendNotificationManager.Info(message);
				}
				else
				{
					if (newItemReceipts.Any())
						_sendNotificationManager.Success(OMS.Resources.Dictionary.m_ReceiptCreated);
				}
			}
			else
			{
				_sendNotificationManager.Error(OMS.Resources.Dictionary.m_NoDataProvided);
			}
		}

		private bool CanReceive()
			=> Items.Any(x => x.Selected);

		private void ShowQuickView()
		{
			if (SelectedModel == null) return;
			// Any missing link in the chain leaves check null, and GetValueOrDefault turns that
			// into false.
			var check = _securityManager?.CurrentUser?.Roles?.Contains(UserRoles.CAN_UPDATE_QUICK_VIEW);
			if (check.GetValueOrDefault())
			{
				// A row without an Id also ends in the access-denied message, even for a user who
				// holds the role.
				if (SelectedModel.Id.HasValue)
				{
					ContainerLoadTrackingQuickViewPanel.Show(SelectedModel.Id.Value);
					return;
				}
			}
			_sendNotificationManager.Error(OMS.Resources.Dictionary.m_AccessDenied);
		}

		#endregion

		#region Properties

		public ContainerLoadTrackingQuickViewPanelViewModel ContainerLoadTrackingQuickViewPanel { get; set; }

		public ItemReceiptTabListViewModel Parent
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<ItemReceiptTabListViewModel>(value);
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Routes the loading state to the parent's IsDataLoading flag; with no parent attached,
		/// nothing reflects it.
		/// </summary>
		public override void Wait(bool state)
		{
			if(Parent != null)
				Parent.IsDataLoading = state;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Stores the new filter and raises property changes before running the base search with
		/// true, so the search reads the updated Filter.
		/// </summary>
		public async Task Search(ContainerLoadOrderFilterModel filter)
		{
			Filter = filter;
			RaisePropertiesChanged();
			await Search(true);
		}

		#endregion

		#region ListViewModel Overrides

		protected override void EditModel()
		{
			// Opens the selected load; with no selection a null Id is passed.
			_transactionNavigationHelper.OpenTransaction(BusinessObjectType.ContainerLoadOrder, SelectedModel?.Id);
		}

		protected override Task NewModel()
		{
			_transactionNavigationHelper.OpenTransaction(BusinessObjectType.ContainerLoadOrder, null);
			return Task.CompletedTask;
		}

		protected override async Task<bool> InitializeInternal()
		{
			// The quick-view panel is initialized before the base list initialization runs.
			await ContainerLoadTrackingQuickViewPanel.Initialize();
			return await base.InitializeInternal();
		}

		protected override async Task<bool> InitColumnPicker()
		{
			List<ColumnSelectorItemViewModel> columns = new List<ColumnSelectorItemViewModel>();

			void AddColumn(string name, Func<bool> isVisible = null)
			{
				// Each column gets its own instance resolved from the container, mapped with its
				// header, true and an optional visibility check.
				var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
				column.Map(name, true, isVisible);
				columns.Add(column);
			}

			AddColumn("Reference #");
			AddColumn("Booking #");
			AddColumn("Container #");
			AddColumn("Forwarder");
			AddColumn("Shipper");
			AddColumn("Vendors");
			AddColumn("PO #");
			AddColumn("Items");
			// The three cost columns take their role checks as delegates rather than values: COGS
			// and Total Cost need CAN_VIEW_FINANCIAL_DATA, and Landed Cost needs
			// CAN_VIEW_SHARED_PRICE.
			AddColumn("Total COGS", () => _securityManager.CurrentUser.Roles.Any(x => x == UserRoles.CAN_VIEW_FINANCIAL_DATA));
			AddColumn("Total Landed Cost", () => _securityManager.CurrentUser.Roles.Any(x => x == UserRoles.CAN_VIEW_SHARED_PRICE));
			AddColumn("Total Cost", () => _securityManager.CurrentUser.Roles.Any(x => x == UserRoles.CAN_VIEW_FINANCIAL_DATA));
			AddColumn("Export port");
			AddColumn("Import port");
			AddColumn("Store");
			AddColumn("Departure");
			AddColumn("Est. Arrival");
			AddColumn("Sched. Delivery");
			AddColumn("Container Size");
			AddColumn("Status");
			return await ColumnSelector.Init(columns, "Shipment Load Tracking", true);
		}

		protected override IEnumerable<ContainerLoadTrackingListItemViewModel> MapSearchResultToItems(IEnumerable<ContainerLoadTrackingListItemModel> items)
		{
			// The projection is lazy, so each enumeration resolves fresh row view models, each
			// wired to this list as its parent.
			return items.Select(x=> { var model = DependencyLocatorBase.DependencyContainer.Resolve<ContainerLoadTrackingListItemViewModel>(); model.Model = x; model.ParentViewModel = this; return model; });
		}

		protected override async Task RefreshCounters()
		{
			// Counters are loaded for the current Filter and handed to the parent tab if one is
			// attached.
			var counters = await _service.LoadCounters(Filter);
			Parent?.MapContainerLoadCounters(counters);
		}

		#endregion

		private async Task CreateSaleOrder()
		{
			// Unlike Receive, rows without an Id are skipped here.
			var containerLoadIds = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value).ToList();
			var containerLoadToSaleOrder = await _saleOrderService.GetSaleOrderModelFromContainerLoadOrder(new OMS.Models.Booking.BookingContainerLoadListRequestModel { ReportsType = ReportType.SaleOrder, HBLIds = containerLoadIds, CreateSaleOrderPerDropship = true });
			// Each returned model opens in its own new sale order as its input model; with none
			// returned a blank sale order opens.
			if (containerLoadToSaleOrder.Count > 1)
				foreach (var saleOrder in containerLoadToSaleOrder)
				{
					// The shared ViewParams slot is overwritten on each pass, so each sale order
					// gets its own model only if OpenTransaction reads the slot before the next
					// assignment.
					ViewParams["InputModel"] = saleOrder;
					_transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, null);
				}
			else
			{
				ViewParams["InputModel"] = containerLoadToSaleOrder.FirstOrDefault();
				_transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, null);
			}
		}

		private bool CanCreateSaleOrder()
			=> Items.Any(x => x.Selected && x.Id.HasValue);
	}
}
