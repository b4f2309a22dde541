/*
 * Holds the input for creating a production request: a list of items with name, quantity and
 * description, a target warehouse, and a production-line flag.
 */
using OMS.Domain.Models;
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionRequestPanel;

public class CreateProductionRequestInputModel
{
    public IList<NameQtyDescriptionDto> Items { get; set; }

    public NameDto Warehouse { get; set; }

    public bool ProductionLine { get; set; }
}
