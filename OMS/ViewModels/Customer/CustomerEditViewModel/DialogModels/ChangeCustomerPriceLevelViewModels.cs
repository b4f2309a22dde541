/*
 * Two price level strings go into the price level change dialog, and an UpdateCustomerPriceType
 * choice comes back out.
 */
using OMS.Shared.Common.Enums.Customer;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.DialogModels;

public class ChangeCustomerPriceLevelInputParam
{
    public string OldPriceLevel { get; set; }

    public string NewPriceLevel { get; set; }
}

public class ChangeCustomerPriceLevelOutputParam
{
    public UpdateCustomerPriceType UpdatePriceType { get; set; }
}
