/*
 * Wraps a list of credit info records for creating customer credits.
 */
using OMS.Models.Shared.ExcelModels;

namespace OMS.Models.Shared.CustomerCredit.CreateNewCustomerCredit;

public class CreateCustomerCreditByInfoModel
{
    public IList<CustomerCreditInfo> Info { get; set; }
}
