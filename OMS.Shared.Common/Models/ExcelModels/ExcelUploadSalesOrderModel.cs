using System.Collections.Generic;

namespace OMS.Shared.Common.Models.ExcelModels
{
    /// <summary>
    /// The extra sheets of a sale order upload, named after these properties: the orders' packing
    /// rows and logistics rows.
    /// </summary>
    public class ExcelUploadSalesOrderModel
    {
        public IList<IDictionary<string, object>> PackingsData { get; set; }

        public IList<IDictionary<string, object>> LogisticsData { get; set; }
    }
}
