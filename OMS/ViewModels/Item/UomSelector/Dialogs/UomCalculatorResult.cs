/*
 * Pairs a decimal result value with a list of calculator item DTOs.
 */
using OMS.UnitOfMeasure.Models;

namespace OMS.ViewModels.Item.UomSelector.Dialogs;

public class UomCalculatorResult
{
    public decimal Value { get; set; }
    
    public IList<UnitOfMeasureCalculatorItemDto> Items { get; set; }
}
