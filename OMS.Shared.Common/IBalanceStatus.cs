/*
 * Contract for a numbered record holding nullable OMS and QB balances and the date they were last
 * checked.
 */
using System;

namespace OMS.Shared.Common
{
    public interface IBalanceStatus
    {
        string Number { get; set; }
        DateTime? LastBalanceCheckedDate { get; set; }
        decimal? OMSBalance { get; set; }
        decimal? QBBalance { get; set; }       
    }
}
