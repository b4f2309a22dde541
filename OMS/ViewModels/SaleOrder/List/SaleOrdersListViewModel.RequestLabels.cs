/*
 * Fills the left-menu status counters and the request-label list of the sale order list.
 * MapLeftMenuOrderStatusCounters copies server counts onto status entries, and for some statuses
 * the source depends on SelectedTab. LoadRequestLabelsAsync pages labels from the label service
 * ten at a time into RequestLabels, tracking the server offset in _currentLabelsCount and whether
 * more pages exist in CanLoadRequestLabels. It then calls SelectionChanged and LoadLabelCounters,
 * which asks the sale order service for per-label counts under the current Filter and rebuilds
 * RequestLabels.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Common.Extensions;
using OMS.Core.Base;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Label;
using OMS.Models.Shared.SaleOrder;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;

namespace OMS.ViewModels.SaleOrder.List;

public partial class SaleOrdersListViewModel: SelectableListViewModel<SaleOrderListItemModel, SaleOrderFilter, SaleOrderListItemViewModel>, IListViewModelWithStatuses
{
	#region Methods
	private void MapLeftMenuOrderStatusCounters(SaleOrderCounters counter)
	{
		// A null argument is replaced by a fresh counters object, so each status gets that
		// object's default counts instead of throwing.
		counter ??= new SaleOrderCounters();

		// Entries that are not StatusViewModel<SaleOrderStatus> are skipped. A status whose cases
		// are all tab-guarded keeps its old Counter on other tabs; Draft on the All tab, for
		// example, is not updated.
		foreach (StatusViewModel status in AvailableStatuses)
			if (status is StatusViewModel<SaleOrderStatus> statusViewModel)
				switch (statusViewModel.Value)
				{
					case SaleOrderStatus.Draft when SelectedTab == SaleOrderListTab.DraftSO:
						statusViewModel.Counter = counter.DraftSOCount;
						break;
					case SaleOrderStatus.Draft when SelectedTab == SaleOrderListTab.Estimates:
						statusViewModel.Counter = counter.DraftEstimatesCount;
						break;
					case SaleOrderStatus.Shipped:
						statusViewModel.Counter = counter.ShippedCount;
						break;
					case SaleOrderStatus.Completed when SelectedTab == SaleOrderListTab.Estimates:
						statusViewModel.Counter = counter.CompletedEstimatesCount;
						break;
					case SaleOrderStatus.Completed when SelectedTab == SaleOrderListTab.All:
						// On the All tab both kinds are summed, e.g. 3 completed orders plus 2
						// completed estimates shows 5.
						statusViewModel.Counter = counter.CompletedCount + counter.CompletedEstimatesCount;
						break;
					case SaleOrderStatus.PickedUp:
						statusViewModel.Counter = counter.PickedUpCount;
						break;
					case SaleOrderStatus.Canceled:
						statusViewModel.Counter = counter.CanceledCount;
						break;
					case SaleOrderStatus.ClosedSalesOrder when SelectedTab == SaleOrderListTab.DraftSO:
						statusViewModel.Counter = counter.ClosedCount;
						break;
					case SaleOrderStatus.ClosedSalesOrder when SelectedTab == SaleOrderListTab.Estimates:
						statusViewModel.Counter = counter.ClosedEstimatesCount;
						break;
					case SaleOrderStatus.ClosedSalesOrder when SelectedTab == SaleOrderListTab.All:
						statusViewModel.Counter = counter.ClosedCount + counter.ClosedEstimatesCount;
						break;
					case SaleOrderStatus.Void when SelectedTab == SaleOrderListTab.Estimates:
						statusViewModel.Counter = counter.VoidEstimatesCount;
						break;
					case SaleOrderStatus.Void when SelectedTab == SaleOrderListTab.All:
						statusViewModel.Counter = counter.VoidCount + counter.VoidEstimatesCount;
						break;
					case SaleOrderStatus.Quote when SelectedTab == SaleOrderListTab.DraftSO:
						statusViewModel.Counter = counter.QuotesSOCount;
						break;
					case SaleOrderStatus.Quote when SelectedTab == SaleOrderListTab.Estimates:
						statusViewModel.Counter = counter.QuotesEstimatesCount;
						break;
					case SaleOrderStatus.CreditHold:
						statusViewModel.Counter = counter.CreditOnHoldCount;
						break;
					case SaleOrderStatus.ReadyToProcess:
						statusViewModel.Counter = counter.ReadyToProcessCount;
						break;
					case SaleOrderStatus.Request:
						statusViewModel.Counter = counter.RequestSOCount;
						break;
					case SaleOrderStatus.AcknowledgementPending when SelectedTab == SaleOrderListTab.DraftSO:
						statusViewModel.Counter = counter.AcknowledgementPendingCount;
						break;
					case SaleOrderStatus.AcknowledgementPending when SelectedTab == SaleOrderListTab.Estimates:
						statusViewModel.Counter = counter.PendingCustomerEstimatesCount;
						break;
					case SaleOrderStatus.CustomerApproved:
						statusViewModel.Counter = counter.CustomerApprovedEstimatesCount;
						break;
					case SaleOrderStatus.Proceed:
						statusViewModel.Counter = counter.ProcessedEstimatesCount;
						break;
					case SaleOrderStatus.RejectedEstimate:
						statusViewModel.Counter = counter.RejectedEstimateCount;
						break;
					case SaleOrderStatus.PendingPO:
						statusViewModel.Counter = counter.PendingPOCount;
						break;
					case SaleOrderStatus.InProcess:
						statusViewModel.Counter = counter.InProcessCount;
						break;
					case SaleOrderStatus.ReadyToShip:
						statusViewModel.Counter = counter.ReadyToShipCount;
						break;
					case SaleOrderStatus.PartialShipped:
						statusViewModel.Counter = counter.PartialShippedCount;
						break;
				}
	}

	public void SelectionChanged()
	{
		// A null collection counts as not all selected. An empty one counts as all selected,
		// because All is true for no elements.
		if (RequestLabels?.All(x => x.Selected) ?? false)
		{
			_allLabelsSelected = true;
			RaisePropertyChanged(() => AllLabelsSelected);

			// Once every label is selected, the state moves to the AllLabelsSelected flag and each
			// item's own selection is cleared.
			RequestLabels?.Where(x => x.Selected).ToList().ForEach(x => x.SetSelectionInternal(false));
		}
		else
		{
			_allLabelsSelected = false;
			RaisePropertyChanged(() => AllLabelsSelected);
		}
	}

	/// <summary>
	/// Does nothing and returns an already completed task.
	/// </summary>
	public Task ItemChanged()
	{
		return Task.CompletedTask;
	}

	private async Task LoadRequestLabelsAsync(bool forceReload = false)
	{
		// Returns early unless more pages remain or a reload is forced.
		if (!CanLoadRequestLabels && forceReload == false)
			return;

		// A forced reload starts again at offset zero. Otherwise paging continues after the labels
		// already fetched, e.g. skip is 20 after two pages.
		int skip = 0;
		if (forceReload)
			_currentLabelsCount = 0;
		else
			skip = _currentLabelsCount;

		LabelFilter filter = new LabelFilter
		{
			Skip = skip,
			Take = 10,
			ShowInactive = true
		};

		var labelsPage = await _labelService.Search(filter);

		var dtos = labelsPage.ToList();

		// The offset grows by the full page size, even if LoadLabelCounters later drops some of
		// these labels from RequestLabels.
		_currentLabelsCount += labelsPage.Count;

		var newSelectableViewModels = labelsPage
			.Select(x => new SelectableViewModel<LabelDto>
			{
				ParentViewModel = this,
				Value = x
			}).ToList();

		// An empty page stops further paging and leaves the current list untouched.
		if (dtos.Count == 0)
		{
			CanLoadRequestLabels = false;
			return;
		}

		// A reload, or a first load, replaces the collection. Later pages are appended.
		if (RequestLabels is null || forceReload == true)
			RequestLabels = new ObservableRangeCollection<SelectableViewModel<LabelDto>>(newSelectableViewModels);
		else
			RequestLabels.AddRange(newSelectableViewModels);

		// RowsCount on the first DTO is used as the total. With 20 labels held and RowsCount 25,
		// more pages can still be loaded.
		CanLoadRequestLabels = RequestLabels.Count < dtos.First().RowsCount ? true : false;
		// Hiding is offered only once more than one page of ten is shown.
		CanHideRequestLabels = RequestLabels.Count > 10 ? true : false;

		SelectionChanged();

		await LoadLabelCounters();
	}
	private async Task LoadLabelCounters(IList<SelectableViewModel<LabelDto>>? labels = null)
	{
		// The labels parameter is overwritten here, so the counts always cover the current
		// RequestLabels.
		labels = RequestLabels?.Count > 0 ? RequestLabels?.ToList() : new List<SelectableViewModel<LabelDto>>();

		var labelIds = labels
			.Where(x => x.Value.Id.HasValue)
			.Select(x => x.Value.Id!.Value)
			.ToList();

		// Without any label ids no request is made and the counters stay unchanged.
		if (labelIds.Count == 0)
			return;

		var labelCountsResponse = await _saleOrderService.LoadLabelCounts(Filter, labelIds);

		foreach (var label in labels)
		{
			var nlt = labelCountsResponse.FirstOrDefault(x => x.Id == label.Value.Id);
			// Labels missing from the response get a count of zero.
			label.Counter = nlt?.Count ?? 0;
		}

		// Inactive labels stay only while they have at least one order under the current Filter.
		var expandedList = labels.Where(x => x.Value.IsInactive == false || x.Counter > 0).ToList();

		// A new collection instance is assigned instead of editing the existing one.
		RequestLabels = new ObservableRangeCollection<SelectableViewModel<LabelDto>>(expandedList);
	}
	private void SetIsDraftTab()
	{
		// True only for the DraftSO and DraftEstimate tabs.
		IsDraftTab = SelectedTab.IsIn([SaleOrderListTab.DraftSO, SaleOrderListTab.DraftEstimate]);
	}
	#endregion
}
