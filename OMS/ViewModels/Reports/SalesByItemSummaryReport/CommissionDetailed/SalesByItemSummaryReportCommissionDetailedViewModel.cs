/*
 * A detail panel that loads commission breakdowns for the given sale-order items and
 * customer-credit items. It merges both sources, groups them by channel and then by order type,
 * and fills one group view model per channel and order-type pair. ChannelCommissions exposes the
 * result as a flat list in which only the first group of each channel carries the channel name.
 * ClearDataInternal resets the list to empty, and OpenOrder opens a transaction without awaiting
 * it.
 */
using Microsoft.VisualStudio.Threading;
using OMS.ECommerce.Models.EcpRemoteApi.Orders.Commission;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.ObjectModel;
using INavigationManager = OMS.ViewModels.Core.Navigation.NavigationManager;

namespace OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed
{
    public class SalesByItemSummaryReportCommissionDetailedViewModel: DetailedPanelViewModel<List<long>>
    {
        private ObservableCollection<SalesByItemSummaryReportCommissionDetailedGroupItemsViewModel> _channelCommissions;
        private IList<long> _saleOrderItemIds;
        private IList<long> _customerCreditIds;
        private readonly SaleOrderItemService _saleOrderItemService;
        private readonly CustomerCreditService _customerCreditService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        public SalesByItemSummaryReportCommissionDetailedViewModel(IValidationManager validationManager,
                                                                   MireDex.Client.Utils.ViewParams viewParams,
                                                                   INavigationManager navigationManager,
                                                                   Utils.Helpers.Messenger.Messenger messenger,
                                                                   SaleOrderItemService saleOrderItemService,
                                                                   ITransactionNavigationHelper transactionNavigationHelper,
                                                                   CustomerCreditService customerCreditService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _saleOrderItemService = saleOrderItemService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _customerCreditService = customerCreditService;
        }
        public MireDex.Client.Commands.DelegateCommand OpenOrderCommand =>
            GetCommand<MireDex.Client.Commands.DelegateCommand, NameDto>(() => OpenOrderCommand, OpenOrder);

        public ObservableCollection<SalesByItemSummaryReportCommissionDetailedGroupItemsViewModel> ChannelCommissions { get => _channelCommissions; private set => SetProperty(ref _channelCommissions, value); }

        /// <summary>
        /// The param must be a CommissionDetailedFilterParams: any other type fails the cast, and
        /// null fails on the first member access.
        /// </summary>
        protected override async Task InitData(object param)
        {
            var filterParams = (CommissionDetailedFilterParams)param;

            _saleOrderItemIds = filterParams.SaleOrderItemIds;
            _customerCreditIds = filterParams.CustomerCreditItemIds;

            // Credit details are awaited first, then sale-order details, one after the other and
            // not in parallel.
            var customerCreditsCommissions = await _customerCreditService.GetCustomerCreditItemsCommissionDetails(_customerCreditIds);

            // Sale-order records come before credit records. GroupBy keeps first-appearance order,
            // and the anonymous key compares by value, so records with equal ChannelId share a
            // group.
            var groupedCommissions = (await _saleOrderItemService
                .GetSaleOrderItemsCommissionDetails(_saleOrderItemIds))
                .Concat(customerCreditsCommissions)
                .ToList()
                .GroupBy(x => new { ChannelId = x.ChannelId });

            var channelsCommissions = new List<SalesByItemSummaryReportCommissionDetailedGroupItemsViewModel>();
            foreach (var groupedCommission in groupedCommissions)
            {
                // A channel that has both sale orders and credits is split here into two group
                // view models.
                var ordersCommissions = groupedCommission.GroupBy(
                    x => x.OrderType,
                    (key, g) => new { OrderType = key, OrderCommissions = g.ToList() });

                var commissionsByGrouped = new List<SalesByItemSummaryReportCommissionDetailedGroupItemsViewModel>();
                foreach (var orderCommission in ordersCommissions)
                {
                    var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<SalesByItemSummaryReportCommissionDetailedGroupItemsViewModel>();

                    // The fee columns come only from the group's first record. Fees that appear
                    // only on later records get no column.
                    var commissionDetailItems = orderCommission.OrderCommissions.First().CommissionDetailItems;
                    // The columns must exist before the commission rows are assigned on the next
                    // line.
                    viewModel.FillChannelFeeNames(commissionDetailItems);
                    viewModel.OrderCommissions = new ObservableCollection<OrderItemCommissionDetailItems>(orderCommission.OrderCommissions.ToList());

                    commissionsByGrouped.Add(viewModel);
                }

                // Only the channel's first group gets ChannelName, so the name shows once above
                // all of that channel's groups.
                var firstGroupedCommission = commissionsByGrouped.FirstOrDefault();
                if (firstGroupedCommission != null)
                {
                    firstGroupedCommission.ChannelName = groupedCommission.First().ChannelName;
                }

                channelsCommissions.AddRange(commissionsByGrouped);
            }

            // The whole collection is replaced once, so the view receives a single change
            // notification.
            ChannelCommissions = new ObservableCollection<SalesByItemSummaryReportCommissionDetailedGroupItemsViewModel>(channelsCommissions);
        }

        protected override void ClearDataInternal()
        {
            // Clearing leaves an empty collection instead of null.
            ChannelCommissions = new ObservableCollection<SalesByItemSummaryReportCommissionDetailedGroupItemsViewModel>();
        }

        private void OpenOrder(NameDto nameDto)
        {
            // Forget discards the task, so OpenOrder returns before the transaction opens, and a
            // null nameDto throws here.
            _transactionNavigationHelper.OpenTransaction(nameDto.BusinessObjectType, nameDto.Id).Forget();
        }
    }
}
