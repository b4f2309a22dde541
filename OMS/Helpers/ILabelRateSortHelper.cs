/*
 * Contract for ordering label integration rate results by a chosen shipping sort type, returned as
 * a list.
 */
using System.Collections.Generic;
using OMS.Domain.Enums.ECommerce;
using OMS.Models.Shared.EcommerceShippingSchedule;

namespace OMS.Helpers
{
    public interface ILabelRateSortHelper
    {
        IList<LabelIntegrationGetRatesModel> Sort(IEnumerable<LabelIntegrationGetRatesModel> rates, ECommerceShippingSortType sortBy);
    }
}
