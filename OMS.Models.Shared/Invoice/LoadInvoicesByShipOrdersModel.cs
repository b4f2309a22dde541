/*
 * Adds one flag, LoadAllInvoices, to the id list inherited from IdsModel.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Invoice;

public class LoadInvoicesByShipOrdersModel : IdsModel
{
    public bool LoadAllInvoices { get; set; }
}
