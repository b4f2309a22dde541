/*
 * Holds an id, an optional start and end date, either of which may be absent, and a
 * chart-of-account id-and-name pair.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;

namespace OMS.CashRegister.Domain.Models
{
    public class EndOfRegisterDayModel : IdModel
    {
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public NameDto ChartOfAccount { get; set; }
    }
}
