/*
 * A vendor expense in two forms. The save form takes a raw chart-of-account id. The display form
 * marks that id JsonIgnore and sends the account summary object instead.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using Newtonsoft.Json;

namespace OMS.Models.Shared.VendorExpense;

public class SaveVendorExpenseDto : NameDto
{
    public long? ChartOfAccountId { get; set; }
    public bool CreateBill { get; set; }
}

public class VendorExpenseDto : NameDto
{
    [JsonIgnore]
    public long? ChartOfAccountId { get; set; }
    public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }
    public bool CreateBill { get; set; }
}
