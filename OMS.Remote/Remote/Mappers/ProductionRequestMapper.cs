/*
 * Builds the creation request for a production request from a ProductionRequestModel, copying
 * plain fields and reducing each referenced entity to its id.
 */
using System;
using System.Collections.Generic;
using OMS.Domain.Models.ProductionRequest;
using OMS.Models.Shared.ProductionRequest;

namespace OMS.Remote.Mappers
{
    public class ProductionRequestMapper
    {
        public CreateProductionRequestModel Map(ProductionRequestModel model)
        {
            // Item must be set with an Id value; a missing Qty becomes its default, and null
            // optional references give null ids.
            return new CreateProductionRequestModel
            {
                ItemId = model.Item.Id.Value,
                Description = model.Description,
                Qty = model.Qty.GetValueOrDefault(),
                UnitOfMeasureId = model.UnitOfMeasure?.Id,
                WorkOrderTemplate = model.WorkOrderTemplate,
                Action = model.Action,
                WarehouseId = model.Warehouse?.Id,
                WarehouseFrom = model.WarehouseFrom?.Id,
                PalletId = model.Pallet?.Id,
            };
        }
    }
}
