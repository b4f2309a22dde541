/*
 * Turns consignment list rows into display models with a derived outstanding quantity, and turns
 * edited models back into save records holding only the id and selling quantity.
 */
using OMS.Domain.Models.Invoice;
using OMS.Models.Shared.Consignment;


namespace OMS.Remote.Mappers;

public class ConsignmentMapper {
    public ConsignmentModel Map(ConsignmentListItemDto dto) {
        ConsignmentModel model = new() {
            Id = dto.Id,
            ShippedQty = dto.AllQty,
            SoldQty = dto.Qty ?? 0,
            SalesOrderDate = dto.SalesOrderDate,
            SaleOrderNumber = dto.SaleOrderNumber,
            SaleOrderId = dto.SaleOrderId,
            ItemName = dto.ItemName,
            CustomerName = dto.CustomerName,
            CustomerDisplayName = dto.CustomerDisplayName,
            Description = dto.Description,
            UnitOfMeasureName = dto.UnitOfMeasureName
        };

        // Outstanding quantity is shipped minus sold, e.g. 10 shipped and 4 sold gives 6.
        model.NeedQty = model.ShippedQty - model.SoldQty;

        return model;
    }

    public SaveConsignmentModel[] Map(IList<ConsignmentModel> models) {
        List<SaveConsignmentModel> list = [];

        foreach (ConsignmentModel model in models) {
            // A model without an Id throws here; an unset selling quantity is saved as zero.
            SaveConsignmentModel dto = new() { Id = model.Id!.Value, Qty = model.SellingQty ?? 0 };
            list.Add(dto);
        }

        return list.ToArray();
    }
}
