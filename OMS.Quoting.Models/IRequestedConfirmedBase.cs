/*
 * Requested and confirmed delivery dates and truck type names, shared by quote models such as
 * ApproveVendorQuoteModel.
 */
using OMS.Shared.Common.Models;

namespace OMS.Quoting.Models
{
    public interface IRequestedConfirmedBase
    {
        OrderDateModel RequestedDeliveryDate { get; set; }

        OrderDateModel ConfirmedDeliveryDate { get; set; }

        string ConfirmedTruckTypeName { get; set; }

        string RequestedTruckTypeName { get; set; }
    }
}
