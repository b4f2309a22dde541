/*
 * Client for the server's BillItem endpoints that asks the server to convert a bill line item's
 * measures from a given unit of measure.
 */
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Bill;

namespace OMS.Remote.Services.Orders.Bill;

public class BillItemService
{
    private readonly HttpApiClient _httpClient;

    public BillItemService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("BillItem");
    }

    public async Task<UomBillLineItem> ConvertMeasures(UomBillLineItem measure, UomObject fromMeasure)
    {
        // Only UnitOfMeasureId is copied from fromMeasure into a fresh UomObject, so no other
        // field of it is sent; a null fromMeasure throws here.
        return await _httpClient.Post<ConvertUomParameter<UomBillLineItem>, UomBillLineItem>("ConvertMeasures", new ConvertUomParameter<UomBillLineItem>
        {
            Object = measure,
            FromMeasure = new UomObject
            {
                UnitOfMeasureId = fromMeasure.UnitOfMeasureId
            }
        });
    }
}
