 /*
  * Optional source business object type and number for a bulk price update.
  */
 using OMS.Shared.Common.Enums;
namespace OMS.ViewModels.Item.Pricing.Model;
public class BulkPriceUpdateParamsModel
{
    public BusinessObjectType? SourceType { get; set; }

    public string? SourceNumber { get; set; }
}
