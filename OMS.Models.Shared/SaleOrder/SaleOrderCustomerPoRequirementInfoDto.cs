/*
 * Holds the creation date, deleted flag and recurring-template flag used when checking a customer
 * PO requirement.
 */
using System;

namespace OMS.Models.Shared.SaleOrder
{
    public class SaleOrderCustomerPoRequirementInfoDto
    {
        public DateTime? CreateDate { get; set; }
        public bool Deleted { get; set; }
        public bool RecurringTemplate { get; set; }
    }
}
