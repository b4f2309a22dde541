namespace OMS.UnitOfMeasure.Models.Save
{
    /// <summary>
    /// A unit set as the edit screen saves it: the header, its measures (the default one travels as
    /// DefaultUnitOfMeasureId and Name) and the default measure of each document type by id.
    /// </summary>
    public class UnitOfMeasureSetEditDto
    {
        public long? Id { get; set; }

        public long? UnitOfMeasureTypeId { get; set; }

        public long? DefaultUnitOfMeasureId { get; set; }

        public string? DefaultUnitOfMeasureName { get; set; }

        public string? Name { get; set; }

        public List<UnitOfMeasureSetMeasureSaveDto>? Measures { get; set; }

        public List<UnitOfMeasureSetOrderDefaultDto>? OrderMeasures { get; set; }
    }
}
