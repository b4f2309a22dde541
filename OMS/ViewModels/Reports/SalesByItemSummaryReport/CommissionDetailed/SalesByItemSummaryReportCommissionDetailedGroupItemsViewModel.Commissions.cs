using OMS.ECommerce.Models.EcpRemoteApi.Orders.Commission;
using System.Collections.ObjectModel;
using System.Data;

namespace OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed
{
    public partial class SalesByItemSummaryReportCommissionDetailedGroupItemsViewModel
    {
        /// <summary>
        /// Stores the orders and writes one table row per order: id, type and number, then each fee
        /// column filled with the sum of that order's lines of the same name. Fees without a column
        /// (see FillChannelFeeNames) are left out.
        /// </summary>
        private void SetSaleOrdersCommissions(ObservableCollection<OrderItemCommissionDetailItems> orderCommissions)
        {
            _orderCommissions = orderCommissions;

            _table.Rows.Clear();
            foreach (var order in orderCommissions ?? new ObservableCollection<OrderItemCommissionDetailItems>())
            {
                DataRow row = _table.NewRow();
                row["OrderId"] = order.OrderId;
                row["OrderType"] = order.OrderType;
                row["Order #"] = order.OrderNumber;

                foreach (var line in order.CommissionDetailItems ?? new List<CommissionDetailItem>())
                {
                    if (line.Name == null || !_table.Columns.Contains(line.Name))
                        continue;

                    var current = row[line.Name] is decimal value ? value : 0m;
                    row[line.Name] = current + line.Value;
                }

                _table.Rows.Add(row);
            }

            RaisePropertyChanged(nameof(OrderCommissions));
            RaisePropertyChanged(nameof(Table));
        }
    }
}
