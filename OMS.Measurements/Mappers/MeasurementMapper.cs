/*
 * Maps door measurement items between the client model and the DTO in both directions. The model
 * side carries whole unit-of-measure and item set objects, while the outgoing DTO carries only
 * their ids.
 */
using OMS.Domain.Models.Measurements;
using OMS.Models.Measurements.Models;

namespace OMS.Measurements.Mappers
{
    public class MeasurementMapper
    {
        /// <summary>
        /// Each unit-of-measure object is reduced to its id, which is null when that measure is
        /// null. ItemSet and its Id are dereferenced with null-forgiving operators, so the model
        /// must hold an item set that has an id. SaleOrderItemId and Status are not copied in this
        /// direction.
        /// </summary>
        public DoorMeasurementItemDto Map(DoorMeasurementItemModel model)
        {
            var measurementDto = new DoorMeasurementItemDto
            {
                Id = model.Id,
                Height = model.Height,
                HeightUnitOfMeasureSetMeasureId = model.HeightUnitOfMeasureSetMeasure?.Id,
                Jam = model.Jam,
                ErrorMessage = model.ErrorMessage,
                JamUnitOfMeasureSetMeasureId = model.JamUnitOfMeasureSetMeasure?.Id,
                ManufacturingType = model.ManufacturingType,
                Notes = model.Notes,
                Swing = model.Swing,
                UnitType = model.UnitType,
                Tag = model.Tag!,
                Width = model.Width,
                WidthUnitOfMeasureSetMeasureId = model.WidthUnitOfMeasureSetMeasure?.Id,
                ItemSetId = model.ItemSet!.Id!.Value,
                Labels = model.Labels?.ToList()
    };

            return measurementDto;
        }

        /// <summary>
        /// Copies the unit-of-measure objects and the item set whole rather than by id, and also
        /// carries SaleOrderItemId and Status.
        /// </summary>
        public DoorMeasurementItemModel Map(DoorMeasurementItemDto model)
        {
            var measurementModel = new DoorMeasurementItemModel
            {
                Id = model.Id,
                SaleOrderItemId = model.SaleOrderItemId,
                Height = model.Height,
                HeightUnitOfMeasureSetMeasure = model.HeightUnitOfMeasureSetMeasure,
                Jam = model.Jam,
                JamUnitOfMeasureSetMeasure = model.JamUnitOfMeasureSetMeasure,
                ManufacturingType = model.ManufacturingType,
                Notes = model.Notes,
                Swing = model.Swing,
                UnitType = model.UnitType,
                Tag = model.Tag!,
                Width = model.Width!,
                ErrorMessage = model.ErrorMessage,
                WidthUnitOfMeasureSetMeasure = model.WidthUnitOfMeasureSetMeasure,
                ItemSet = model.ItemSet,
                Status = model.Status,
                Labels = model.Labels
            };

            return measurementModel;
        }
    }
}
