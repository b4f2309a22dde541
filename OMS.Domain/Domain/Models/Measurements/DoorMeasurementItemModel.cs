/*
 * Holds one door measurement line: tag, labels, height, width and jamb sizes each with its own
 * unit, swing, unit type, status and an error message. A GUID given at construction tells lines
 * apart before they have an id. Copy duplicates a line through a JSON round trip.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Item.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Manufacturing;
using OMS.Shared.Common.Enums.Measurements;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.Measurements
{
    public class DoorMeasurementItemModel : IdModel
    {
        public DoorMeasurementItemModel()
        {
            // Each new instance gets a fresh GUID, so two lines built separately never share
            // InternalUniqueId.
            InternalUniqueId = System.Guid.NewGuid();
        }

        public long? SaleOrderItemId { get; set; }
        public string Tag { get; set; }
        public IList<LabelDto> Labels { get; set; }
        public string Notes { get; set; }
        public ItemSetShortDto ItemSet { get; set; }
        public UnitOfMeasureDto HeightUnitOfMeasureSetMeasure { get; set; }
        public decimal? Height { get; set; }
        public UnitOfMeasureDto WidthUnitOfMeasureSetMeasure { get; set; }
        public decimal? Width { get; set; }
        public decimal? Jam { get; set; }
        public string ErrorMessage { get; set; }
        public UnitOfMeasureDto JamUnitOfMeasureSetMeasure { get; set; }
        public SwingType Swing { get; set; }
        public UnitType UnitType { get; set; }
        public ManufacturingType ManufacturingType { get; set; }
        public ResultStatus Status { get; set; }
        public System.Guid InternalUniqueId { get; set; }
        public List<SwingType> AvailableSwingTypes { get; set; }

        /// <summary>
        /// Serializing and deserializing gives a deep copy of every serialized property. The
        /// deserializer first runs the constructor, then sets InternalUniqueId from the JSON, so
        /// the copy keeps the original's GUID.
        /// </summary>
        public DoorMeasurementItemModel Copy(bool cleanTag = true)
        {
            var copy = JsonConvert.DeserializeObject<DoorMeasurementItemModel>(JsonConvert.SerializeObject(this));

            // By default the copy loses its tag; pass false to keep it.
            if (cleanTag)
                copy.Tag = null;

            // The lifted comparison is false when Labels is null, so a null list is skipped.
            if (copy.Labels?.Count > 0)
            {
                foreach (var label in copy.Labels)
                {
                    // Clearing label ids makes the copied labels count as new rather than as the
                    // original's rows.
                    label.Id = null;
                }
            }

            return copy;
        }
    }
}
