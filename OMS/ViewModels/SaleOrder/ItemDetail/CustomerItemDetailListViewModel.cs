/*
 * Lists item-level sales report rows, filtered by a required date range and by an item name, order
 * numbers and a customer name. An optional init model from the view parameters seeds the date
 * range, date validation and these filter values during initialization. ApplySearchParams copies
 * them into the filter, RefreshCounters loads the amount total for the same filter, and each
 * result row is wrapped in a CustomerItemDetailViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Reports;
using OMS.Reports.Client.Services;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Item;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.SaleOrder.ItemDetail;

public class CustomerItemDetailListViewModel : ListViewModel<CustomerSalesRepItemDetailListItemDto, CustomerSalesRepItemDetailFilter, CustomerItemDetailViewModel>
{
	private readonly ITransactionNavigationHelper _transactionNavigationHelper;

	private readonly ReportDataSourceService _reportService;

	private readonly ItemService _itemService;

	private string _itemName;

	private string _customerName;

	private string _orderNumbers;

	private SalesByItemDetailReportInitModel _initModel;

	private decimal _totalAmount;

	public DelegateCommand OpenTransactionCommand => GetCommand<DelegateCommand, NameDto>(() => OpenTransactionCommand, OpenTransaction);

	public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

	public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

	public string ItemName => _itemName;

	public string OrderNumbers => _orderNumbers;

	public string CustomerName => _customerName;

	public decimal TotalAmount
	{
		get => _totalAmount;
		private set
		{
			_totalAmount = value;
			RaisePropertyChanged(() => TotalAmount);
		}
	}

	public CustomerItemDetailListViewModel(ViewParams viewParams, ReportDataSourceService service, NavigationManager navigationManager, Messenger messenger, ListFilterDateRangeRequiredViewModel listFilterDateRange, ITransactionNavigationHelper transactionNavigationHelper, ItemService itemService)
		: base(viewParams, service, navigationManager, messenger)
	{
		_reportService = service;
		ListFilterDateRange = listFilterDateRange;
		_transactionNavigationHelper = transactionNavigationHelper;
		_itemService = itemService;
		// The date range control is tied to this list, and its validation starts disabled;
		// InitializeInternal may turn it on from the init model.
		ListFilterDateRange.NeedRefresh = true;
		ListFilterDateRange.ParentViewModel = this;
		ListFilterDateRange.DisabledValidation = true;
	}

	protected override void InitViewParamsInternal()
	{
		base.InitViewParamsInternal();
		// The init model is optional; without it the filter starts empty.
		if (ViewParams.HasValue<SalesByItemDetailReportInitModel>("InputModel"))
		{
			_initModel = ViewParams.Get<SalesByItemDetailReportInitModel>("InputModel");
		}
	}

	protected override void ApplySearchParams()
	{
		base.Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
		base.Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
		base.Filter.OrderNumbers = OrderNumbers;
		base.Filter.ItemName = ItemName;
		base.Filter.CustomerName = CustomerName;
		// Item detail is requested on every search, and IgnoreDates is always set to true here
		// whatever the init model says.
		base.Filter.NeedItemDetail = true;
		base.Filter.IgnoreDates = true;
	}

	protected override async Task ClearFilter()
	{
		ListFilterDateRange?.Clear();
		// The public properties have only getters, so the backing fields are reset directly and
		// change notifications are raised by hand before searching again.
		_itemName = null;
		_customerName = null;
		_orderNumbers = null;
		RaisePropertyChanged(() => ItemName);
		RaisePropertyChanged(() => CustomerName);
		RaisePropertyChanged(() => OrderNumbers);
		await Search();
	}

	protected override async Task<bool> InitializeInternal()
	{
		// The date range is initialized first, so SetRange and Validate below act on a ready
		// control.
		await ListFilterDateRange.Initialize();
		if (_initModel is { } initModel)
		{
			// Date validation follows the init model: it stays disabled only when the model asks
			// to ignore dates.
			ListFilterDateRange.DisabledValidation = initModel.IgnoreDates;
			ListFilterDateRange.Validate();
			// Validation may change which commands can run, so their state is refreshed.
			this.RaiseCanExecuteChanged();
			if (initModel.DateFrom.HasValue || initModel.DateTo.HasValue)
			{
				// Applied when either bound is present; the other bound may stay null.
				ListFilterDateRange.SetRange(new OMS.Shared.Common.DateRange.DateRange(initModel.DateFrom, initModel.DateTo));
			}
			if (initModel.ItemId.HasValue)
			{
				// Only the id arrives in the init model, so the item is loaded to obtain the name
				// that the filter uses.
				var item = await _itemService.LoadSingleSellingItemById(new OMS.Models.Shared.Item.SellingItem.LoadSellingItemsByIdsModel
				{
					Ids = new List<long> { initModel.ItemId.GetValueOrDefault() }
				});
				_itemName = item.Name;
				RaisePropertyChanged(() => ItemName);
			}
			if (!string.IsNullOrWhiteSpace(initModel.OrderNumber))
			{
				_orderNumbers = initModel.OrderNumber;
				RaisePropertyChanged(() => OrderNumbers);
			}
			if (!string.IsNullOrWhiteSpace(initModel.CustomerName))
			{
				_customerName = initModel.CustomerName;
				RaisePropertyChanged(() => CustomerName);
			}
		}
		// The base initialization runs last, after every filter value has been set from the init
		// model.
		return await base.InitializeInternal();
	}

	protected override async Task RefreshCounters()
	{
		// The total uses the same Filter as the list, so it matches the rows being shown.
		TotalAmount = (await _reportService.LoadSalesByCustomerSalesRepItemDetailTotals(Filter)).AmountTotals;
	}

	protected override IEnumerable<CustomerItemDetailViewModel> MapSearchResultToItems(IEnumerable<CustomerSalesRepItemDetailListItemDto> items)
	{
		return items.Select((CustomerSalesRepItemDetailListItemDto item) => new CustomerItemDetailViewModel(item));
	}

	private void OpenTransaction(NameDto item)
	{
		// Opens the transaction by its object type and id; the returned navigation is not awaited.
		_transactionNavigationHelper.OpenTransaction(item.BusinessObjectType, item.Id);
	}

	private void CancelDialog(BaseDialogContent dialog)
	{
		// A null dialog is ignored; otherwise the dialog closes with a null result.
		dialog?.DialogContainer.SetResult(null);
	}
}
