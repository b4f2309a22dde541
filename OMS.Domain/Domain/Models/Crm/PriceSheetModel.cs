/*
 * Groups price sheet data: a list of sheets, each with a name and optional date, and a list of
 * sends, each with a customer name, optional sent date and order number.
 */
using System;
using System.Collections.Generic;

namespace OMS.Domain.Models.Crm
{
    public class PriceSheetModel
    {
        public List<SheetInfo> SheetInfoList { get; set; }
        public List<CustomerPriceSheetInfo> PriceSheetEmailSendItems { get; set; }
    }

    public class SheetInfo
    {
        public string SheetName { get; set; }
        public DateTime? SheetDate { get; set; }
    }

    public class CustomerPriceSheetInfo
    {
        public string CustomerName { get; set; }
        public DateTime? DateSent { get; set; }
        public string OrderNumber { get; set; }
    }
}
