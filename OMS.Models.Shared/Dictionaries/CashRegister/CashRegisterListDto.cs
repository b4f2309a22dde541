/*
 * List row for a cash register. It holds flat account and warehouse names instead of nested
 * objects, plus assigned and open flags.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.CashRegister
{
    public class CashRegisterListDto : NameDto
    {
        public string ChartOfAccountName { get; set; }
        public bool Assigned { get; set; }
        public bool IsOpen { get; set; }
        public string CashRegisterUid { get; set; }
        public string WarehouseName { get; set; }
    }
}
