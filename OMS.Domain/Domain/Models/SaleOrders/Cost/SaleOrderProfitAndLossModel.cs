/*
 * Holds a sale order's profit-and-loss view: customer, number, status, bucket, a summary object
 * and the line items, with Id exposed as a nullable alias of SaleOrderId.
 */
namespace OMS.Domain.Models.SaleOrders.Cost
{
    using System.Collections.Generic;
    using OMS.Models.Shared.Base;
    using OMS.Models.Shared.Customer;
    using OMS.Models.Shared.Interfaces;
    using OMS.Models.Shared.Orders;
    using OMS.Shared.Common.Enums.SaleOrder;
    using OMS.Shared.Common.Extensions.SaleOrder;
    using OMS.Shared.Common.Managers.SaleOrder.Models;

    public class SaleOrderProfitAndLossModel : IParentOrderItemCustomData
    {
        public SaleOrderProfitAndLossModel()
        {
            this.Items = new List<SaleOrderProfitAndLossItemModel>();

            // The summary is filled while SaleOrderId and Status still hold their defaults, and
            // these value copies do not follow later assignments to the model.
            this.Summary = new SaleOrderProfitAndLossSummary
            {
                SaleOrderId = this.SaleOrderId,
                Status = this.Status
            };
        }

        public CustomerShortDto Customer { get; set; }

        public long SaleOrderId { get; set; }

        public string Number { get; set; }

        public SaleOrderStatus Status { get; set; }

        public SaleOrderBucket? Bucket { get; set; }

        public bool IsProcessedSo => !this.Status.IsNotProcessed();

        public SaleOrderProfitAndLossSummary Summary { get; set; }

        public IList<SaleOrderProfitAndLossItemModel> Items { get; set; }

        public long? Id
        {
            get => SaleOrderId;
            // Setting null stores 0, so reading never gives null.
            set => SaleOrderId = value ?? default;
        }

        public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }
    }
}
