/*
 * List row for an open register: name, account type name and open date.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.CashRegister;

public class OpenCashRegisterListItemDto : NameDto
{
    public string AccountTypeName { get; set; }

    public DateTime OpenDate { get; set; }
}
