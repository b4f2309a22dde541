/*
 * Maps CashRegisterEntity to the CashRegisters table using only the shared base and client columns
 * from MapClientBase.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class CashRegisterMap : ClassMap<CashRegisterEntity>
{
    public CashRegisterMap()
    {
        Table("[CashRegisters]");

        this.MapClientBase();
    }
}
