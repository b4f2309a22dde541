/*
 * Copies the name, type and values of one spreadsheet dimension row into a bulk-create dimensions
 * model.
 */
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Item.Dimensions;


namespace OMS.Remote.Mappers
{
    public class DimensionMapper
    {
        public BulkCreateDimensionsModel Map(DimensionsInfo model)
        {
            return new BulkCreateDimensionsModel
            {
                Name = model.Name,
                Type = model.Type,
                Values = model.Values
            };
        }
    }
}
