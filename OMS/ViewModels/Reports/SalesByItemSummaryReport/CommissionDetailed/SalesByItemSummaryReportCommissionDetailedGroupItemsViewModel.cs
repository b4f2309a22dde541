/*
 * Holds one channel and order-type slice of a commission breakdown for display.
 * FillChannelFeeNames sorts the fee items by OrderIndex and publishes them as ChannelFeeNames. It
 * also appends columns to a shared DataTable: order id, order type and order number, then one
 * decimal column per fee named after the fee. The commission rows are assigned afterwards through
 * OrderCommissions.
 */
using OMS.ECommerce.Models.EcpRemoteApi.Orders.Commission;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Collections.ObjectModel;
using System.Data;

namespace OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed
{
    public partial class SalesByItemSummaryReportCommissionDetailedGroupItemsViewModel : BaseViewModel
    {
        private ObservableCollection<CommissionDetailItem> _channelFees;
        private ObservableCollection<OrderItemCommissionDetailItems> _orderCommissions;
        private string _channelName;
        /// <summary>
        /// The table is created once and only ever gains columns. A second FillChannelFeeNames
        /// call, or two fees with the same Name, makes DataTable reject the duplicate column name.
        /// </summary>
        private DataTable _table = new DataTable();

        public SalesByItemSummaryReportCommissionDetailedGroupItemsViewModel(
            NavigationManager navigationManager,
            Utils.Helpers.Messenger.Messenger messenger,
            MireDex.Client.Utils.ViewParams viewParams)
            : base(navigationManager, messenger, viewParams)
        { }

        public ObservableCollection<CommissionDetailItem> ChannelFeeNames { get => _channelFees; private set => _channelFees = value; }

        public DataTable Table => _table;

        public ObservableCollection<OrderItemCommissionDetailItems> OrderCommissions
        {
            get => _orderCommissions;
            // Nothing is stored here. The value goes to SetSaleOrdersCommissions.
            set => SetSaleOrdersCommissions(value);
        }

        public string ChannelName { get => _channelName; set => _channelName = value; }

        /// <summary>
        /// This always returns true. The detailed panel calls it before assigning OrderCommissions.
        /// </summary>
        public bool FillChannelFeeNames(IList<CommissionDetailItem> commissionDetailItems)
        {
            var commissions = commissionDetailItems
                .OrderBy(x => x.OrderIndex)
                .ToList();

            ChannelFeeNames = new ObservableCollection<CommissionDetailItem>(commissions);

            DataColumn[] columns = new DataColumn[] {
                new DataColumn("OrderId", typeof(long)),
                new DataColumn("OrderType", typeof(BusinessObjectType)),
                new DataColumn("Order #"),
            }.Concat(
                commissions.Select(x => new DataColumn(x.Name, typeof(decimal)))
            )
            .ToArray();

            _table.Columns.AddRange(columns);

            return true;
        }
    }
}
