/*
 * Sets a new bill number for the bill whose id comes from IdModel.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Bill.Save;

public class SaveBillNumberModel : IdModel
{
    public string BillNumber { get; set; }
}
