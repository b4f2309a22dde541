/*
 * Input names the old and new customer; output says whether the rate should change.
 */
namespace OMS.ViewModels.SaleOrder.Edit.DialogModels.ChangeCustomerWithRate;

public class ChangeCustomerWithRateInputParam
{
    public string OldCustomerName { get; set; }

    public string NewCustomerName { get; set; }

}

public class ChangeCustomerWithRateOutputParam
{
    public bool ChangeRate { get; set; }
}
