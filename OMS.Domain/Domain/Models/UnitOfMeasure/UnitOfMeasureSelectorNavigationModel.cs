/*
 * Carries the context a unit-of-measure selector works with: an item, an optional customer, a
 * unit-of-measure set, a business object type and the currently selected unit.
 */
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
namespace OMS.Domain.Models.UnitOfMeasure;

public class UnitOfMeasureSelectorNavigationModel
{
    public long ItemId { get; set; }

    public long? CustomerId { get; set; }

    public long UnitOfMeasureSetId { get; set; }

    public BusinessObjectType BusinessObjectType { get; set; }

    public UnitOfMeasureDto SelectedUnitOfMeasure { get; set; }
}
