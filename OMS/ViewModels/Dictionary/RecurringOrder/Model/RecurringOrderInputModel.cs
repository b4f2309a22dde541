/*
 * Carries what an opener hands the recurring order editor under the "InputModel" view parameter:
 * an existing schedule's id, or a base order's id, type, customer and vendor.
 */
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Enums;
using System;

namespace OMS.ViewModels.Dictionary.RecurringOrder.Model
{
    public class RecurringOrderInputModel
    {
        public Guid? Id { get; set; }

        public long? BaseOrderId { get; set; }

        public BusinessObjectType BaseOrderType { get; set; }

        public CustomerShortDto Customer { get; set; }

        public VendorListDto Vendor { get; set; }
    }
}
