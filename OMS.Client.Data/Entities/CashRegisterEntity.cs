/*
 * A cached cash register whose Json holds a CashRegisterDto. It adds no columns of its own.
 */
using OMS.Client.Data.Entities.Base;
using OMS.Models.Shared.Dictionaries.CashRegister;

namespace OMS.Client.Data.Entities;

public class CashRegisterEntity : ClientBaseEntity<CashRegisterDto>
{
    public CashRegisterEntity()
    {}
}
