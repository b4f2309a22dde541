using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Booking
{
    /// <summary>
    /// Asks for the documents of the given container loads (house bills of lading): which kind of
    /// document, and for sale orders whether one is made per drop ship.
    /// </summary>
    public class BookingContainerLoadListRequestModel
    {
        public ReportType ReportsType { get; set; }

        public IList<long> HBLIds { get; set; }

        public bool CreateSaleOrderPerDropship { get; set; }
    }
}
